/*
 * Exposes connector metadata by binding the generic API-connector metadata service to
 * SioxConnector.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Siox
{
    public class MetadataService : ApiConnectorMetadataService<SioxConnector>
    {
        public MetadataService()
        {
        }
    }
}
