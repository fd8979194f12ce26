/*
 * Ends a session over GET by reading the sitting and session keys from the request headers and
 * passing them to the authentication server's LogOut.
 */
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class LogOut : AsyncBaseHandler<string>
    {
        public override Task<Communication.FlowServerResponse<string>> ProcessRequest(HttpContextBase context, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            var sittingKey = context.Request.Headers.GetSittingKey();
            var sessionKey = context.Request.Headers.GetSessionKey();
            var appContext = context.GetAppContext();
            // The session key goes first and the sitting key second, the reverse of the order in
            // which they are read.
            return appContext.MotherShip.AuthenticationServer.LogOut(sessionKey, sittingKey);
        }

        public override string GetExpectedHttpMethodType() => "GET";

        protected override string GetPerformanceMeasurementKey() => "LogOut";
    }
}
