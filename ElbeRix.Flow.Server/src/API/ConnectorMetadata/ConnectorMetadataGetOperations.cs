/*
 * Serves operation metadata by mapping the parsed GetOperationsRequest onto
 * IApiConnectorMetadataService.GetOperations.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class ConnectorMetadataGetOperations : ConnectorMetadataBase<GetOperationsRequest, GetOperationsResponse>
    {
        /// <summary>
        /// Fixed key under which this handler's timing is recorded.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorMetadataGetOperations";
        }

        /// <summary>
        /// The lambda captures the parsed request and names the single service call.
        /// </summary>
        protected override Expression<Func<IApiConnectorMetadataService, GetOperationsResponse>> GetMetadata(GetOperationsRequest request)
        {
            return service => service.GetOperations(request);
        }
    }
}
