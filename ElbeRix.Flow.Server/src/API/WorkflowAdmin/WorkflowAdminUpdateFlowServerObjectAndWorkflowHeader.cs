/*
 * Handles an authenticated POST that updates a server object together with its workflow header
 * inside one application package. The package id comes from the query string and the object from
 * the body. Both go to the workflow admin server, which returns a nullable bool.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
	public class WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader : AsyncAuthenticatedPostHandler<bool?>
	{
		/// <summary>
		/// This handler asks for Edit access, whereas the other save and update handlers here ask
		/// for Configure.
		/// </summary>
		public WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader() : base(SharedAccessLevel.Edit){}

		protected override Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The body is read through a StreamReader, and disposing the reader also disposes the
			// body stream. Deserialization finishes before the using block ends, so only the
			// returned admin task outlives the reader.
			using (var reader = new StreamReader(body))
			{
				var applicationPackageId = requestParameters.GetApplicationPackageId();

				var serverObject = appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObject>(reader);

				return appContext.MotherShip.WorkflowAdminServer.UpdateFlowServerObjectAndWorkflowHeader(sitting, applicationPackageId, serverObject);
			}
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader";
		}
	}
}
