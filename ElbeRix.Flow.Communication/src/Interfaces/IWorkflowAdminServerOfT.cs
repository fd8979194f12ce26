/*
 * Declares the administration calls for server objects, their versions and folders, connectors,
 * schedules, publication and distribution. Each call is asynchronous and takes the TSitting value
 * first. Most writes answer with a nullable bool, while reads and the version create and commit
 * calls return the shared contracts. Version content moves as a plain string, except in
 * DistributeVersionData, which passes it through a stream callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the workflow administration (server objects, versions, folders, schedules) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IWorkflowAdminServer <TSitting>
    {
        Task<FlowServerResponse<IEnumerable<SharedFlowServerObject>>> GetServerObjects(TSitting sitting);
        Task<FlowServerResponse<IEnumerable<SharedFlowServerFolder>>> GetServerFolders(TSitting sitting);
        Task<FlowServerResponse<SharedFlowServerObject>> GetServerObjectOrNull(TSitting sitting, Guid objectIdentity, bool withArchiveVersions);
        Task<FlowServerResponse<SharedFlowServerObjectWrapper>> GetServerObjectFromVersionIdentity(TSitting sitting, Guid versionIdentity);
        Task<FlowServerResponse<bool?>> SaveServerObject(TSitting sitting, SharedFlowServerObject sharedFlowServerObject);
        /// <summary>
        /// Takes a whole list of objects in one call, where SaveServerObject takes a single object.
        /// </summary>
        Task<FlowServerResponse<bool?>> UpdateServerObjects(TSitting sitting, List<SharedFlowServerObject> sharedFlowServerObjects);
        Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>> GetAllVersions(TSitting sitting, Guid objectIdentity);
        Task<FlowServerResponse<SharedFlowServerObjectVersion>> GetVersionOrNull(TSitting sitting, Guid objectIdentity, Guid version);
        Task<FlowServerResponse<bool?>> SaveServerFolder(TSitting sitting, SharedFlowServerFolder folder);
        Task<FlowServerResponse<bool?>> RemoveServerObjectFolder(TSitting sitting, SharedFlowServerFolder folder);
        /// <summary>
        /// Version content and version metadata are saved by separate calls, each with its own
        /// contract type.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveServerObjectVersionData(TSitting sitting, SharedFlowServerVersionData versionData);
        Task<FlowServerResponse<bool?>> SaveServerObjectVersionMetaData(TSitting sitting, SharedFlowServerObjectVersion versionObject);
        Task<FlowServerResponse<bool?>> RevertServerObjectVersion(TSitting sitting, Guid versionIdentity);
        /// <summary>
        /// Returns the version content as a plain string, the same form as the data parameter of
        /// CreateServerObjectWithVersionData.
        /// </summary>
        Task<FlowServerResponse<string>> GetServerObjectVersionData(TSitting sitting, Guid versionIdentifier);
        Task<FlowServerResponse<bool?>> PublishServerObject(TSitting sitting, SharedFlowServerObjectPublication serverObjectPublication);
        Task<FlowServerResponse<bool?>> UnpublishServerObject(TSitting sitting, Guid versionIdentifier);
        Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(TSitting sitting);
        Task<FlowServerResponse<List<SharedDesignerConnector>>> GetConnectors(TSitting sitting);
        Task<FlowServerResponse<List<SharedEventConfiguration>>> GetEventConfigurations(TSitting sitting);
        Task<FlowServerResponse<List<SharedRoleTree>>> GetRoleTrees(TSitting sitting);
        Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(TSitting sittingKey);
        /// <summary>
        /// The only member here with a CancellationToken. Its result comes back as PackedContent.
        /// </summary>
        Task<FlowServerResponse<PackedContent>> ExecuteAdHocConnectorTaskAsync(TSitting sitting, SharedAdHocConnectorTask task, CancellationToken cancellationToken);
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByType(TSitting sittingKey, SharedUserType type);
        /// <summary>
        /// Takes the object, the version and a comment. DistributeVersionData below moves the
        /// content through a stream callback and is the only member returning ValueTask.
        /// </summary>
        Task<FlowServerResponse<bool?>> DistributeVersion(TSitting sitting, Guid serverObjectId, Guid versionId, string comment);
        ValueTask<FlowServerResponse<bool?>> DistributeVersionData(TSitting sitting, Guid versionId, Func<Stream, ValueTask> streamIoOperation);
        Task<FlowServerResponse<bool?>> CreateServerObjectWithVersionData(TSitting sitting, SharedFlowServerObject sharedFlowServerObject, string data);
        /// <summary>
        /// A Guid cannot be null, so the two OrEmpty parameters can only signal absence with
        /// Guid.Empty. forceToCreate is a separate flag.
        /// </summary>
        Task<FlowServerResponse<SharedFlowServerObjectVersion>> CreateServerObjectVersion(TSitting sitting, Guid objectIdentity, Guid versionIdentityOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate);
        /// <summary>
        /// Takes a version identity and a message, and returns the resulting version object rather
        /// than a flag.
        /// </summary>
        Task<FlowServerResponse<SharedFlowServerObjectVersion>> CommitServerObjectVersion(TSitting sitting, Guid versionIdentity, string commitMessage);
        Task<FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfiguration(TSitting sitting, Guid serverObjectIdentifier);
        Task<FlowServerResponse<bool?>> SaveScheduleConfiguration(TSitting sitting, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration);
        /// <summary>
        /// Takes the server object identifier and the machine user's login as a string.
        /// </summary>
        Task<FlowServerResponse<bool?>> RunMachineFlowAsync(TSitting sittingKey, Guid serverObjectIdentifier, string machineUser);
        Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(TSitting sittingKey);
        Task<FlowServerResponse<Guid>> GetApplicationPackageId(TSitting sittingKey, Guid workflowVersion);
        Task<FlowServerResponse<bool?>> UpdateFlowServerObjectAndWorkflowHeader(TSitting sitting, Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject);
        /// <summary>
        /// Takes the connector id, a login and a role as strings, and an informationOnly flag.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorTaskConfigurationUI(TSitting sittingKey, Guid connectorId, string login, string role, bool informationOnly);
        Task<FlowServerResponse<SharedDesignerWorkflowHeader>> GetSharedDesignerWorkflowHeader(TSitting sittingKey, Guid versionIdentifier);
        Task<FlowServerResponse<string>> GetConnectorServiceOperationMetadata(TSitting sittingKey, Guid connectorServiceId, Guid connectorId, string login, string role, string request);
        /// <summary>
        /// Takes the task configuration and the version to migrate from as strings, and the target
        /// connector as a Guid.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorTaskMigrationResults>> MigrateConnectorTaskAsync(TSitting flowSessionSittingKey, Guid toConnectorId, string fromTaskConfig, string fromVersion, string flowSessionLogin);
    }
}
