/*
 * Declares storage for handed-over executions, reached through IServerDataSource.ExecutionSource.
 * Handovers are queried by pegged user, by any of a set of roles, by reserving user, by group key
 * or by process identity, most queries with a flag to include archived rows. They are inserted,
 * updated and deleted by their handover Guid, with their roles stored beside them. Received
 * executions are kept apart, keyed by execution Guid. Packed executions are stored as text under a
 * returned name, which is then the key to read or delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Handed-over executions (the task inbox), their roles, received executions and the packed
    /// executions themselves.
    /// </summary>
    public interface IExecutionSource
    {
        /// <summary>
        /// Every query here except GetByProcessIdentity takes withArchive per call, with no
        /// default.
        /// </summary>
        IEnumerable<ServerExecutionInfo> GetAvailableByPeggedUser(string login, bool withArchive);
        IEnumerable<ServerExecutionInfo> GetAvailableByRoles(IEnumerable<string> roles, bool withArchive);
        IEnumerable<ServerExecutionInfo> GetOngoingByReservingUser(string login, bool withArchive);
        IEnumerable<ServerExecutionInfo> GetByGroupKey(Guid executionGroupKey, bool withArchive);
        IEnumerable<ServerExecutionInfo> GetByProcessIdentity(Guid processIdentity);
        IEnumerable<ServerExecutionInfo> GetExecutions(bool withArchive);
        ServerExecutionInfo? GetHandoverExecutionOrNull(Guid handoverIdentity);
        void InsertHandover(ServerExecutionInfo execution);
        void UpdateHandover(ServerExecutionInfo execution);
        void DeleteHandover(Guid handoverIdentity);
        /// <summary>
        /// Roles are written apart from InsertHandover, keyed by the handover Guid, and are read
        /// back as ServerHandoverRole pairs by GetHandoverRoles.
        /// </summary>
        void InsertHandoverRoles(Guid handoverIdentity, IEnumerable<string> roles);
        IEnumerable<ServerHandoverRole> GetHandoverRoles(Guid handoverIdentity);
        ServerReceivedExecution? GetReceivedExecutionOrNull(Guid executionIdentity);
        void InsertReceivedExecution(ServerReceivedExecution receivedExecution);
        void UpdateReceivedExecution(ServerReceivedExecution receivedExecution);

        /// <summary>Stores a packed execution and returns the name it is stored under.</summary>
        ValueTask<string> SaveSerializedExecution(string serializedExecution);
        /// <summary>
        /// Takes the name returned by SaveSerializedExecution and yields the packed text.
        /// </summary>
        ValueTask<string> GetSerializedExecution(string fileName);
        /// <summary>
        /// Also keyed by that returned name, so a caller must keep it to remove the packed
        /// execution later.
        /// </summary>
        void DeleteSerializedExecution(string fileName);
        /// <summary>
        /// Returns a SharedExtendedQueryResponse of monitoring tasks; languageCount is passed
        /// beside the request.
        /// </summary>
        SharedExtendedQueryResponse<SharedMonitoringTask> GetPagedExecutions(SharedMonitoringTasksRequest request, int languageCount);

        /// <summary>Open tasks with their packed public properties, for filtering by the caller.</summary>
        IEnumerable<(SharedMonitoringTask Task, string PackedPublicProperties)> GetFilteredByPublicProperties(Dictionary<string, string> propertyFilterList, string languageCode);
    }

    /// <summary>
    /// One role a handed-over execution is offered to.
    /// </summary>
    public class ServerHandoverRole
    {
        /// <summary>
        /// Links the role to the handover it belongs to.
        /// </summary>
        public Guid HandoverIdentity { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a new instance holds no null role until one is assigned.
        /// </summary>
        public string Role { get; set; } = "";
    }
}
