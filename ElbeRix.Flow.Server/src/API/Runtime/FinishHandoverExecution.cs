/*
 * Handles an authenticated POST that completes a handover execution. The body is deserialized into
 * a SharedHandoverFinished result and passed with the sitting to the runtime server. The string
 * response is returned, and Connect access is required.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class FinishHandoverExecution : AsyncAuthenticatedPostHandler<string>
	{
		public FinishHandoverExecution() : base(SharedAccessLevel.Connect) {}
		
		protected override async Task<FlowServerResponse<string>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The body must match the SharedHandoverFinished shape. Otherwise deserialization
			// fails before the runtime server sees anything.
			var handoverResult = appContext.MotherShip.Serializer.Deserialize<SharedHandoverFinished>(body);

			return await appContext.MotherShip.RuntimeServer.FinishHandoverExecution(sitting, handoverResult).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "FinishHandoverExecution";
		}
	}
}
