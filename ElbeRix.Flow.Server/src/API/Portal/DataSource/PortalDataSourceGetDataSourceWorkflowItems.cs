/*
 * Returns the data-source workflow tree on a GET request. The language code and the flag for
 * including data-source items are both read from the query parameters and handed to the portal
 * data-source service. The service's synchronous result is wrapped in a completed task.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.Portal.DataSource
{
	public class PortalDataSourceGetDataSourceWorkflowItems : AsyncPortalAuthenticatedGetHandler<IEnumerable<WorkflowTreeItem>>
	{
		public PortalDataSourceGetDataSourceWorkflowItems() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalDataSourceGetDataSourceWorkflowItems";

		protected override Task<FlowServerResponse<IEnumerable<WorkflowTreeItem>>> Respond(
			IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// Both values come from extension helpers on NameValueCollection, so how an absent key
			// is treated is decided by those helpers and not here.
			return Task.FromResult(new FlowServerResponse<IEnumerable<WorkflowTreeItem>>(appContext.MotherShip.PortalDataSourceService.GetDataSourceWorkflowItems(
				requestParameters.GetLanguageCode(), requestParameters.GetIncludeDataSourceItems())));
		}
	}
}
