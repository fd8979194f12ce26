/*
 * Handles an authenticated GET that reverts a server object to a given version. The version id is
 * read from the query string and passed to the workflow admin server, whose nullable bool result
 * is returned. Configure access is required.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
	public class WorkflowAdminRevertServerObjectVersion : AsyncAuthenticatedGetHandler<bool?>
	{
		public WorkflowAdminRevertServerObjectVersion() : base(SharedAccessLevel.Configure)
		{
		}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// Although the local is named packageVersionId, it is filled from the server object
			// version id parameter, and that id is what the revert receives.
			var packageVersionId = requestParameters.GetServerObjectVersionId();

			return appContext
				.MotherShip
				.WorkflowAdminServer
				.RevertServerObjectVersion(sitting, packageVersionId);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminRevertServerObjectVersion";
		}
	}
}
