/*
 * Returns the role trees through the basic admin service using the current sitting. The
 * environment role tree handler differs: it reads the user source directly and passes no sitting.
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
    public class BasicAdminGetRoleTrees : AsyncAuthenticatedGetHandler<IEnumerable<SharedRoleTree>>
    {
        public BasicAdminGetRoleTrees()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The task is returned unawaited, so any error raised by the service reaches the
            // caller of Respond.
            return appContext.MotherShip.BasicAdmin.GetRoleTrees(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetRoleTrees";
        }
    }
}
