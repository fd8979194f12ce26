/*
 * Returns user profiles paired with their roles from the basic admin service for the current
 * sitting, without reading any query parameters.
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
    public class BasicAdminGetUserProfilesWithRoles : AsyncAuthenticatedGetHandler<IEnumerable<SharedUserProfileWithRoles>>
    {
        public BasicAdminGetUserProfilesWithRoles()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Unlike the plain profile handler, there is no per-id branch; the service's full
            // result is returned in one unawaited task.
            return appContext.MotherShip.BasicAdmin.GetUserProfilesWithRoles(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetUserProfilesWithRoles";
        }
    }
}
