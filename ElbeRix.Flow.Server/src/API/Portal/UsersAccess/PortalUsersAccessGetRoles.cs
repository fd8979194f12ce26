/*
 * Answers an authenticated portal GET with the same role-tree call as the sections handler and
 * needs the same ExecuteWorkflows level. Only the performance measurement key differs, and the
 * sitting goes directly to the basic administration service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.UsersAccess
{
    public class PortalUsersAccessGetRoles : AsyncPortalAuthenticatedGetHandler<IEnumerable<SharedRoleTree>>
    {
        public PortalUsersAccessGetRoles() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            // This key is the only value that separates this route's timings from the sections
            // handler's.
            return "PortalUsersAccessGetRoles";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(IAppContext appContext,
            ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The result depends only on the sitting, so any query parameters sent to this route
            // have no effect.
            return appContext.MotherShip.BasicAdmin.GetAllRolesTreesDividedIntoSections(sitting);
        }
    }
}
