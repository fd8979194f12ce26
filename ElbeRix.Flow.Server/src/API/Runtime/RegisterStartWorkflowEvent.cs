/*
 * Records the start of a workflow. The POST body is deserialized into a workflow event and passed,
 * with the workflow identity from the query, to the runtime server, whose string result is awaited
 * and returned.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class RegisterStartWorkflowEvent: AsyncAuthenticatedPostHandler<string>
	{
		public RegisterStartWorkflowEvent() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, 
			ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var evt = appContext.MotherShip.Serializer.Deserialize<SharedWorkflowEvent>(body);
			// The end-event handler uses the same event type, so only the endpoint that received
			// the event decides whether it counts as a start or an end.
			return await appContext.MotherShip.RuntimeServer.RegisterStartWorkflowEvent(sitting, requestParameters.GetWorkflowIdentity(), evt).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "RegisterStartWorkflowEvent";
		}
	}
}
