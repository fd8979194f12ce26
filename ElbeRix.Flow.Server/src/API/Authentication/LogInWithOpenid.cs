/*
 * Logs in with an OpenID token over POST. It is built on the plain base handler rather than an
 * authenticated one, so it works from the raw HTTP context instead of a sitting.
 */
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class LogInWithOpenid : AsyncBaseHandler<Communication.DC.SharedSession>
    {
        public override string GetExpectedHttpMethodType() => "POST";

        public override Task<Communication.FlowServerResponse<Communication.DC.SharedSession>> ProcessRequest(HttpContextBase context, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();
            // The request body is deserialized as a single string token. The device id, operating
            // system and device name come from the query string.
            var openidToken = appContext.MotherShip.Serializer.Deserialize<string>(context.Request.InputStream);
            var deviceId = context.Request.QueryString.GetDeviceId();
            var clientType = context.Request.QueryString.GetOperatingSystem();
            var deviceName = context.Request.QueryString.GetDeviceName();

            // Arguments go as token, device id, device name, then the operating system value as
            // the client type, which differs from the order the values are read.
            return appContext.MotherShip.AuthenticationServer.LogInWithOpenid(openidToken, deviceId, deviceName, clientType);
        }

        protected override string GetPerformanceMeasurementKey() => "LogInWithOpenid";
    }
}
