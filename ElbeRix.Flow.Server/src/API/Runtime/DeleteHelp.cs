/*
 * Handles an authenticated POST that deletes one shared help request. The body is read as a single
 * serialized Guid and passed, with the caller's sitting, to the runtime server, whose string
 * response is returned unchanged. Callers need Connect access.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class DeleteHelp : AsyncAuthenticatedPostHandler<string>
	{
		public DeleteHelp() : base(SharedAccessLevel.Connect) {}
		
		protected override async Task<FlowServerResponse<string>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The whole body must deserialize to one Guid. A body of any other shape fails here,
			// before the runtime server is called.
			var sharedHelpRequestIdentity = appContext.MotherShip.Serializer.Deserialize<Guid>(body);

			return await appContext.MotherShip.RuntimeServer.DeleteHelp(sitting, sharedHelpRequestIdentity).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "DeleteHelp";
		}
	}
}
