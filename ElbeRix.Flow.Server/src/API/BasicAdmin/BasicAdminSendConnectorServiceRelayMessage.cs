/*
 * Relays a raw message to a connector service from an authenticated POST. The body is read as
 * plain text, and it is forwarded with the connector service id and connector id from the request
 * parameters and the caller's login. The service's string result is returned.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSendConnectorServiceRelayMessage : AsyncAuthenticatedPostHandler<string>
    {
        #region Constructors

        public BasicAdminSendConnectorServiceRelayMessage()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        {
        }

        #endregion

        #region Overriders

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSendConnectorServiceRelayMessage";
        }

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Disposing the StreamReader also closes the body stream. Both awaits finish inside
            // the using block, so the reader outlives the relay call.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(body))
            {
                // The body is kept as an unparsed string, so the handler puts no format on the
                // relayed message.
                var data = await sr.ReadToEndAsync().ConfigureAwait(false);
                // The login comes from the sitting's session, not from the request, so the message
                // is attributed to the caller.
                return await appContext.MotherShip.BasicAdmin.SendConnectorServiceRelayMessage(sitting, requestParameters.GetConnectorServiceId(), requestParameters.GetConnectorId(), sitting.Session.Login, data).ConfigureAwait(false);
            }
        }

        #endregion
    }
}
