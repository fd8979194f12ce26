using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FTP
{
    /// <summary>
    /// Metadata service for the FTP connector.
    /// </summary>
    public class MetadataService : ApiConnectorMetadataService<FTPConnector>
    {
    }
}
