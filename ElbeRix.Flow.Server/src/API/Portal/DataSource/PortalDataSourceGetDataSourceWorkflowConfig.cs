/*
 * Answers a GET request with the workflow configuration of one data-source workflow. The workflow
 * identity is read from the request parameters and passed to the portal data-source service.
 * Because that service call is synchronous, its result is wrapped in an already completed task so
 * it fits the asynchronous handler contract without any awaiting.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.Portal.DataSource
{
	public class PortalDataSourceGetDataSourceWorkflowConfig : AsyncPortalAuthenticatedGetHandler<SharedDataSourceWorkflowConfig>
	{
		/// <summary>
		/// The handler is constructed with the DataSource access level, the same level the other
		/// data-source handlers use.
		/// </summary>
		public PortalDataSourceGetDataSourceWorkflowConfig() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalDataSourceGetDataSourceWorkflowConfig";

		protected override Task<FlowServerResponse<SharedDataSourceWorkflowConfig>> Respond(
			IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			return Task.FromResult(new FlowServerResponse<SharedDataSourceWorkflowConfig>(appContext.MotherShip.PortalDataSourceService.GetDataSourceWorkflowConfig(
				requestParameters.GetWorkflowIdentity())));
		}
	}
}
