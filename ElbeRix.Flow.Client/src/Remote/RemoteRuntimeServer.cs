/*
 * Maps each runtime call onto a handler under api/Runtime/ through the RemoteServerBase helpers,
 * passing the sitting Guid as the SITTING_KEY header. Most calls read a FlowServerResponse
 * document. GetTreasure and PutTreasure use SendRaw instead, because that handler streams treasure
 * data on success and sends a document only on failure. GetPublicUserInformation and GetSeeds make
 * no request and answer at once with a ServerCrush failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// The server's Runtime handlers (ElbeRix.Flow.Server, src/API/Runtime) over a channel; the sitting is the sitting key.
    /// </summary>
    public class RemoteRuntimeServer : RemoteServerBase, IRuntimeServer<Guid>
    {
        /// <summary>
        /// Joined with each handler name to form the request path.
        /// </summary>
        private const string Api = "api/Runtime/";

        public RemoteRuntimeServer(IRemoteChannel channel, ISerializer serializer) : base(channel, serializer)
        {
        }

        public Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(Guid sitting, Guid workflowIdentity, Guid workflowVersion, Guid connectorTaskId, string connectorName,
            string designerLabel, PackedContent arguments, string password, bool isPasswordEncrypted, string token, Guid executionId, Guid processId,
            bool useTreasuresForTables, bool allowSQLiteTables, bool hasUserAgent, CancellationToken cancellationToken)
        {
            // This object is the whole body the handler receives; none of these values go into the
            // query string.
            var request = new SharedConnectorTaskExecutionRequest
            {
                WorkflowIdentity = workflowIdentity,
                WorkflowVersion = workflowVersion,
                ConnectorTaskId = connectorTaskId,
                DesignerLabel = designerLabel,
                Arguments = arguments,
                Password = password,
                IsPasswordEncrypted = isPasswordEncrypted,
                Token = token,
                ExecutionId = executionId,
                ProcessId = processId,
                UseTreasuresForTables = useTreasuresForTables,
                AllowSQLiteTables = allowSQLiteTables
            };
            // Send is called directly so that the caller's cancellation token reaches the channel;
            // hasBody true serializes the request object as the body, and no query parameters are
            // sent.
            return Send<PackedContent>("POST", Api + "ExecuteConnectorTask", sitting, request, true, null, cancellationToken);
        }

        /// <summary>
        /// A plain GET with only the sitting header; the list comes back inside the response
        /// document.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(Guid sitting)
            => Get<IEnumerable<SharedMenuConfiguration>>(Api + "GetMenuConfigurationList", sitting);

        /// <summary>
        /// The version Guid goes in the query in short-GUID form through Format.
        /// </summary>
        public Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(Guid sitting, Guid version)
            => Get<PackedContent>(Api + "GetSerializedWorkflow", sitting, P("WORKFLOW_VERSION", version));

        public Task<FlowServerResponse<PackedContent>> GetSerializedTasks(Guid sitting, Guid version)
            => Get<PackedContent>(Api + "GetSerializedTasks", sitting, P("WORKFLOW_VERSION", version));

        /// <summary>
        /// Format sends WITH_ARCHIVE as lowercase "true" or "false".
        /// </summary>
        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(Guid sitting, bool withArchive)
            => Get<SharedArchivableQueryResult<SharedExecutionInfo>>(Api + "GetAvailableExecutions", sitting, P("WITH_ARCHIVE", withArchive));

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(Guid sitting, Guid groupKey)
            => Get<SharedArchivableQueryResult<SharedExecutionInfo>>(Api + "GetExecutionGroupStatus", sitting, P("GROUP", groupKey));

        /// <summary>
        /// Sends two query parameters, GROUP and EXECUTION_ID, both as short GUIDs.
        /// </summary>
        public Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(Guid sitting, Guid groupKey, Guid receivingExecutionIdentity)
            => Get<PackedContent>(Api + "JoinExecutionTracks", sitting, P("GROUP", groupKey), P("EXECUTION_ID", receivingExecutionIdentity));

        public Task<FlowServerResponse<PackedContent>> PickUpExecution(Guid sitting, Guid handoverIdentity)
            => Get<PackedContent>(Api + "PickUpExecution", sitting, P("EXECUTION_ID", handoverIdentity));

        /// <summary>
        /// A null handoverId makes Format return null, so the channel leaves HANDOVER_ID out of the
        /// query instead of sending it empty.
        /// </summary>
        public Task<FlowServerResponse<string>> HandoverExecutionAsync(Guid sitting, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover)
            => Post<string>(Api + "HandoverExecution", sitting, handover, P("PROCESS_ID", processId), P("IS_FIRST_CALL", isFirstCall), P("HANDOVER_ID", handoverId));

        /// <summary>
        /// The handover-finished object is the body; the response's Result is dropped and only a
        /// failure survives.
        /// </summary>
        public Task<FlowServerVoidResponse> FinishHandoverExecution(Guid session, SharedHandoverFinished handoverFinished)
            => PostVoid(Api + "FinishHandoverExecution", session, handoverFinished);

        /// <summary>
        /// A null token is sent as an empty DEVICE_TOKEN value rather than left out.
        /// </summary>
        public Task<FlowServerVoidResponse> UpdateDeviceToken(Guid sitting, string deviceToken)
            => GetVoid(Api + "UpdateDeviceToken", sitting, P("DEVICE_TOKEN", deviceToken ?? ""));

        /// <summary>
        /// On success the writer callback receives the raw treasure stream, and a fresh empty
        /// SharedTreasure is returned as the result. On failure the writer is not called and the
        /// failure document is read instead. A null processIdentity drops PROCESS_ID.
        /// </summary>
        public Task<FlowServerResponse<SharedTreasure>> GetTreasure(Guid sitting, Guid treasureId, Guid? processIdentity, Func<Stream, Task> writer)
            => SendRaw<SharedTreasure>("GET", Api + "GetTreasure", sitting, null, new[] { P("TREASURE_GUID", treasureId), P("PROCESS_ID", processIdentity) },
                writer, new SharedTreasure(), CancellationToken.None);

        /// <summary>
        /// The ValueTask writer is wrapped in an async lambda to fit the channel's Task-based body
        /// writer. The bytes it writes are sent as they are, not serialized. No reader is given,
        /// and the string result is reduced to a void response.
        /// </summary>
        public async Task<FlowServerVoidResponse> PutTreasure(Guid sitting, Guid treasureId, Guid? processIdentity, Func<Stream, ValueTask> writer)
            => ToVoid(await SendRaw<string>("POST", Api + "PutTreasure", sitting, async s => await writer(s).ConfigureAwait(false),
                new[] { P("TREASURE_GUID", treasureId), P("PROCESS_ID", processIdentity) }, null, null, CancellationToken.None).ConfigureAwait(false));

        /// <summary>
        /// The checkpoint object is the body, and only a failure is kept from the answer.
        /// </summary>
        public Task<FlowServerVoidResponse> ReportCheckpoint(Guid sitting, SharedCheckpoint checkpoint)
            => PostVoid(Api + "ReportCheckpoint", sitting, checkpoint);

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(Guid sitting)
            => Get<IEnumerable<SharedRoleTree>>(Api + "GetRoleTrees", sitting);

        /// <summary>
        /// Both Guids go in the query as short GUIDs, with no body.
        /// </summary>
        public Task<FlowServerVoidResponse> StartProcess(Guid sitting, Guid workflowVersion, Guid processIdentity)
            => GetVoid(Api + "StartProcess", sitting, P("WORKFLOW_VERSION", workflowVersion), P("PROCESS_ID", processIdentity));

        /// <summary>
        /// The session travels as the SITTING_KEY header and the login as USER_NAME; a null login
        /// drops USER_NAME.
        /// </summary>
        public Task<FlowServerVoidResponse> SetUserOptions(Guid session, string login, SharedUserOptions options)
            => PostVoid(Api + "SetUserOptions", session, options, P("USER_NAME", login));

        /// <summary>
        /// The log point is the body, and the workflow identity is a query parameter.
        /// </summary>
        public Task<FlowServerVoidResponse> RegisterLogPoint(Guid session, Guid workflowIdentifier, SharedLogPoint logPoint)
            => PostVoid(Api + "RegisterLogPoint", session, logPoint, P("WORKFLOW_IDENTITY", workflowIdentifier));

        public Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
            => PostVoid(Api + "RegisterStartWorkflowEvent", session, workflowEvent, P("WORKFLOW_IDENTITY", workflowIdentifier));

        public Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
            => PostVoid(Api + "RegisterEndWorkflowEvent", session, workflowEvent, P("WORKFLOW_IDENTITY", workflowIdentifier));

        /// <summary>
        /// The help request is posted as the body, and the handler's string result is returned as
        /// it is.
        /// </summary>
        public Task<FlowServerResponse<string>> RequestHelp(Guid session, SharedHelpRequest request)
            => Post<string>(Api + "RequestHelp", session, request);

        /// <summary>
        /// The Guid itself is the serialized body here, not a query parameter.
        /// </summary>
        public Task<FlowServerVoidResponse> DeleteHelp(Guid session, Guid handoverIdentity)
            => PostVoid(Api + "DeleteHelp", session, handoverIdentity);

        /// <summary>The server has no handler for this call: it answers as the server does for an unknown call.</summary>
        public Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(Guid session)
            => Task.FromResult(new FlowServerResponse<IEnumerable<SharedPublicUserInformation>>(ServerFailure.ServerCrush("GetPublicUserInformation is not served over HTTP.")));

        /// <summary>The server has no handler for this call: it answers as the server does for an unknown call.</summary>
        public Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials)
            => Task.FromResult(new FlowServerResponse<IEnumerable<SharedExecutionSeed>>(ServerFailure.ServerCrush("GetSeeds is not served over HTTP.")));

        /// <summary>
        /// WORKFLOW_IDENTITY is sent in short-GUID form.
        /// </summary>
        public Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(Guid session, Guid workflowIdentity)
            => Get<SharedWorkflowHeader>(Api + "GetLatestVersion", session, P("WORKFLOW_IDENTITY", workflowIdentity));

        /// <summary>The handler parses the identities with Guid.TryParse, so they go as plain GUIDs.</summary>
        public Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> GetExecutionHelpRequestUpdatedProperties(Guid session, IEnumerable<Guid> ids)
            => Get<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>(Api + "GetExecutionHelpRequestUpdatedProperties", session,
                P("IDENTITIES", string.Join(",", ids.Select(i => i.ToString()))));

        /// <summary>
        /// Same shape as DeleteHelp: the handover identifier is the serialized body.
        /// </summary>
        public Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(Guid session, Guid handoverIdentifier)
            => PostVoid(Api + "DeleteHelpOnSessionClose", session, handoverIdentifier);

        /// <summary>
        /// The handler is named GetApplicationPackageId, and the version goes as WORKFLOW_VERSION
        /// in short-GUID form.
        /// </summary>
        public Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(Guid sitting, Guid workflowVersion)
            => Get<Guid>(Api + "GetApplicationPackageId", sitting, P("WORKFLOW_VERSION", workflowVersion));

        /// <summary>
        /// A GET with only the sitting header; the pong result comes back in the response document.
        /// </summary>
        public Task<FlowServerResponse<SharedPongResult>> PingServer(Guid sitting)
            => Get<SharedPongResult>(Api + "PingServer", sitting);
    }
}
