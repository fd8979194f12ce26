/*
 * Declares the monitoring calls over concurrent sessions, tasks, application instances and
 * reassignment logins. Every call is asynchronous and takes the TSitting value first. Paged reads
 * come back in SharedExtendedQueryResponse, while the other reads return plain lists, enumerables
 * or a dictionary. Reassigning and removing a task return FlowServerVoidResponse instead of a
 * typed response.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the monitoring (tasks, applications, sessions) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IMonitoringServer <TSitting>
    {
        Task<FlowServerResponse<List<SharedConcurrentSession>>> GetConcurrentSessions(TSitting session);
        Task<FlowServerResponse<SharedMonitoringTaskDetails>> GetTaskDetails(TSitting session, string languageCode, Guid handoverIdentity);
        /// <summary>
        /// Takes the same request type as GetTasksWithPublicPropertyFilter below, but only this
        /// call wraps its tasks in an extended query response.
        /// </summary>
        Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> GetPagedTasks(TSitting session, SharedMonitoringTasksRequest tasksRequest);
        Task<FlowServerResponse<IEnumerable<SharedMonitoringTask>>> GetTasksWithPublicPropertyFilter(TSitting session, SharedMonitoringTasksRequest tasksRequest);
        /// <summary>
        /// Shares its parameters with ReassignTask: the handover identity and the new login as a
        /// string.
        /// </summary>
        Task<FlowServerResponse<bool?>> IsUserAllowedForTask(TSitting sitting, Guid handoverIdentity, string newPeggedUser);
        Task<FlowServerVoidResponse> ReassignTask(TSitting sitting, Guid handoverIdentity, string newPeggedUser);
        Task<FlowServerVoidResponse> RemoveTask(TSitting sitting, Guid handoverIdentity, Guid processId);
        Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> GetMonitoringApplications(TSitting sitting, string languageCode);
        Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> GetMonitoringApplicationInstances(TSitting session, SharedMonitoredApplicationInstancesRequest request);
        Task<FlowServerResponse<Dictionary<string, string>>> GetLoginsForReassigning(TSitting session);
        /// <summary>
        /// Takes the same request type as GetMonitoringApplicationInstances and returns
        /// HeaderViewModel items from the portal models namespace.
        /// </summary>
        Task<FlowServerResponse<List<HeaderViewModel>>> GetMonitoringApplicationsColumnHeaders(TSitting session, SharedMonitoredApplicationInstancesRequest request);
    }
}
