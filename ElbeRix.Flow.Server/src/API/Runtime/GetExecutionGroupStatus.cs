/*
 * Handles an authenticated GET that returns the status of every execution in one group. The group
 * key is read from the query parameters and handed to the runtime server, under Connect access.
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
	public class GetExecutionGroupStatus : AsyncAuthenticatedGetHandler<SharedArchivableQueryResult<SharedExecutionInfo>>
	{
		public GetExecutionGroupStatus() : base(SharedAccessLevel.Connect){}
		protected override Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> Respond(
			IAppContext appContext, 
			ServerSitting sitting, 
			NameValueCollection requestParameters, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			// The group key is the only input, so the query is scoped by the sitting and this key
			// alone.
			var groupKey = requestParameters.GetGroupKey();

			return appContext.MotherShip.RuntimeServer.GetExecutionGroupStatus(sitting, groupKey);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetExecutionGroupStatus";
		}
	}
}
