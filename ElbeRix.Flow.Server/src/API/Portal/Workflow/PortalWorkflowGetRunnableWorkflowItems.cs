/*
 * Returns the workflow tree items the workflow service reports as runnable for a user and language
 * read from the request parameters. One synchronous service call is wrapped in a completed task,
 * and access is gated by the ExecuteWorkflows level passed to the base handler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.Workflow
{
    public class PortalWorkflowGetRunnableWorkflowItems : AsyncPortalAuthenticatedGetHandler<IEnumerable<WorkflowTreeItem>>
    {
        public PortalWorkflowGetRunnableWorkflowItems() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalWorkflowGetRunnableWorkflowItems";
        }
        
        protected override Task<FlowServerResponse<IEnumerable<WorkflowTreeItem>>> Respond(IAppContext appContext,
            ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The sitting is ignored; the user name and language code passed to the service come
            // only from the request parameters.
            var eligibleWorkflowItems =
                appContext.MotherShip.PortalWorkflowService.GetRunnableWorkflowItems(requestParameters.GetUserName(), 
                requestParameters.GetLanguageCode());

            // Wrapping with Task.FromResult keeps the async signature without scheduling any
            // further work.
            return Task.FromResult(new FlowServerResponse<IEnumerable<WorkflowTreeItem>>(
                eligibleWorkflowItems));
        }
    }
}
