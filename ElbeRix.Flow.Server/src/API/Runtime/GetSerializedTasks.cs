/*
 * Handles an authenticated GET that returns the serialized tasks of one workflow version as packed
 * content. It requires Edit access rather than the Connect level used by the neighbouring runtime
 * handlers.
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
	public class GetSerializedTasks : AsyncAuthenticatedGetHandler<PackedContent>
	{	
		public GetSerializedTasks() : base(SharedAccessLevel.Edit){}
		/// <summary>
		/// IsReusable lets ASP.NET reuse one handler instance across requests. This class declares
		/// no fields, so reuse carries no per-request state from here.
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

			return appContext.MotherShip.RuntimeServer.GetSerializedTasks(sitting, workflowVersion);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetSerializedTasks";
		}
	}
}
