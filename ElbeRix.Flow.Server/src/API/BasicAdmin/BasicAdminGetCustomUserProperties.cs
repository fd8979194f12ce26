/*
 * Fetches the custom user properties of one user from the basic admin service under the current
 * sitting. The user is named by the request's user name parameter.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetCustomUserProperties : AsyncAuthenticatedGetHandler<List<SharedCustomUserProperty>>
    {
        public BasicAdminGetCustomUserProperties()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedCustomUserProperty>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The result of GetUserName is passed on as it is. The service's task is returned
            // without awaiting, so the list and any error come straight from the service.
            return appContext.MotherShip.BasicAdmin.GetCustomUserProperties(sitting, requestParameters.GetUserName());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetCustomUserProperties";
        }
    }
}
