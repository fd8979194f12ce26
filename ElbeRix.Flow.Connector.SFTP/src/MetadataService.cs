using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Metadata service for the SFTP connector.
/// </summary>
public class MetadataService : ApiConnectorMetadataService<SFTPConnector>
{
	// For ApiConnectorMetadataService<T> must be T plugin class
}
