/*
 * Handles an authenticated POST that saves a server object version's metadata. The body is
 * deserialized into SharedFlowServerObjectVersion and sent to the workflow admin server, which
 * returns a nullable bool. Configure access is required.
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
	public class WorkflowAdminSaveServerObjectVersionMetaData : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminSaveServerObjectVersionMetaData() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// Metadata and version data go to different admin methods, so changing one does not
			// pass through the other's endpoint.
			var serverObjectVersion = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObjectVersion>(body);
			return appContext.MotherShip.WorkflowAdminServer.SaveServerObjectVersionMetaData(sitting, serverObjectVersion);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminSaveServerObjectVersionMetaData";
		}
	}
}
