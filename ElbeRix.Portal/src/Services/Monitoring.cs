/*
 * Exposes the Flow server's task monitoring to the portal: applications, their instances with grid
 * headers, and their tasks, plus handing a task to another user or removing it. Each method is a
 * single FlowServerApi call. Lookups and actions use GET with named query parameters, and the
 * extended queries use POST with the request object as body. A failure the server reports reaches
 * the caller as FlowServerApi's InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Services.Monitoring
{
    /// <summary>Applications, their instances and tasks as the Flow server monitors them, and task hand-over.</summary>
    public interface IMonitoringService
    {
        IEnumerable<SharedMonitoringApplication> GetApplications(Guid sittingKey, string languageCode);

        SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetApplicationInstances(Guid sittingKey, SharedMonitoredApplicationInstancesRequest request);

        List<HeaderViewModel> GetApplicationInstanceHeader(Guid sittingKey, SharedMonitoredApplicationInstancesRequest request);

        SharedExtendedQueryResponse<SharedMonitoringTask> GetApplicationTasks(Guid sittingKey, SharedMonitoringTasksRequest request);

        /// <summary>Whether <paramref name="login"/> may take over the task of <paramref name="handoverIdentity"/>.</summary>
        bool IsSelectedUserAllowed(string sittingKey, string login, Guid handoverIdentity, string languageCode);

        void ReassignTask(Guid sittingKey, Guid handoverIdentity, string login);

        void RemoveTask(Guid sittingKey, Guid handoverIdentity, Guid processIdentity);

        /// <summary>Login to full name of the users a task can be handed to.</summary>
        Dictionary<string, string> GetLoginsForReassigning(string sittingKey);
    }

    /// <summary>The monitoring calls of the Flow server's Portal API (api/Portal/Monitoring/...).</summary>
    public class MonitoringService : IMonitoringService
    {
        private readonly FlowServerApi server;

        public MonitoringService(FlowServerApi server)
        {
            this.server = server ?? throw new ArgumentNullException(nameof(server));
        }

        /// <summary>
        /// A null language code is sent as an empty LANGUAGE_CODE parameter rather than being left
        /// out.
        /// </summary>
        public IEnumerable<SharedMonitoringApplication> GetApplications(Guid sittingKey, string languageCode)
            => server.GetResult<IEnumerable<SharedMonitoringApplication>>("Monitoring/PortalMonitoringGetApplications", sittingKey, FlowServerApi.Parameter("LANGUAGE_CODE", languageCode ?? string.Empty));

        /// <summary>
        /// Instances, their headers and tasks are POSTed, so whatever the request object holds
        /// travels as the JSON body.
        /// </summary>
        public SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetApplicationInstances(Guid sittingKey, SharedMonitoredApplicationInstancesRequest request)
            => server.PostResult<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>("Monitoring/PortalMonitoringGetMonitoringApplicationInstances", sittingKey, request);

        public List<HeaderViewModel> GetApplicationInstanceHeader(Guid sittingKey, SharedMonitoredApplicationInstancesRequest request)
            => server.PostResult<List<HeaderViewModel>>("Monitoring/PortalMonitoringGetApplicationInstanceHeader", sittingKey, request);

        public SharedExtendedQueryResponse<SharedMonitoringTask> GetApplicationTasks(Guid sittingKey, SharedMonitoringTasksRequest request)
            => server.PostResult<SharedExtendedQueryResponse<SharedMonitoringTask>>("Monitoring/PortalMonitoringGetApplicationTasks", sittingKey, request);

        /// <summary>
        /// The sitting key arrives as a string and must parse as a Guid, or the Guid constructor
        /// throws before any call is made. languageCode is not sent, and a null answer counts as
        /// not allowed.
        /// </summary>
        public bool IsSelectedUserAllowed(string sittingKey, string login, Guid handoverIdentity, string languageCode)
            => server.GetResult<bool?>("Monitoring/PortalMonitoringIsSelectedUserAllowed", new Guid(sittingKey),
                FlowServerApi.Parameter("EXECUTION_ID", handoverIdentity), FlowServerApi.Parameter("USER_NAME", login)) ?? false;

        /// <summary>
        /// The server's string answer is read and discarded. Only an exception from FlowServerApi
        /// tells the caller that the hand-over failed.
        /// </summary>
        public void ReassignTask(Guid sittingKey, Guid handoverIdentity, string login)
            => server.GetResult<string>("Monitoring/PortalMonitoringReassignTask", sittingKey, FlowServerApi.Parameter("EXECUTION_ID", handoverIdentity), FlowServerApi.Parameter("USER_NAME", login));

        /// <summary>
        /// The two identities go as EXECUTION_ID and PROCESS_ID; as with ReassignTask, the answer
        /// text is dropped.
        /// </summary>
        public void RemoveTask(Guid sittingKey, Guid handoverIdentity, Guid processIdentity)
            => server.GetResult<string>("Monitoring/PortalMonitoringRemoveTask", sittingKey, FlowServerApi.Parameter("EXECUTION_ID", handoverIdentity), FlowServerApi.Parameter("PROCESS_ID", processIdentity));

        /// <summary>
        /// Sends nothing beyond the sitting key, which again must be a Guid string.
        /// </summary>
        public Dictionary<string, string> GetLoginsForReassigning(string sittingKey)
            => server.GetResult<Dictionary<string, string>>("Monitoring/PortalMonitoringGetLoginsForReassigning", new Guid(sittingKey));
    }
}
