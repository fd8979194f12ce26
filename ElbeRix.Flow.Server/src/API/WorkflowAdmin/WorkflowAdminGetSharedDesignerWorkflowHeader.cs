/*
 * Returns a SharedDesignerWorkflowHeader for the workflow version named in the request parameters.
 * It does this by passing that version and the sitting to the admin server.
 * GetPerformanceMeasurementKey is declared before Respond in this class, which has no effect on
 * behavior.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;


    using DC;

    public class WorkFlowAdminGetSharedDesignerWorkflowHeader
        : AsyncAuthenticatedGetHandler<SharedDesignerWorkflowHeader>
    {
        public WorkFlowAdminGetSharedDesignerWorkflowHeader()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // The key uses the spelling Workflow, while the class name is spelled WorkFlow.
            // Timings are recorded under this exact string.
            return "WorkflowAdminGetSharedDesignerWorkflowHeader";
        }

        protected override Task<FlowServerResponse<SharedDesignerWorkflowHeader>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.WorkflowAdminServer
                .GetSharedDesignerWorkflowHeader(sitting, requestParameters.GetWorkflowVersion());
        }
    }
}
