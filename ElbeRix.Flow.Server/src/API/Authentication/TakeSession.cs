/*
 * Over GET, reads the sitting and session keys from the request headers and passes them to the
 * authentication server's TakeSession, returning its bool? response.
 */
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class TakeSession : AsyncBaseHandler<bool?>
    {
        public override Task<Communication.FlowServerResponse<bool?>> ProcessRequest(HttpContextBase context, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            var sittingKey = context.Request.Headers.GetSittingKey();
            var sessionKey = context.Request.Headers.GetSessionKey();
            var appContext = context.GetAppContext();

            // As in LogOut, the session key is passed before the sitting key.
            return appContext.MotherShip.AuthenticationServer.TakeSession(sessionKey, sittingKey);
        }

        public override string GetExpectedHttpMethodType() => "GET";

        protected override string GetPerformanceMeasurementKey() => "TakeSession";
    }
}
