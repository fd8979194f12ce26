/*
 * Handles an authenticated POST that saves a server folder. The body is deserialized into
 * SharedFlowServerFolder and passed with the sitting to the workflow admin server, which returns a
 * nullable bool. Configure access is required.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
	public class WorkflowAdminSaveServerFolder : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminSaveServerFolder() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The folder description comes entirely from the body. No query parameters take part
			// in the save.
			var serverFolder = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerFolder>(body);
			return appContext.MotherShip.WorkflowAdminServer.SaveServerFolder(sitting, serverFolder);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminSaveServerFolder";
		}
	}
}
