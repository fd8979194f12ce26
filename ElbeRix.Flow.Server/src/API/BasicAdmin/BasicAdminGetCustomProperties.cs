/*
 * Lists the custom properties that the basic admin service returns for the current sitting. No
 * request parameters are read, so the query string has no effect on the result.
 */
using System.Collections.Generic;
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
    public class BasicAdminGetCustomProperties : AsyncAuthenticatedGetHandler<List<SharedCustomProperty>>
    {
        public BasicAdminGetCustomProperties()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedCustomProperty>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The service task is returned directly rather than awaited, so this method builds no
            // async state machine of its own.
            return appContext.MotherShip.BasicAdmin.GetCustomProperties(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetCustomProperties";
        }
    }
}
