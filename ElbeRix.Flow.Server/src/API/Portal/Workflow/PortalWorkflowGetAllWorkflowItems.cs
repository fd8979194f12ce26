/*
 * Lists every workflow tree item that the workflow service returns for a user and language taken
 * from the request parameters. It wraps the synchronous result in a completed task for the async
 * handler base, which enforces the ExecuteWorkflows level.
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
    public class PortalWorkflowGetAllWorkflowItems: AsyncPortalAuthenticatedGetHandler<IEnumerable<WorkflowTreeItem>>
    {
        public PortalWorkflowGetAllWorkflowItems() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalWorkflowGetAllWorkflowItems";
        }
        
        protected override Task<FlowServerResponse<IEnumerable<WorkflowTreeItem>>> Respond(IAppContext appContext,
            ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // User name and language code come from the query parameters, not from the sitting,
            // and are passed in that order.
            var eligibleWorkflowItems =
                appContext.MotherShip.PortalWorkflowService.GetAllWorkflowItems(requestParameters.GetUserName(), 
                    requestParameters.GetLanguageCode());

            // The collection is handed on as the service returned it, with no filtering or copying
            // here.
            return Task.FromResult(new FlowServerResponse<IEnumerable<WorkflowTreeItem>>(
                eligibleWorkflowItems));
        }
    }
}
