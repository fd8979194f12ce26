/*
 * Handles an authenticated GET that lists executions available to the caller, optionally including
 * archived ones. A flag is read from the query string and passed with the sitting to the runtime
 * server, under Connect access.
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
	public class GetAvailableExecutions : AsyncAuthenticatedGetHandler<SharedArchivableQueryResult<SharedExecutionInfo>>
	{
		public GetAvailableExecutions() : base(SharedAccessLevel.Connect){}
		
		protected override Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The archive flag decides whether the runtime server's query result also covers
			// archived executions.
			var isWithArchive = requestParameters.GetIsWithArchive();

			return appContext.MotherShip.RuntimeServer.GetAvailableExecutions(sitting, isWithArchive);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetAvailableExecutions";
		}
	}
}
