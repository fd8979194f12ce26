/*
 * Streams a stored treasure to the HTTP response. Respond takes the treasure GUID and an optional
 * process id from the query. It passes the runtime server a callback that copies the treasure's
 * stream into the response output, and returns the resulting task without awaiting it.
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
	public class GetTreasure : AsyncAuthenticatedGetHandler<SharedTreasure>
	{
		public GetTreasure() : base(SharedAccessLevel.Guest)
		{
		}

		protected override Task<FlowServerResponse<SharedTreasure>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var treasureGuid = requestParameters.GetTreasureGuid();
			var processId = requestParameters.GetProcessIdOrNull();

			var result = appContext.MotherShip.RuntimeServer.GetTreasure(sitting, treasureGuid, processId,
				s => s.CopyToAsync(response.OutputStream));

			return result;
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetTreasure";
		}

		/// <summary>
		/// The content already went out through the copy callback, so no serialized body is written
		/// here.
		/// </summary>
		protected override Task SendSuccess(SharedTreasure result, HttpResponseBase response, 
			TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
		{
			return Task.CompletedTask;
		}
	}
}
