/*
 * Logs in a user who has already been authenticated elsewhere, through a GET. The login, device
 * id, operating-system client type and secret token all come from the query string and go to
 * LogInPreAuthenticated on the authentication server.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class LogInPreAuthenticated : AsyncBaseHandler<SharedSession>
    {
        #region Overriders

        public override Task<FlowServerResponse<SharedSession>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            string login = context.Request.QueryString.GetUserName();
            string deviceId = context.Request.QueryString.GetDeviceId();
            SharedClientType clientType = context.Request.QueryString.GetOperatingSystem();
            // The token has to come from the query string, because this endpoint expects GET and
            // reads no body.
            string secretToken = context.Request.QueryString.GetSecretToken();

            timeMeasurement.LogContextDebug("User " + login + " is logging");

            // Unlike LogIn, no credential body, device name or slim flag is passed.
            return context.GetAppContext().MotherShip.AuthenticationServer.LogInPreAuthenticated(login, deviceId, clientType, secretToken);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "LogInPreAuthenticated";
        }

        #endregion
    }
}
