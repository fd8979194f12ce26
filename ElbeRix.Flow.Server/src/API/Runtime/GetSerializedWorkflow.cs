/*
 * Handles an authenticated GET that returns one workflow version in serialized form as packed
 * content. The version is read from the query parameters and resolved by the runtime server, under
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
	public class GetSerializedWorkflow : AsyncAuthenticatedGetHandler<PackedContent>
	{
		public GetSerializedWorkflow() : base(SharedAccessLevel.Connect){}
		/// <summary>
		/// The instance may be reused across requests, since this class keeps no per-request fields
		/// and all its input arrives through Respond's parameters.
		/// </summary>
		public override bool IsReusable { get { return true; } }

		protected override Task<FlowServerResponse<PackedContent>> Respond(
			IAppContext appContext, 
			ServerSitting sitting, 
			NameValueCollection requestParameters, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			var workflowVersion = requestParameters.GetWorkflowVersion();

			return appContext.MotherShip.RuntimeServer.GetSerializedWorkflow(sitting, workflowVersion);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetSerializedWorkflow";
		}
	}
}
