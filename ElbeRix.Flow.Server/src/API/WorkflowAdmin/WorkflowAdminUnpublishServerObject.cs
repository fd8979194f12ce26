/*
 * Handles an authenticated GET that unpublishes a server object version. The version id is read
 * from the query string and passed to the workflow admin server, whose nullable bool result is
 * returned. Configure access is required.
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
	public class WorkflowAdminUnpublishServerObject : AsyncAuthenticatedGetHandler<bool?>
	{
		public WorkflowAdminUnpublishServerObject() : base(SharedAccessLevel.Configure){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The version id is the only input, so the unpublish applies to exactly the version
			// named in the request.
			var serverObjectVersionId = requestParameters.GetServerObjectVersionId();
			return appContext.MotherShip.WorkflowAdminServer.UnpublishServerObject(sitting, serverObjectVersionId);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminUnpublishServerObject";
		}
	}
}
