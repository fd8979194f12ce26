/*
 * Returns the role trees as a List of SharedRoleTree. It passes only the sitting to the admin
 * server's GetRoleTrees and returns that task directly.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Framework.Diagnostic;

    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Server.DC;

    public class WorkflowAdminGetRoleTress : AsyncAuthenticatedGetHandler<List<SharedRoleTree>>
    {
        public WorkflowAdminGetRoleTress()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<List<SharedRoleTree>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.WorkflowAdminServer.GetRoleTrees(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // This key string differs from the class name. Timings for this handler are therefore
            // found under this exact text, and renaming either side leaves the other unchanged.
            return "WorkflowAdminGetDesignerRoleTress";
        }
    }
}
