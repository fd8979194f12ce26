/*
 * Answers a ping with the runtime server's pong result for the caller's sitting. No query
 * parameters are read, and the runtime server's task is returned without awaiting it.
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
	public class PingServer: AsyncAuthenticatedGetHandler<SharedPongResult>
	{
		public PingServer() : base(SharedAccessLevel.Guest)
		{
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "PingServer";
		}

		protected override Task<FlowServerResponse<SharedPongResult>> Respond(IAppContext appContext,
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			return appContext.MotherShip.RuntimeServer.PingServer(sitting);
		}

		/// <summary>
		/// Declares GET as the expected HTTP method for this endpoint.
		/// </summary>
		public override string GetExpectedHttpMethodType()
		{
			return "GET";
		}
	}
}
