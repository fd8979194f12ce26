/*
 * Handles an authenticated GET that looks up the application package Guid for a workflow version.
 * The version is read from the query parameters and the result comes from the runtime server,
 * under Connect access.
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

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class GetApplicationPackageId : AsyncAuthenticatedGetHandler<Guid>
	{
		public GetApplicationPackageId() : base(SharedAccessLevel.Connect) { }
		
		/// <summary>
		/// Respond is not async and returns the runtime server's task directly. An exception raised
		/// while reading the version parameter is therefore thrown from Respond itself, not stored
		/// in a task.
		/// </summary>
		protected override Task<FlowServerResponse<Guid>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			var workflowVersion = requestParameters.GetWorkflowVersion();

			return appContext.MotherShip.RuntimeServer.GetApplicationPackageIdFromWorkflowVersion(sitting, workflowVersion);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetApplicationPackageId";
		}
	}
}
