/*
 * Builds the API source that the metadata base class works from. It creates a new SAP connector,
 * initializes it from the request's configuration and connector name, and returns its API source.
 */
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.SAP.Metadata;
using SAP.Middleware.Connector;

namespace ElbeRix.Flow.Connector.SAP.NET
{
    public class BAPIMetadataService : BAPIMetadataServiceBase
    {
        internal override ISAPApiSource GetApiSource(GetMetadataRequest request)
        {
            SAPConnector c = new SAPConnector();
            FlowConnectorPrivateStorage pr = new FlowConnectorPrivateStorage( c );
            c.Initialize(request.Configuration, pr, request.ConnectorName, null);
            // The `as` cast yields null instead of throwing when the API source does not implement
            // ISAPApiSource.
            return c.ApiSource as ISAPApiSource;
        }
    }
}
