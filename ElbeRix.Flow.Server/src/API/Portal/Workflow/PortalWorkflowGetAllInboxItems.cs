/*
 * Returns the portal inbox items for a user in a language, both read from the request parameters
 * through the GetUserName and GetLanguageCode extensions. The workflow service call runs
 * synchronously. Its result is wrapped in an already completed task to fit the async handler
 * contract. Access requires ExecuteWorkflows.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.Workflow
{
    public class PortalWorkflowGetAllInboxItems : AsyncPortalAuthenticatedGetHandler<IEnumerable<SharedPortalInboxItem>>
    {
        public PortalWorkflowGetAllInboxItems() : base(SharedAccessLevel.ExecuteWorkflows) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalWorkflowGetAllInboxItems";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedPortalInboxItem>>> Respond(IAppContext appContext,
            ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The sitting is not consulted here: whose inbox is read and in which language come
            // only from the request parameters.
            var inboxItems =
                appContext.MotherShip.PortalWorkflowService.GetAllInboxItems(requestParameters.GetUserName(), 
                    requestParameters.GetLanguageCode());

            // Task.FromResult completes at once, because the work has already run on the calling
            // thread.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedPortalInboxItem>>(inboxItems));
        }
    }
}
