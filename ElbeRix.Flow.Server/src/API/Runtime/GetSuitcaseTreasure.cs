/*
 * Serves a stored treasure that belongs to a suitcase instance by streaming it straight into the
 * HTTP response. Respond reads the treasure GUID and the suitcase instance and suitcase
 * identifiers from the query. It then hands the runtime server, cast to its suitcase interface, a
 * callback that copies the content stream to the output. Because the bytes are written inside that
 * callback, SendSuccess adds nothing.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class GetSuitcaseTreasure: AsyncAuthenticatedGetHandler<SharedTreasure>
	{
		public GetSuitcaseTreasure() : base(SharedAccessLevel.Guest)
		{
		}

		protected override Task<FlowServerResponse<SharedTreasure>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var treasureGuid = requestParameters.GetTreasureGuid();
			var suitcaseInstanceId = requestParameters.GetSuitcaseInstanceId();
			var suitcaseId = requestParameters.GetSuitcaseId();

			// The cast throws InvalidCastException if the runtime server does not implement the
			// suitcase interface.
			var result = ((ISuitcaseRuntimeServer<ServerSitting>)appContext.MotherShip.RuntimeServer).GetSuitcaseTreasure(sitting, suitcaseId, suitcaseInstanceId,
				treasureGuid, s => s.CopyToAsync(response.OutputStream));

			return result;
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetSuitcaseTreasure";
		}

		protected override Task SendSuccess(SharedTreasure result, HttpResponseBase response, 
			TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
		{
			return Task.CompletedTask;
		}
	}
}
