/*
 * Serves parameter metadata by mapping the parsed GetParametersRequest onto
 * IApiConnectorMetadataService.GetParameters.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class ConnectorMetadataGetParameters : ConnectorMetadataBase<GetParametersRequest, GetParametersResponse>
    {
        /// <summary>
        /// Fixed key under which this handler's timing is recorded.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorMetadataGetParameters";
        }

        /// <summary>
        /// The lambda captures the parsed request and names the single service call.
        /// </summary>
        protected override Expression<Func<IApiConnectorMetadataService, GetParametersResponse>> GetMetadata(GetParametersRequest request)
        {
            return service => service.GetParameters(request);
        }
    }
}
