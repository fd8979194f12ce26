/*
 * Returns the environment's role trees by reading them straight from the data source's user
 * source, bypassing the basic admin service that the other handlers here call. The result is
 * computed synchronously and then wrapped in a completed task.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.SQLServerBased;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetEnvironmentRoleTrees : AsyncAuthenticatedGetHandler<IEnumerable<SharedRoleTree>>
    {
        public BasicAdminGetEnvironmentRoleTrees()
            : base(SharedAccessLevel.Official)
        {

        }

        /// <summary>
        /// Declares GET as the expected HTTP method; among the handlers shown, only this one
        /// overrides it.
        /// </summary>
        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetEnvironmentRoleTrees";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The sitting is not passed to GetRoleTrees. Task.FromResult runs nothing
            // asynchronously: the role trees are read on the request thread before the task is
            // returned.
            return Task.FromResult<FlowServerResponse<IEnumerable<SharedRoleTree>>>(appContext.MotherShip.DataSource.UserSource.GetRoleTrees());
        }
    }
}
