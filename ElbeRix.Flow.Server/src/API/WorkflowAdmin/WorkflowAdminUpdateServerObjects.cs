/*
 * Handles an authenticated POST that updates several server objects at once. The body is
 * deserialized into a list of SharedFlowServerObject and passed as a whole to the workflow admin
 * server, which returns a nullable bool. Configure access is required.
 */
using System.Collections.Generic;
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
	public class WorkflowAdminUpdateServerObjects : AsyncAuthenticatedPostHandler<bool?>
	{
		public WorkflowAdminUpdateServerObjects() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The whole list is handed over in one call. The list's order and any duplicate
			// entries reach the admin server exactly as they were serialized.
			var updatedObjectPackages = appContext.MotherShip.Serializer.Deserialize<List<SharedFlowServerObject>>(body);
			return appContext.MotherShip.WorkflowAdminServer.UpdateServerObjects(sitting, updatedObjectPackages);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminUpdateServerObjects";
		}
	}
}
