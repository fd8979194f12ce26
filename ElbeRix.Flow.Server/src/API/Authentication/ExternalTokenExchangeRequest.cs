/*
 * Handles a POST that exchanges an external authorization code. The body is deserialized into a
 * SharedExternalAuthenticationExchangeRequest and passed to ExchangeCode on the external token
 * exchange service. The awaited result is returned as connector authentication info.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class ExternalTokenExchangeRequest : AsyncAuthenticatedPostHandler<SharedConnectorAuthenticationInfo>
    {
        #region Constructors

        /// <summary>
        /// Requires only SharedAccessLevelNoRight, matching the refresh handler, so both steps of
        /// the external exchange share one access level.
        /// </summary>
        public ExternalTokenExchangeRequest()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNoRight)
        { }

        #endregion

        #region Overriders

        protected override async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            SharedExternalAuthenticationExchangeRequest request = appContext.MotherShip.Serializer.Deserialize<SharedExternalAuthenticationExchangeRequest>(body);
            // ExchangeCode is the counterpart of RefreshToken. Only the request type and the
            // service method differ from the refresh handler.
            return await appContext.MotherShip.ExternalTokenExchangeService.ExchangeCode(request).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ExternalTokenExchangeRequest";
        }

        #endregion
    }
}
