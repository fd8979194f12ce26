/*
 * Migrates connector task data from an earlier version and returns the migration results, under
 * Configure access. The body is read as raw text without deserializing it. That text, the
 * connector id, the source version from the query string and the caller's login are passed to the
 * workflow admin server's MigrateConnectorTaskAsync, whose response is awaited.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Server.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
	/// <summary>
	/// Attempts to migrate the connectorTask data from the given version.
	/// </summary>
	public class WorkflowMigrateConnectorServiceTask : AsyncAuthenticatedPostHandler<SharedConnectorTaskMigrationResults>
	{
		public WorkflowMigrateConnectorServiceTask() : base(SharedAccessLevel.Configure){}

		protected override async Task<FlowServerResponse<SharedConnectorTaskMigrationResults>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters, 
			Stream body, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			using (var sr = new StreamReader(body))
			{
				// The packed data is read to the end as a string and forwarded as is, leaving its
				// interpretation to the admin server.
				var packedDataXml = await sr.ReadToEndAsync().ConfigureAwait(false);
				var connectorId = requestParameters.GetConnectorId();
				var fromVersion = requestParameters.GetConnectorTaskMigrationFromVersion();
				// Only a null sitting short-circuits here. A sitting whose Session is null would
				// throw when Login is read.
				var login = sitting?.Session.Login;

				return await appContext.MotherShip.WorkflowAdminServer.MigrateConnectorTaskAsync(
					sitting,
					connectorId,
					packedDataXml,
					fromVersion,
					login).ConfigureAwait(false);
			}
		}
		
		/// <summary>
		/// Timing is recorded under WorkflowAdminMigrateConnectorServiceTask, a key that differs
		/// from the class name, so measurements must be looked up under that string.
		/// </summary>
		protected override string GetPerformanceMeasurementKey(){ return "WorkflowAdminMigrateConnectorServiceTask";}
	}
}
