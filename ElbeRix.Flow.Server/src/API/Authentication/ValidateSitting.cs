/*
 * Validates the caller's sitting through an authenticated GET at SharedAccessLevel.Basic. It
 * passes the key of the sitting that the base handler supplies on to the authentication server.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class ValidateSitting : AsyncAuthenticatedGetHandler<string>
    {
        public ValidateSitting()
            : base(Communication.DC.SharedAccessLevel.Basic)
        {
        }

        protected override string GetPerformanceMeasurementKey() => "ValidateSitting";

        protected override async Task<FlowServerResponse<string>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // Unlike the other handlers, this Respond awaits the server task with
            // ConfigureAwait(false) instead of returning it directly. The same string response is
            // produced, only rewrapped by this async method.
            return await appContext.MotherShip.AuthenticationServer.ValidateSitting(sitting.SittingKey).ConfigureAwait(false);
        }
    }
}
