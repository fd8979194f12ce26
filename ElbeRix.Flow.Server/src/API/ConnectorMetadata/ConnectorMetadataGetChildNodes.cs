/*
 * Serves child-node metadata by mapping the parsed GetChildNodesRequest onto
 * IApiConnectorMetadataService.GetChildNodes.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class ConnectorMetadataGetChildNodes : ConnectorMetadataBase<GetChildNodesRequest, GetChildNodesResponse>
    {
        /// <summary>
        /// Fixed key under which this handler's timing is recorded.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorMetadataGetChildNodes";
        }

        /// <summary>
        /// The lambda captures the parsed request and names the single service call.
        /// </summary>
        protected override Expression<Func<IApiConnectorMetadataService, GetChildNodesResponse>> GetMetadata(GetChildNodesRequest request)
        {
            return service => service.GetChildNodes(request);
        }
    }
}
