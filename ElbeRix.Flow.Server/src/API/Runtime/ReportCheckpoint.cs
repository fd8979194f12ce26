/*
 * Reports a checkpoint. The POST body is deserialized as a checkpoint and passed to the runtime
 * server, and its string result is returned. No query parameters are used.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class ReportCheckpoint: AsyncAuthenticatedPostHandler<string>
	{
		public ReportCheckpoint() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// Disposing the reader also disposes the body stream. The await sits inside the using
			// block, so the reader stays open until the runtime call finishes.
			using (var reader = new StreamReader(body))
			{
				var checkpoint = appContext.MotherShip.Serializer.Deserialize<SharedCheckpoint>(reader);
				return await appContext.MotherShip.RuntimeServer.ReportCheckpoint(sitting, checkpoint).ConfigureAwait(false);
			}
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "ReportCheckpoint";
		}
	}
}
