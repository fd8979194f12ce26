/*
 * Returns the roles of one user from the basic admin service under the current sitting. The user
 * is named through the GetUserName parameter extension.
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
    public class BasicAdminGetUserRoles : AsyncAuthenticatedGetHandler<IEnumerable<SharedRole>>
    {
        public BasicAdminGetUserRoles()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<IEnumerable<SharedRole>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The sitting comes first and the user name second here. The role-based user lookup
            // uses the opposite order, so check signatures when copying either call.
            return appContext.MotherShip.BasicAdmin.GetUserRoles(sitting, requestParameters.GetUserName());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetUserRoles";
        }
    }
}
