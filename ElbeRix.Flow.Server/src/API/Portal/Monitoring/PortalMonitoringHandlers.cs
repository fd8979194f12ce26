/*
 * Eight handlers expose the monitoring server to the portal, all constructed with the DataSource
 * access level. The POST handlers deserialize a request object from the body. The GET handlers
 * read an execution id, process id, user name or language code from the query parameters. Every
 * handler passes the current sitting to the monitoring server. The monitoring server already
 * returns FlowServerResponse tasks, so most handlers return its task directly without awaiting;
 * the reassign and remove handlers await it instead.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Portal.Monitoring
{
	/// <summary>
	/// Takes the same request type as the application instances endpoint and returns a list of
	/// header view models for it.
	/// </summary>
	public class PortalMonitoringGetApplicationInstanceHeader : AsyncPortalAuthenticatedPostHandler<List<HeaderViewModel>>
	{
		public PortalMonitoringGetApplicationInstanceHeader() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringGetApplicationInstanceHeader";

		protected override Task<FlowServerResponse<List<HeaderViewModel>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoredApplicationInstancesRequest>(body);

			// The monitoring server's task is returned as is, with no await and no ConfigureAwait.
			return appContext.MotherShip.MonitoringServer.GetMonitoringApplicationsColumnHeaders(sitting, request);
		}
	}

	/// <summary>
	/// Lists monitored applications, passing the request's language code along with the sitting.
	/// </summary>
	public class PortalMonitoringGetApplications : AsyncPortalAuthenticatedGetHandler<IEnumerable<SharedMonitoringApplication>>
	{
		public PortalMonitoringGetApplications() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringGetApplications";

		protected override Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			return appContext.MotherShip.MonitoringServer.GetMonitoringApplications(sitting, requestParameters.GetLanguageCode());
		}
	}

	/// <summary>
	/// The service method is GetPagedTasks and the result is an extended query response, so the
	/// deserialized body decides which page of tasks comes back.
	/// </summary>
	public class PortalMonitoringGetApplicationTasks : AsyncPortalAuthenticatedPostHandler<SharedExtendedQueryResponse<SharedMonitoringTask>>
	{
		public PortalMonitoringGetApplicationTasks() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringGetApplicationTasks";

		protected override Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoringTasksRequest>(body);

			return appContext.MotherShip.MonitoringServer.GetPagedTasks(sitting, request);
		}
	}

	/// <summary>
	/// Returns a string-to-string dictionary built from the sitting alone; no query parameters are
	/// read.
	/// </summary>
	public class PortalMonitoringGetLoginsForReassigning : AsyncPortalAuthenticatedGetHandler<Dictionary<string, string>>
	{
		public PortalMonitoringGetLoginsForReassigning() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringGetLoginsForReassigning";

		protected override Task<FlowServerResponse<Dictionary<string, string>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			return appContext.MotherShip.MonitoringServer.GetLoginsForReassigning(sitting);
		}
	}

	/// <summary>
	/// Shares SharedMonitoredApplicationInstancesRequest with the header endpoint, so the same body
	/// can be sent to both.
	/// </summary>
	public class PortalMonitoringGetMonitoringApplicationInstances : AsyncPortalAuthenticatedPostHandler<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>
	{
		public PortalMonitoringGetMonitoringApplicationInstances() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringGetMonitoringApplicationInstances";

		protected override Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters,
			Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoredApplicationInstancesRequest>(body);

			return appContext.MotherShip.MonitoringServer.GetMonitoringApplicationInstances(sitting, request);
		}
	}

	/// <summary>
	/// The nullable bool result allows a null answer in addition to true and false.
	/// </summary>
	public class PortalMonitoringIsSelectedUserAllowed : AsyncPortalAuthenticatedGetHandler<bool?>
	{
		public PortalMonitoringIsSelectedUserAllowed() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringIsSelectedUserAllowed";

		protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The execution id and user name together identify the task and the user being
			// checked; the reassign endpoint reads the same pair.
			return appContext.MotherShip.MonitoringServer.IsUserAllowedForTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetUserName());
		}
	}

	/// <summary>
	/// A GET handler that changes state: it reassigns the task identified by the execution id to
	/// the named user.
	/// </summary>
	public class PortalMonitoringReassignTask : AsyncPortalAuthenticatedGetHandler<string>
	{
		public PortalMonitoringReassignTask() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringReassignTask";

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The call is awaited with ConfigureAwait(false) before its response is handed back,
			// unlike the handlers that return the task directly.
			return await appContext.MotherShip.MonitoringServer.ReassignTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetUserName()).ConfigureAwait(false);
		}
	}

	public class PortalMonitoringRemoveTask : AsyncPortalAuthenticatedGetHandler<string>
	{
		public PortalMonitoringRemoveTask() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalMonitoringRemoveTask";

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// Removal reads a process id together with the execution id, where the reassign and
			// permission checks read a user name.
			return await appContext.MotherShip.MonitoringServer.RemoveTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetProcessId()).ConfigureAwait(false);
		}
	}
}
