/*
 * Handles an authenticated POST that saves a server object. The body is deserialized into
 * SharedFlowServerObject and handed to the workflow admin server, whose nullable bool result is
 * returned. Configure access is required.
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
	public class WorkflowAdminSaveServerObject : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminSaveServerObject() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// Everything the save needs is in the deserialized object, so the query parameters are
			// not read.
			var serverObject = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObject>(body);
			return appContext.MotherShip.WorkflowAdminServer.SaveServerObject(sitting, serverObject);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminSaveServerObject";
		}
	}
}
