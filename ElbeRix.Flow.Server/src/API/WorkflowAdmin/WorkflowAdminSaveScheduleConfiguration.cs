/*
 * Handles an authenticated POST that stores a server object's schedule configuration. The body is
 * deserialized into SharedFlowServerObjectScheduleConfiguration and given to the workflow admin
 * server, which returns a nullable bool. Configure access is required.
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
	public class WorkflowAdminSaveScheduleConfiguration : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminSaveScheduleConfiguration() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// Deserialization runs synchronously before the save task is created. A malformed body
			// therefore throws from Respond and the admin server is never called.
			var scheduleConfiguration = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObjectScheduleConfiguration>(body);
			return appContext.MotherShip.WorkflowAdminServer.SaveScheduleConfiguration(sitting, scheduleConfiguration);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminSaveScheduleConfiguration";
		}
	}
}
