/*
 * Handles a GET that asks the runtime server to pick up an execution, identified by the execution
 * id query parameter. Respond returns the runtime server's packed-content task directly, so any
 * failure surfaces in the base handler when it awaits that task.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class PickUpExecution: AsyncAuthenticatedGetHandler<PackedContent>
	{
		public PickUpExecution() : base(SharedAccessLevel.Guest)
		{
		}

		protected override Task<FlowServerResponse<PackedContent>> Respond(IAppContext appContext, 
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			return appContext.MotherShip.RuntimeServer.PickUpExecution(sitting, requestParameters.GetExecutionId());
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "PickUpExecution";
		}
	}
}
