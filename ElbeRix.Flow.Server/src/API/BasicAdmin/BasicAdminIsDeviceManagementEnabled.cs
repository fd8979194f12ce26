/*
 * Reports whether device management is enabled by asking the basic admin service for the current
 * sitting. The answer is a nullable boolean.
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
    public class BasicAdminIsDeviceManagementEnabled : AsyncAuthenticatedGetHandler<bool?>
    {
        public BasicAdminIsDeviceManagementEnabled()
            : base(SharedAccessLevel.Official)
        {
        }
        
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminIsDeviceManagementEnabled";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The bool? is passed through unchanged, so a null from the service is not turned into
            // false here.
            return appContext.MotherShip.BasicAdmin.IsDeviceManagementEnabled(sitting);
        }
    }
}
