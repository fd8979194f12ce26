/*
 * Declares the runtime calls for loading menus and serialized workflows and tasks, and for picking
 * up, handing over and joining executions. It also covers reading and writing treasures through
 * stream callbacks, and registering checkpoints, log points and workflow events. Each call is
 * asynchronous and wrapped in FlowServerResponse or FlowServerVoidResponse. All but GetSeeds take
 * the TSitting value first. Serialized payloads travel as PackedContent, whose single Data
 * property holds them as a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the runtime (menus, workflows, executions, treasures) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IRuntimeServer <TSitting>
    {
        /// <summary>
        /// The widest call in this interface. Besides the workflow and task identities, it carries
        /// the connector name and designer label, the packed arguments, a password with a flag
        /// saying whether it is already encrypted, and a token. It also takes the execution and
        /// process ids, the table-storage switches, a user-agent flag and a CancellationToken, the
        /// only one in this interface.
        /// </summary>
        Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(TSitting sitting, Guid workflowIdentity, Guid workflowVersion, Guid connectorTaskId, string connectorName, string designerLabel, PackedContent arguments, string password, bool isPasswordEncrypted, string token, Guid executionId, Guid processId, bool useTreasuresForTables, bool allowSQLiteTables, bool hasUserAgent, CancellationToken cancellationToken);
        Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(TSitting sitting);
        Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(TSitting sitting, Guid version);
        Task<FlowServerResponse<PackedContent>> GetSerializedTasks(TSitting sitting, Guid version);
        Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(TSitting sitting, bool withArchive);
        Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(TSitting sitting, Guid groupKey);
        Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(TSitting sitting, Guid groupKey, Guid receivingExecutionIdentity);
        Task<FlowServerResponse<PackedContent>> PickUpExecution(TSitting sitting, Guid handoverIdentity);
        /// <summary>
        /// Returns a string and takes a nullable handover id plus an isFirstCall flag, which
        /// separates the first call for a process from later ones.
        /// </summary>
        Task<FlowServerResponse<string>> HandoverExecutionAsync(TSitting sitting, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover);
        Task<FlowServerVoidResponse> FinishHandoverExecution(TSitting session, SharedHandoverFinished handoverFinished);
        Task<FlowServerVoidResponse> UpdateDeviceToken(TSitting sitting, string deviceToken);
        /// <summary>
        /// Both treasure calls take a stream callback, but GetTreasure's writer returns Task while
        /// PutTreasure's returns ValueTask. The process identity is optional in both.
        /// </summary>
        Task<FlowServerResponse<SharedTreasure>> GetTreasure(TSitting sitting, Guid treasureId, Guid? processIdentity, Func<Stream, Task> writer);
        Task<FlowServerVoidResponse> PutTreasure(TSitting sitting, Guid treasureId, Guid? processIdentity, Func<Stream, ValueTask> writer);
        Task<FlowServerVoidResponse> ReportCheckpoint(TSitting sitting, SharedCheckpoint checkpoint);
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(TSitting sitting);
        Task<FlowServerVoidResponse> StartProcess(TSitting sitting, Guid workflowVersion, Guid processIdentity);
        Task<FlowServerVoidResponse> SetUserOptions(TSitting session, string login, SharedUserOptions options);
        Task<FlowServerVoidResponse> RegisterLogPoint(TSitting session, Guid workflowIdentifier, SharedLogPoint logPoint);
        Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(TSitting session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);
        Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(TSitting session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);
        Task<FlowServerResponse<string>> RequestHelp(TSitting session, SharedHelpRequest request);
        Task<FlowServerVoidResponse> DeleteHelp(TSitting session, Guid handoverIdentity);
        Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(TSitting session);
        Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(TSitting session, Guid workflowIdentity);
        /// <summary>
        /// Unlike every other member, takes a raw Guid sitting key instead of TSitting, together
        /// with a language code and the caller's external credentials.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials);
        /// <summary>
        /// Takes many ids in one call and answers with a dictionary keyed by Guid.
        /// </summary>
        Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> GetExecutionHelpRequestUpdatedProperties(TSitting session, IEnumerable<Guid> ids);
        Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(TSitting session, Guid handoverIdentifier);
        Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(TSitting sitting, Guid workflowVersion);
        Task<FlowServerResponse<SharedPongResult>> PingServer(TSitting sitting);
    }
}
