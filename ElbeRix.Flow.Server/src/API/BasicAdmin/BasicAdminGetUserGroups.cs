/*
 * Returns the user group names, as plain strings, from the basic admin service for the current
 * sitting. No query parameters are read.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetUserGroups : AsyncAuthenticatedGetHandler<List<string>>
    {
        public BasicAdminGetUserGroups()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<string>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Forwards only the sitting and hands back the service's task directly.
            return appContext.MotherShip.BasicAdmin.GetUserGroups(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetUserGroups";
        }
    }
}
