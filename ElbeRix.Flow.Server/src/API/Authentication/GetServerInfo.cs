/*
 * Returns server information for a GET. The handler takes no input and forwards its single call to
 * the authentication server.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class GetServerInfo : AsyncBaseHandler<SharedServerInfo>
    {
        #region Overriders

        public override Task<FlowServerResponse<SharedServerInfo>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // The task is returned unawaited, so any exception from GetServerInfo surfaces through
            // that task or synchronously from this call.
            return context.GetAppContext().MotherShip.AuthenticationServer.GetServerInfo();
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetServerInfo";
        }
        #endregion
    }
}
