/*
 * Serves an authenticated portal GET that returns the role trees split into sections. It passes
 * the request's sitting straight to the basic administration service and returns that service's
 * task unchanged. The base handler gets the ExecuteWorkflows access level and a fixed key for
 * performance measurement.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.UsersAccess
{
    public class PortalUsersAccessGetAllRolesTreesDividedIntoSections : AsyncPortalAuthenticatedGetHandler<
        IEnumerable<SharedRoleTree>>
    {
        /// <summary>
        /// The access level passed to the base is the one every portal handler in these files
        /// requires.
        /// </summary>
        public PortalUsersAccessGetAllRolesTreesDividedIntoSections() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalUsersAccessGetAllRolesTreesDividedIntoSections";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(IAppContext appContext,
            ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The service task is returned without awaiting, and the request parameters and
            // response object are not read at all.
            return appContext.MotherShip.BasicAdmin.GetAllRolesTreesDividedIntoSections(sitting);
        }
    }
}
