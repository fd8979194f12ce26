/*
 * Handles an authenticated GET that returns the header of the newest version of a workflow. The
 * workflow identity is read from the query parameters and resolved by the runtime server, under
 * Connect access.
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
	public class GetLatestVersion : AsyncAuthenticatedGetHandler<SharedWorkflowHeader>
	{	
		public GetLatestVersion() : base(SharedAccessLevel.Connect){}
		
		protected override string GetPerformanceMeasurementKey()
		{
			return "GetLatestVersion";
		}

		protected override Task<FlowServerResponse<SharedWorkflowHeader>> Respond(
			IAppContext appContext, 
			ServerSitting sitting,
			NameValueCollection requestParameters, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			// Only the workflow identity is needed, because the runtime server chooses which
			// version counts as the latest.
			var workflowIdentity = requestParameters.GetWorkflowIdentity();

			return appContext.MotherShip.RuntimeServer.GetLatestVersion(sitting, workflowIdentity);
		}
	}
}
