/*
 * Base for metadata handlers that need a connector key. It reads the optional connector id and the
 * connector type from the request parameters and gets a metadata service client for them. It then
 * parses the body into TRequest and calls the service method that the subclass picks through
 * GetMetadata. The response is returned base64-encoded inside an already completed task.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    using ElbeRix.Flow.Server.DC;

    public abstract class ConnectorMetadataBase<TRequest, TResponse> : ConnectorHandlerBase<TRequest, TResponse>
        where TRequest : GetMetadataRequest
        where TResponse : CacheableResponse
    {
        /// <summary>
        /// Every metadata handler derived from this class requires the ConnectorKey access level.
        /// </summary>
        protected ConnectorMetadataBase() : base(SharedAccessLevel.ConnectorKey) { }

        protected override Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            Guid? connectorId = null;

            // The parameter name is matched case-insensitively; without it, the client is built
            // with a null connector id.
            if (requestParameters.AllKeys.FirstIndexWhere(z => z.Equals("CONNECTOR_ID", StringComparison.InvariantCultureIgnoreCase)) > -1)
            {
                connectorId = requestParameters.GetConnectorId();
            }

            var clientFactory = new ConnectorMetadataServiceClientFactory();

            // The using disposes the client after the synchronous call, so the response is fully
            // produced before the block ends.
            using (var client = clientFactory
                                .GetClient(
                                    requestParameters.GetConnectorType(),
                                    connectorId,
                                    appContext.MotherShip.DataSource.ConnectorSource,
                                    appContext.MotherShip.XmlConnectorInfoProvider,
                                    appContext.MotherShip.Serializer))
            {
                return Task.FromResult(GetResponseAsBase64String(client.Call(GetMetadata(ParseRequest(body)))));
            }
        }

        /// <summary>
        /// Returns an expression rather than a delegate, so client.Call receives the one service
        /// method to invoke together with the parsed request.
        /// </summary>
        protected abstract Expression<Func<IApiConnectorMetadataService, TResponse>> GetMetadata(TRequest request);
    }
}
