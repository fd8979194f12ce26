using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Exposes metadata for FileSystemConnector through the generic base service, adding nothing of
    /// its own.
    /// </summary>
    public class MetadataService : ApiConnectorMetadataService<FileSystemConnector>
    {
    }
}
