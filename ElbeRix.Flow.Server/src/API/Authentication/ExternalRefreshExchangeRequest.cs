/*
 * Handles a POST that refreshes an externally issued token. The body is deserialized into a
 * SharedExternalRefreshExchangeRequest, which goes to the external token exchange service, and
 * that service's response is returned as the connector authentication info.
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
    public class ExternalRefreshExchangeRequest : AsyncAuthenticatedPostHandler<SharedConnectorAuthenticationInfo>
    {
        #region Constructors

        /// <summary>
        /// Hands the base handler SharedAccessLevelNoRight, the same level as the code-exchange
        /// handler, where the admin handlers use NormalUser or Maintain.
        /// </summary>
        public ExternalRefreshExchangeRequest()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNoRight)
        { }

        #endregion

        #region Overriders

        protected override async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            SharedExternalRefreshExchangeRequest refreshRequest = appContext.MotherShip.Serializer.Deserialize<SharedExternalRefreshExchangeRequest>(body);
            // ConfigureAwait(false) lets the continuation resume off the request's synchronization
            // context, which works because nothing after the await touches the HTTP context.
            return await appContext.MotherShip.ExternalTokenExchangeService.RefreshToken(refreshRequest).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ExternalRefreshExchangeRequest";
        }

        #endregion
    }
}
