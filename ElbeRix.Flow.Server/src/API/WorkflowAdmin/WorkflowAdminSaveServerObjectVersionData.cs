/*
 * Handles an authenticated POST that saves the data part of a server object version. The body is
 * deserialized into SharedFlowServerVersionData and passed to the workflow admin server, which
 * answers with a nullable bool. Configure access is required.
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
	public class WorkflowAdminSaveServerObjectVersionData : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminSaveServerObjectVersionData() : base(SharedAccessLevel.Configure)
		{
		}
		
		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// This handler carries version data. The separate MetaData handler sends a
			// SharedFlowServerObjectVersion instead, so the two parts of a version are saved
			// through different endpoints.
			var serverObjectVersionData = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerVersionData>(body);

			return appContext.MotherShip.WorkflowAdminServer
				.SaveServerObjectVersionData(sitting, serverObjectVersionData);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminSaveServerObjectVersionData";
		}
	}
}
