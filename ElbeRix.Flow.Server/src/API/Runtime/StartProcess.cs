/*
 * Starts a process over GET. The workflow version and the process id come from the query, and the
 * runtime server's string result is awaited and returned.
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
	public class StartProcess: AsyncAuthenticatedGetHandler<string>
	{
		public StartProcess() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting,
			NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// Unlike GetTreasure, which calls GetProcessIdOrNull, this handler reads the process
			// id with GetProcessId.
			return await appContext.MotherShip.RuntimeServer.StartProcess(sitting, requestParameters.GetWorkflowVersion(), requestParameters.GetProcessId()).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "StartProcess";
		}
	}
}
