/*
 * Logs in with OpenID plus Flow credentials over POST through the plain base handler. It reads a
 * SharedOpenIdFlowCredential from the body and device details from the query string, then calls
 * the authentication server's external-credentials login.
 */
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class LogInWithOpenidWithFlowCredentials : AsyncBaseHandler<Communication.DC.SharedSession>
    {
        public override string GetExpectedHttpMethodType() => "POST";

        public override Task<Communication.FlowServerResponse<Communication.DC.SharedSession>> ProcessRequest(HttpContextBase context, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();
            var flowCredentialBody = appContext.MotherShip.Serializer.Deserialize<Communication.DC.Authentication.SharedOpenIdFlowCredential>(context.Request.InputStream);
            var deviceId = context.Request.QueryString.GetDeviceId();
            var clientType = context.Request.QueryString.GetOperatingSystem();
            var deviceName = context.Request.QueryString.GetDeviceName();

            // Here the credential object is passed last, after device id, device name and client
            // type, whereas the token-only login passes its token first.
            return appContext.MotherShip.AuthenticationServer.LogInWithOpenidWithExternalCredentials(deviceId, deviceName, clientType, flowCredentialBody);
        }

        protected override string GetPerformanceMeasurementKey() => "LogInWithOpenidWithFlowCredentials";
    }
}
