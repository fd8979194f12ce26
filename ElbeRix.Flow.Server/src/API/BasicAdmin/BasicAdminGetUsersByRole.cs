/*
 * Lists the user profiles that hold a given role. The role name is taken from the GetRoleName
 * parameter extension and passed to the basic admin service.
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
    public class BasicAdminGetUsersByRole : AsyncAuthenticatedGetHandler<IEnumerable<SharedUserProfile>>
    {
        public BasicAdminGetUsersByRole()
            : base(SharedAccessLevel.Official)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetUsersByRole";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The role name is the first argument and the sitting the second, reversed from most
            // service calls shown. The task is returned unawaited.
            return appContext.MotherShip.BasicAdmin.GetUsersByRole(requestParameters.GetRoleName(), sitting);
        }
    }
}
