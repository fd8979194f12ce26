/*
 * Returns the external providers that the basic admin service reports for the current sitting. No
 * query parameters are used.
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
    public class BasicAdminGetExternalProviders : AsyncAuthenticatedGetHandler<IEnumerable<SharedExternalProvider>>
    {
        protected BasicAdminGetExternalProviders()
            : base(SharedAccessLevel.Official)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedExternalProvider>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The service's task is returned as it is, so results and failures pass through
            // without being inspected here.
            return appContext.MotherShip.BasicAdmin.GetExternalProviders(sitting);
        }


        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetExternalProviders";
        }
    }
}
