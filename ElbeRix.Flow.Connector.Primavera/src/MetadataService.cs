/*
 * Binds the generic API connector metadata service to PrimaveraConnector without adding behavior.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Primavera
{
    public class MetadataService : ApiConnectorMetadataService<PrimaveraConnector>
    {
        public MetadataService()
        { 
        }
    }
}
