/*
 * Handles an authenticated GET that starts a machine flow for a server object and awaits the
 * workflow admin server's nullable bool result. The object id and an optional machine user name
 * come from the query string, and Configure access is required.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
	public class WorkflowAdminRunMachineFlow : AsyncAuthenticatedGetHandler<bool?>
	{
		public WorkflowAdminRunMachineFlow() : base(SharedAccessLevel.Configure){}

		protected override async Task<FlowServerResponse<bool?>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			var id = requestParameters.GetServerObjectId();

			// The NameValueCollection indexer returns null when ADMIN_MACHINE_USER is absent, and
			// that null is passed on unchanged.
			var adminMachineUser = requestParameters["ADMIN_MACHINE_USER"];

			return await appContext.MotherShip.WorkflowAdminServer
				.RunMachineFlowAsync(sitting, id, adminMachineUser)
				.ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "WorkflowAdminRunMachineFlow";
		}
	}
}
