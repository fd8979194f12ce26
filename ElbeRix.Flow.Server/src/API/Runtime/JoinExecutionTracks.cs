/*
 * Handles a GET that joins execution tracks. Respond reads a group key and an execution id from
 * the query parameters and returns the runtime server's packed-content task unchanged, without
 * awaiting it. The base handler therefore observes its result or failure.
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
	public class JoinExecutionTracks: AsyncAuthenticatedGetHandler<PackedContent>
	{
		public JoinExecutionTracks() : base(SharedAccessLevel.Guest)
		{
		}

		protected override Task<FlowServerResponse<PackedContent>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			return appContext.MotherShip.RuntimeServer.JoinExecutionTracks(sitting, requestParameters.GetGroupKey(), requestParameters.GetExecutionId());
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "JoinExecutionTracks";
		}
	}
}
