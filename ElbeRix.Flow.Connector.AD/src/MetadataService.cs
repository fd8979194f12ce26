/*
 * Binds the framework's generic metadata service to ADConnector, adding no members.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
    public class MetadataService : ApiConnectorMetadataService<ADConnector>
    {
    }
}
