/*
 * Restores a session over GET from the sitting key in the request headers, returning the
 * authentication server's SharedSession response.
 */
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class RestoreSession : AsyncBaseHandler<Communication.DC.SharedSession>
    {
        public override Task<Communication.FlowServerResponse<Communication.DC.SharedSession>> ProcessRequest(HttpContextBase context, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            var sittingKey = context.Request.Headers.GetSittingKey();
            var appContext = context.GetAppContext();

            // Only the sitting key is used, and no session key header is read, unlike LogOut and
            // TakeSession.
            return appContext.MotherShip.AuthenticationServer.RestoreSession(sittingKey);
        }

        public override string GetExpectedHttpMethodType() => "GET";

        protected override string GetPerformanceMeasurementKey() => "RestoreSession";
    }
}
