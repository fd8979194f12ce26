/*
 * Handles an authenticated portal POST by deserializing the request body into a portal workflow
 * request. That object goes whole to the workflow service, which selects the workflow tree items.
 * Unlike the GET siblings, this handler reads neither the query parameters nor the sitting, so all
 * selection input travels in the body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Portal.Workflow
{
    public class PortalWorkflowGetWorkflowItemsByParameter : AsyncPortalAuthenticatedPostHandler<
        IEnumerable<WorkflowTreeItem>>
    {
        public PortalWorkflowGetWorkflowItemsByParameter() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalWorkflowGetWorkflowItemsByParameter";
        }

        protected override Task<FlowServerResponse<IEnumerable<WorkflowTreeItem>>> Respond(
            IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection 
                requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body stream is deserialized once with the shared serializer, and the resulting
            // object is the service's only input.
            var request = appContext.MotherShip.Serializer
                .Deserialize<SharedPortalWorkflowRequest>(body);

            // The service runs synchronously here, so the returned task is already complete.
            return Task.FromResult(new FlowServerResponse<IEnumerable<WorkflowTreeItem>>(
                appContext.MotherShip.PortalWorkflowService.GetWorkflowItemsByParameter(request)));
        }
    }
}
