/*
 * Passes a POSTed handover to the runtime server's asynchronous handover call. The body is
 * deserialized first, then the process id, the first-call flag and the optional handover id are
 * read from the query.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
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
	public class HandoverExecution : AsyncAuthenticatedPostHandler<string>
	{
		public HandoverExecution() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting,
			NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var handover = appContext.MotherShip.Serializer.Deserialize<SharedHandover>(body);
			var processId = requestParameters.GetProcessId();
			var isFirstCall = requestParameters.GetIsFirstCall();
			var handoverId = requestParameters.GetHandoverIdOrNull();
			// Swaps the additional credentials for their decrypted form, using the server's RSA
			// key provider, before the runtime server sees the handover. ToList stores them as a
			// concrete list on the property.
			handover.AdditionalCredentials = handover.AdditionalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider).ToList();

			var result = await appContext.MotherShip.RuntimeServer.HandoverExecutionAsync(sitting, processId, handoverId, isFirstCall, handover).ConfigureAwait(false);

			return result;
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "HandoverExecution";
		}
	}
}
