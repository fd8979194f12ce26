/*
 * Returns the list of data-source workflows for the requested language on a GET request. The
 * language code is read from the query parameters and passed to the portal data-source service,
 * and the synchronous result is wrapped in a completed task.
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
	public class PortalDataSourceGetDataSourceWorkflowList : AsyncPortalAuthenticatedGetHandler<IEnumerable<WorkflowTreeItem>>
	{
		public PortalDataSourceGetDataSourceWorkflowList() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalDataSourceGetDataSourceWorkflowList";

		protected override Task<FlowServerResponse<IEnumerable<WorkflowTreeItem>>> Respond(
			IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// Unlike the workflow items endpoint, no include-items flag is passed, so only the
			// language code shapes this call.
			return Task.FromResult(new FlowServerResponse<IEnumerable<WorkflowTreeItem>>(appContext.MotherShip.PortalDataSourceService.GetDataSourceWorkflowList(
				requestParameters.GetLanguageCode())));
		}
	}
}
