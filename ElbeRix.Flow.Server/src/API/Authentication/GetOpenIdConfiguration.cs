/*
 * Serves the OpenID configuration over a GET with no parameters. The call goes straight to the
 * authentication server, and its task is returned as is.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{

    public class GetOpenIdConfiguration : AsyncBaseHandler<SharedUltimateOpenIdConfiguration>
    {
        #region Overriders

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        public override Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // Unlike BasicAdminOpenIdGetConfiguration, this takes no sitting, because the handler
            // derives from AsyncBaseHandler rather than an authenticated base.
            return context.GetAppContext().MotherShip.AuthenticationServer.GetOpenIdConfiguration();
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetOpenIdConfiguration";
        }
        #endregion
    }

}
