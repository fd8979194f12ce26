/*
 * Lists the server objects as an enumerable of SharedFlowServerObject. Only the sitting is given
 * to the admin server's GetServerObjects, and that task is returned directly.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminGetServerObjects
        : AsyncAuthenticatedGetHandler<IEnumerable<SharedFlowServerObject>>
    {
        public WorkflowAdminGetServerObjects()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedFlowServerObject>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Nothing from the request narrows the list here; any selection happens inside the
            // admin server.
            return appContext.MotherShip.WorkflowAdminServer.GetServerObjects(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetServerObjects";
        }
    }
}
