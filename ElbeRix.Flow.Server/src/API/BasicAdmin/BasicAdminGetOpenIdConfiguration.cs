/*
 * Returns the OpenID configuration from the basic admin service for the current sitting, without
 * reading any request parameters.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetOpenIdConfiguration : AsyncAuthenticatedGetHandler<SharedUltimateOpenIdConfiguration>
    {
        public BasicAdminGetOpenIdConfiguration()
            : base(SharedAccessLevel.Official)
        {

        }
        protected override Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The configuration object is produced by the service. This handler only forwards the
            // sitting and returns the task unawaited.
            return appContext.MotherShip.BasicAdmin.GetOpenIdConfiguration(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetOpenIdConfiguration";
        }
    }
}
