/*
 * Asks a connector's metadata service for its root nodes. GetMetadata returns an expression, not a
 * delegate, that calls GetRootNodes with the request captured in its closure.
 */
using System.Linq.Expressions;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class ConnectorMetadataGetRootNodes : ConnectorMetadataBase<GetRootNodesRequest, GetRootNodesResponse>
    {
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorMetadataGetRootNodes";
        }

        protected override Expression<System.Func<IApiConnectorMetadataService, GetRootNodesResponse>> GetMetadata(GetRootNodesRequest request)
        {
            return service => service.GetRootNodes(request);
        }
    }
}
