/*
 * Metadata service for GoogleConnector, supplied entirely by the generic base class.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Google
{
    public class MetadataService : ApiConnectorMetadataService<GoogleConnector>
    {
        public MetadataService()
        {
        }
    }
}
