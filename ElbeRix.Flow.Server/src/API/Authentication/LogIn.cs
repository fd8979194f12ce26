/*
 * Logs a user in through a POST. The body is deserialized into a SharedFlowCredential, and the
 * login, device id, operating-system client type, device name and slim flag are read from the
 * query string. Everything is passed to the authentication server, whose session task is returned
 * unawaited. A debug line naming the user is logged before the call.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class LogIn : AsyncBaseHandler<SharedSession>
    {
        #region Constructors

        #endregion

        #region Overriders

        public override Task<FlowServerResponse<SharedSession>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            ISerializer serializer = context.GetAppContext().MotherShip.Serializer;
            // The stream is taken from context.Request itself because this base handler supplies
            // no body parameter.
            Stream body = context.Request.InputStream;
            SharedFlowCredential credential = serializer.Deserialize<SharedFlowCredential>(body);

            string login = context.Request.QueryString.GetUserName();
            string deviceId = context.Request.QueryString.GetDeviceId();
            // The client type is read with GetOperatingSystem, not the GetClientType used by
            // GetExternalCredentialsInfo.
            SharedClientType clientType = context.Request.QueryString.GetOperatingSystem();
            string deviceName = context.Request.QueryString.GetDeviceName();
            bool slim = context.Request.QueryString.GetSlimLogin();

            timeMeasurement.LogContextDebug("User " + login + " is logging");

            // The argument order differs from the order read above: deviceName is passed before
            // clientType.
            return context.GetAppContext().MotherShip.AuthenticationServer.LogIn(login, deviceId, deviceName, clientType, credential, slim);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "POST";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "LogIn";
        }

        #endregion
    }
}
