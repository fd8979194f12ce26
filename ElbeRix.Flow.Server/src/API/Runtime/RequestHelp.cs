/*
 * Submits a help request. The POST body is deserialized into a help request and handed to the
 * runtime server together with the caller's sitting.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class RequestHelp: AsyncAuthenticatedPostHandler<string>
	{
		public RequestHelp() : base(SharedAccessLevel.Guest)
		{
		}

		protected override Task<FlowServerResponse<string>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var helpRequest = appContext.MotherShip.Serializer.Deserialize<SharedHelpRequest>(body);
			// The task is returned without awaiting, so Respond is not async. An exception thrown
			// synchronously by the runtime server's call leaves Respond directly instead of
			// through the task.
			return appContext.MotherShip.RuntimeServer.RequestHelp(sitting, helpRequest);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "RequestHelp";
		}
	}
}
