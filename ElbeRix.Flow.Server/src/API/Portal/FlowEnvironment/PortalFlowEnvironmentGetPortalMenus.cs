/*
 * Returns the portal menus for the requested language on a GET request. The language code is read
 * from the query parameters and passed to the portal workflow service, and its synchronous result
 * is wrapped in a completed task. The handler is constructed with the Administration access level,
 * unlike the data-source handlers.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.FlowEnvironment
{
	public class PortalFlowEnvironmentGetPortalMenus : AsyncPortalAuthenticatedGetHandler<IEnumerable<PortalMenu>>
	{
		public PortalFlowEnvironmentGetPortalMenus() : base(SharedAccessLevel.Administration)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalWorkflowGetAllInboxItems";

		protected override Task<FlowServerResponse<IEnumerable<PortalMenu>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			return Task.FromResult(new FlowServerResponse<IEnumerable<PortalMenu>>(appContext.MotherShip.PortalWorkflowService.GetMenus(requestParameters.GetLanguageCode())));
		}
	}
}
