/*
 * Serves the workflow administration API. It lists, saves, deletes and versions workflow server
 * objects and their folders, publishes and unpublishes versions, and passes connector, schedule,
 * user and configuration requests on to injected services and sources. Most calls are synchronous
 * store reads or writes that are wrapped in completed tasks and returned as FlowServerResponse
 * values. Deleting an object follows one path, whether through SaveServerObject,
 * UpdateServerObjects or RemoveServerObjectFolder: menu references and schedules are removed and
 * any active version is unpublished before the changed metadata is stored. The final metadata and
 * folder writes of those methods run under one static semaphore shared by every instance, while
 * version edits and publication run outside it.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class WorkflowAdminServer : IWorkflowAdminServer<ServerSitting>, IFlowServerGateway
    {
        /// <summary>
        /// Supplies the treasurer and the packing contexts that ExecuteAdHocConnectorTaskAsync uses
        /// to unpack its input and pack its result.
        /// </summary>
        private readonly NoneStatics _noneStatics;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IApplicationPackageSource _applicationPackageSource;
        private readonly IXmlConnectorInfoProvider _xmlConnectorInfoProvider;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IWorkflowService _workflowService;
        private readonly IMenuConfigurationService _menuConfigurationService;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IServerObjectVersionService _versionService;
        /// <summary>
        /// Used only by SaveServerObject, to remove the execution handovers of an object whose
        /// metadata is marked Deleted.
        /// </summary>
        private readonly ExecutionService _executionService;
        private readonly IApplicationMetaDataService _applicationMetaDataService;
        private readonly IConnectorTaskService _connectorTaskService;
        private readonly IWorkflowSchedulerService _workflowSchedulerService;
        private readonly IJobRunner _jobRunner;
        private readonly IMonitoredApplicationSource _monitoredApplicationSource;
        private readonly IMenuConfigurationSource _menuConfigurationSource;
        /// <summary>
        /// RemoveServerObjectFolder deletes the menus found in removed folders through this server,
        /// while the menu source is only read.
        /// </summary>
        private readonly IMenuConfigurationAdminServer<ServerSitting> _menuConfigurationAdminServer;
        private readonly IConnectorSource _connectorSource;
        private readonly IUserSource _userSource;
        private readonly IOpenIdConfigurationSource _openIdConfigurationSource;

        /// <summary>
        /// Stores each injected dependency in its field and calls none of them, so building this
        /// class has no side effects.
        /// </summary>
        public WorkflowAdminServer(NoneStatics noneStatics
            , IFlowServerObjectSource flowServerObjectSource
            , IApplicationPackageSource applicationPackageSource
            , IXmlConnectorInfoProvider connectorInfoProvider
            , IBasicAdminService basicAdminService
            , IWorkflowService workflowService
            , IServerObjectVersionService serverObjectVersionService
            , IMenuConfigurationService menuConfigurationService
            , IEventRegistrerService eventRegistrerService
            , ExecutionService executionService
            , IApplicationMetaDataService applicationMetaDataService
            , IConnectorTaskService connectorTaskService
            , IWorkflowSchedulerService workflowSchedulerService
            , IJobRunner jobRunner
            , IMonitoredApplicationSource monitoredApplicationSource
            , IMenuConfigurationSource menuConfigurationSource
            , IMenuConfigurationAdminServer<ServerSitting> menuConfigurationAdminServer
            , IConnectorSource connectorSource
            , IUserSource userSource
            , IOpenIdConfigurationSource openIdConfigurationSource)
        {
            _noneStatics = noneStatics;
            _flowServerObjectSource = flowServerObjectSource;
            _applicationPackageSource = applicationPackageSource;
            _basicAdminService = basicAdminService;
            _versionService = serverObjectVersionService;
            _workflowService = workflowService;
            _menuConfigurationService = menuConfigurationService;
            _eventRegistrerService = eventRegistrerService;
            _executionService = executionService;
            _applicationMetaDataService = applicationMetaDataService;
            _connectorTaskService = connectorTaskService;
            _xmlConnectorInfoProvider = connectorInfoProvider;
            _workflowSchedulerService = workflowSchedulerService;
            _jobRunner = jobRunner;
            _monitoredApplicationSource = monitoredApplicationSource;
            _menuConfigurationSource = menuConfigurationSource;
            _menuConfigurationAdminServer = menuConfigurationAdminServer;
            _connectorSource = connectorSource;
            _userSource = userSource;
            _openIdConfigurationSource = openIdConfigurationSource;
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObject>>>
            GetServerObjects(ServerSitting sitting)
        {
            // The schedule configurations and version counts are fetched once and captured by the
            // local functions below, so every object in the result is resolved against the same
            // two lookups instead of querying the store per object.
            var scheduledServerObjects = _flowServerObjectSource.GetScheduleConfigurations();
            var totalVersionCounts = _flowServerObjectSource.GetTotalVersionCounts();

            // Objects missing from the count map report 0 rather than failing. Example: a map
            // holding only id A with 3 gives 3 for A and 0 for every other id.
            int GetTotalVersionCount(Guid serverObjectId)
            {
                if (!totalVersionCounts.TryGetValue(serverObjectId, out int count))
                {
                    return 0;
                }

                return count;
            }

            SharedFlowServerObject createFlowServerObject(System.Collections.Generic.KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>> group)
                => CreateFlowServerObject(group.Key, group.Value, GetTotalVersionCount(group.Key.Identifier), _workflowSchedulerService.IsScheduledForExecution(group.Key.Identifier, scheduledServerObjects));

            // The Select is not materialized, so createFlowServerObject runs each time the
            // response's sequence is enumerated, which may be after this method has returned.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedFlowServerObject>>(_flowServerObjectSource
                .GetNonDeletedObjectsAndVersions().Select(createFlowServerObject)));
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerFolder>>>
            GetServerFolders(ServerSitting sitting)
        {
            // Passes false to GetFlowServerFolders, the same value RemoveServerObjectFolder uses
            // when it builds the folder tree it deletes.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedFlowServerFolder>>(_flowServerObjectSource
                .GetFlowServerFolders(false)));
        }

        public Task<FlowServerResponse<SharedFlowServerObject>>
            GetServerObjectOrNull(ServerSitting sitting, Guid objectIdentity, bool withArchiveVersions)
        {
            // The object is looked up through the version service, and only its Deleted flag leads
            // to the null result below.
            var serverObject = _versionService.GetServerObjectOrThrow(objectIdentity);

            if (serverObject.Metadata.Deleted)
            {
                // A deleted object yields a task whose result is null, not a failure response, so
                // callers must test for null as GetServerObjectFromVersionIdentity does.
                return Task.FromResult<FlowServerResponse<SharedFlowServerObject>>(null);
            }

            var scheduledServerObjects = _flowServerObjectSource.GetScheduleConfigurations();
            // QueryResult becomes the Versions list and TotalCount is passed on separately, so the
            // reported count need not equal the length of the list.
            var totalVersions = _flowServerObjectSource.GetFlowServerObjectVersions(objectIdentity, withArchiveVersions);
            return Task.FromResult(new FlowServerResponse<SharedFlowServerObject>(
                    CreateFlowServerObject(
                        serverObject,
                        totalVersions.QueryResult.ToList(),
                        totalVersions.TotalCount,
                        _workflowSchedulerService.IsScheduledForExecution(serverObject.Identifier, scheduledServerObjects))));
        }

        public async Task<FlowServerResponse<SharedFlowServerObjectWrapper>>
            GetServerObjectFromVersionIdentity(ServerSitting sitting, Guid versionIdentity)
        {
            // Each miss in this method returns an empty wrapper with ServerObjectOrNull unset
            // instead of a failure, and the wrapper becomes a response through its implicit
            // conversion.
            var version = _versionService.GetVersionOrNull(versionIdentity);
            if (version == null)
            {
                return new SharedFlowServerObjectWrapper();
            }

            // Archive versions are not requested here. The null check covers deleted objects and
            // the IsFailure check covers any failed response.
            var result = await GetServerObjectOrNull(sitting, version.ServerObjectIdentifier, false).ConfigureAwait(false);
            if (result is null || result.IsFailure)
            {
                return new SharedFlowServerObjectWrapper();
            }

            return new SharedFlowServerObjectWrapper { ServerObjectOrNull = result.Result };
        }

        public async Task<FlowServerResponse<bool?>>
            SaveServerObject(ServerSitting sitting, SharedFlowServerObject sharedFlowServerObject)
        {
            // Monitoring metadata is written before the object is looked up or validated, so it is
            // stored both for new objects and for updates that are then rejected by the metadata
            // validation below.
            var monitored = sharedFlowServerObject.MetaData.GetShouldParticipateInMonitoring();
            if (monitored && !sharedFlowServerObject.MetaData.Deleted)
            {
                _monitoredApplicationSource.CreateOrUpdateMetadata(sharedFlowServerObject.Identifier,
                    sharedFlowServerObject.MetaData.PublicProperties ?? Enumerable.Empty<SharedPublicPropertyDescription>());
            }

            var existingServerObject = _flowServerObjectSource.GetFlowServerObjectOrNull(sharedFlowServerObject.Identifier);
            // An unknown identifier creates a new object. This path skips the update validation
            // and all deletion handling below, even when the incoming metadata is marked Deleted.
            if (existingServerObject == null)
            {
                CreateServerObject(sitting, sharedFlowServerObject);
                return new FlowServerResponse<bool?>(true);
            }

            // The static validator returns null when the metadata passes. Any other result is a
            // failure and is returned as is, before any step touches the existing object.
            var metaDataValidatieResult = await ApplicationMetaDataService.ValidateMetaDataForUpdate(sharedFlowServerObject.MetaData).ConfigureAwait(false);
            if (metaDataValidatieResult != null)
            {
                return new FlowServerResponse<bool?>(metaDataValidatieResult);
            }

            // Clear monitoring if needed.
            if (sharedFlowServerObject.MetaData.Deleted || (!monitored && existingServerObject.Metadata?.GetShouldParticipateInMonitoring() == true))
            {
                _monitoredApplicationSource.Clear(sharedFlowServerObject.Identifier);
            }

            // Unpublish/remove if needed.
            if (sharedFlowServerObject.MetaData.Deleted)
            {
                _menuConfigurationService.RemoveWorkflowReferences(existingServerObject.Identifier);
                _workflowSchedulerService.RemoveScheduleConfiguration(existingServerObject.Identifier);
                _executionService.RemoveWorkflowHandovers(existingServerObject.Identifier);

                var activeVersion = _versionService.GetActiveVersionOrNull(existingServerObject.Identifier);
                if (activeVersion != null)
                {
                    await UnpublishServerObject(sitting, activeVersion.VersionIdentifier).ConfigureAwait(false);
                }
            }

            // Update
            await LockAsync(() =>
            {
                existingServerObject.Metadata = sharedFlowServerObject.MetaData;
                _flowServerObjectSource.UpdateServerObject(existingServerObject);
                return Task.CompletedTask;
            }).ConfigureAwait(false);
            return new FlowServerResponse<bool?>(true);
        }

        public Task<FlowServerResponse<bool?>>
            UpdateServerObjects(ServerSitting sitting, List<SharedFlowServerObject> sharedFlowServerObjects)
        {
            // The whole batch runs under the shared lock, including the awaited
            // UnpublishServerObject calls, which do not take the lock themselves.
            return LockAsync(async () =>
            {
                List<ServerFlowObject> serverObjects = new List<ServerFlowObject>();
                foreach (var sharedFlowServerObject in sharedFlowServerObjects)
                {
                    ServerFlowObject serverObject = _flowServerObjectSource.GetFlowServerObjectOrNull(sharedFlowServerObject.Identifier);
                    if (serverObject == null)
                    {
                        // The first unknown identifier ends the batch with false, and nothing is
                        // written through UpdateServerObjects. Menu references and schedules
                        // already removed, and versions already unpublished, for earlier deleted
                        // entries stay that way.
                        return new FlowServerResponse<bool?>(false);
                    }

                    if (sharedFlowServerObject.MetaData.Deleted)
                    {
                        _menuConfigurationService.RemoveWorkflowReferences(sharedFlowServerObject.Identifier);
                        _workflowSchedulerService.RemoveScheduleConfiguration(sharedFlowServerObject.Identifier);

                        var activeVersion = _versionService.GetActiveVersionOrNull(serverObject.Identifier);
                        if (activeVersion != null)
                        {
                            await UnpublishServerObject(sitting, activeVersion.VersionIdentifier).ConfigureAwait(false);
                        }
                    }

                    // A fresh metadata object is built from the listed fields of the request, so
                    // the stored object does not share the caller's metadata instance. Any field
                    // not listed here keeps the default of a new instance.
                    serverObject.Metadata = new SharedFlowServerObjectMetaData
                    {
                        Name = sharedFlowServerObject.MetaData.Name,
                        Type = sharedFlowServerObject.MetaData.Type,
                        PredefinedWorkflowInput = sharedFlowServerObject.MetaData.PredefinedWorkflowInput,
                        WorkflowOutputType = sharedFlowServerObject.MetaData.WorkflowOutputType,
                        Deleted = sharedFlowServerObject.MetaData.Deleted,
                        PublicProperties = sharedFlowServerObject.MetaData.PublicProperties,
                        FolderIdentifier = sharedFlowServerObject.MetaData.FolderIdentifier,
                        ApplicationMetaData = sharedFlowServerObject.MetaData.ApplicationMetaData
                    };

                    serverObjects.Add(serverObject);
                }

                // All changed objects are written in one call after the loop. A list whose
                // identifiers are all known is therefore stored together, and an early return
                // stores none of it.
                _flowServerObjectSource.UpdateServerObjects(serverObjects);

                return new FlowServerResponse<bool?>(true);
            });
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>>
            GetAllVersions(ServerSitting sitting, Guid objectIdentity)
        {
            // Passes true, so archive versions are included, unlike the false used by
            // GetServerObjectFromVersionIdentity.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>(_flowServerObjectSource
                .GetFlowServerObjectVersions(objectIdentity, true).QueryResult));
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>>
            GetVersionOrNull(ServerSitting sitting, Guid objectIdentity, Guid version)
        {
            var existingVersion = _flowServerObjectSource.GetFlowServerObjectVersionOrNull(version);

            // A version that exists but belongs to another object is reported the same way as a
            // missing one. Example: version V of object A requested under object B gives the
            // failure.
            if (existingVersion == null || existingVersion.ServerObjectIdentifier != objectIdentity)
            {
                return Task.FromResult(new FlowServerResponse<SharedFlowServerObjectVersion>(ServerFailure.ServerCrush("Version not found.")));
            }

            return Task.FromResult(new FlowServerResponse<SharedFlowServerObjectVersion>(existingVersion));
        }

        public Task<FlowServerResponse<bool?>>
            SaveServerFolder(ServerSitting sitting, SharedFlowServerFolder folder)
        {
            // Runs under the shared lock, so a folder save cannot interleave with
            // RemoveServerObjectFolder reading, updating and deleting the folder tree.
            return LockAsync(() =>
            {
                _flowServerObjectSource.SaveFlowServerFolder(folder);
                return Task.FromResult((FlowServerResponse<bool?>)true);
            });
        }

        public Task<FlowServerResponse<bool?>>
            RemoveServerObjectFolder(ServerSitting sitting, SharedFlowServerFolder folder)
        {
            return LockAsync(async () =>
            {
                // The subtree list holds the given folder and all its descendants, children before
                // their parents, and objects are matched against it by their FolderIdentifier.
                var allFolders = _flowServerObjectSource.GetFlowServerFolders(false);
                var subFolders = GetFlattenSubFoldersList(folder, allFolders);

                // Both lists are materialized because the loop changes the affected objects and
                // then passes the same list to DeleteServerObjects or UpdateServerObjects. A lazy
                // query would filter again on FolderIdentifier, which the loop sets to Guid.Empty,
                // and would then find nothing.
                var serverObjects = _flowServerObjectSource.GetFlowServerObjects(false).ToList();
                var affectedObjects = GetFlowServerObjectsFromFolders(subFolders, serverObjects).ToList();

                foreach (var serverFlowObject in affectedObjects)
                {
                    var activeVersion = _versionService.GetActiveVersionOrNull(serverFlowObject.Identifier);
                    if (activeVersion != null)
                    {
                        await UnpublishServerObject(sitting, activeVersion.VersionIdentifier).ConfigureAwait(false);
                    }

                    // Each affected object is marked deleted, and its folder reference is cleared
                    // to Guid.Empty so it no longer points at a folder that is deleted at the end.
                    serverFlowObject.Metadata.Deleted = true;
                    serverFlowObject.Metadata.FolderIdentifier = Guid.Empty;

                    _menuConfigurationService.RemoveWorkflowReferences(serverFlowObject.Identifier);

                    _workflowSchedulerService.RemoveScheduleConfiguration(serverFlowObject.Identifier);
                }

                var flowMenus = _menuConfigurationSource.GetFlowMenuConfigurations();
                // Menu configurations whose FolderIdentifier falls in the subtree are removed one
                // by one through the menu admin server, each awaited in turn while the lock is
                // held.
                var subFlowMenus = GetFlowServerMenusFromFolders(subFolders, flowMenus);

                foreach (var menu in subFlowMenus)
                {
                    await _menuConfigurationAdminServer.RemoveMenuConfiguration(sitting, menu.Identifier).ConfigureAwait(false);
                }

                // IsSubscribed is read from the folder the caller passed in, not from the stored
                // folder list. A subscribed folder deletes its objects outright, and any other
                // folder keeps them, saved with the Deleted flag set above.
                if (folder.IsSubscribed)
                {
                    _flowServerObjectSource.DeleteServerObjects(affectedObjects);
                }
                else
                {
                    _flowServerObjectSource.UpdateServerObjects(affectedObjects);
                }

                // Folders go last, after their objects and menus are handled, and any application
                // package tied to a removed folder is deleted along with it.
                DeleteServerFolder(subFolders, _applicationPackageSource, _flowServerObjectSource);

                return new FlowServerResponse<bool?>(true);
            });
        }

        public async Task<FlowServerResponse<bool?>> SaveServerObjectVersionData(ServerSitting sitting, SharedFlowServerVersionData versionData)
        {
            if (versionData == null)
            {
                throw new ArgumentNullException(nameof(versionData));
            }

            // The version service checks that the version may be edited before any data is
            // written. A non-null failure ends the call with nothing saved.
            var versionObject = _versionService.GetVersionOrThrow(versionData.VersionIdentifier);

            var failure = _versionService.ValidateEditVersionOperation(sitting, versionObject);
            if (failure != null)
            {
                return new FlowServerResponse<bool?>(failure);
            }

            // The data is saved first. The version record is then read again, and the request's
            // dependencies and errors are set on that fresh copy, so the record written back is
            // the one that exists after the data save.
            await _flowServerObjectSource.SaveFlowServerObjectData(versionData.VersionIdentifier, versionData.Data);

            var updatedServerObjectVersion = _versionService.GetVersionOrThrow(versionData.VersionIdentifier);

            updatedServerObjectVersion.DirectDependenciesOrNull = versionData.DirectDependenciesOrNull;
            updatedServerObjectVersion.VersionDependencies = versionData.VersionDependencies;
            updatedServerObjectVersion.Errors = versionData.Errors;

            // The metadata service updates the version before it is stored, so its changes are
            // part of the same write.
            _applicationMetaDataService.UpdateVersionMetaDataForSave(updatedServerObjectVersion);
            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(updatedServerObjectVersion);

            return new bool?(true);
        }

        public Task<FlowServerResponse<bool?>> SaveServerObjectVersionMetaData(ServerSitting sitting, SharedFlowServerObjectVersion versionObject)
        {
            // No edit validation is run here. Only VersionMetaData is replaced, and every other
            // field of the stored version is kept.
            var version = _versionService.GetVersionOrThrow(versionObject.VersionIdentifier);

            version.VersionMetaData = versionObject.VersionMetaData;

            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(version);

            return Task.FromResult((FlowServerResponse<bool?>)true);
        }

        public Task<FlowServerResponse<bool?>> RevertServerObjectVersion(ServerSitting sitting, Guid versionIdentity)
        {
            // Once the edit check passes, reverting deletes both the version's data and its
            // record. This method restores no earlier state.
            var versionObject = _versionService.GetVersionOrThrow(versionIdentity);

            var failure = _versionService.ValidateEditVersionOperation(sitting, versionObject);
            if (failure != null)
            {
                return Task.FromResult(new FlowServerResponse<bool?>(failure));
            }

            _flowServerObjectSource.DeleteFlowServerObjectDataAndVersion(versionObject);
            return Task.FromResult((FlowServerResponse<bool?>)true);
        }

        public Task<FlowServerResponse<string>> GetServerObjectVersionData(ServerSitting sitting, Guid versionIdentifier)
        {
            // Check if data belongs to a locked package, return a failure if this is true.
            var header = _workflowService.GetDesignerWorkflowHeader(versionIdentifier);
            // Only a header with a non-empty package id is checked. A missing header or Guid.Empty
            // goes straight to loading the data.
            if (header != null && header.ApplicationPackageId != Guid.Empty)
            {
                var folder = _applicationPackageSource.GetApplicationPackageFolderByApplicationPackageId(header.ApplicationPackageId);
                if (folder != null && folder.Locked)
                {
                    return Task.FromResult(new FlowServerResponse<string>(new FlowServerFailure
                    {
                        Reason = FlowServerFailureReason.FolderIsLocked
                    }));
                }
            }

            var data = _flowServerObjectSource.GetFlowServerObjectData(versionIdentifier);
            // Null or empty data is thrown as an exception, unlike the locked folder case above,
            // which is returned as a failure response.
            if (string.IsNullOrEmpty(data))
            {
                throw new Exception($"Unable to load flow server object data for version id: {versionIdentifier}");
            }

            return Task.FromResult((FlowServerResponse<string>)data);
        }

        public async Task<FlowServerResponse<bool?>>
            PublishServerObject(ServerSitting sitting, SharedFlowServerObjectPublication serverObjectPublication)
        {
            if (serverObjectPublication == null)
            {
                throw new ArgumentException("Unable to publish server object. Empty server object publication.");
            }

            // The header's Version field is used as a version identifier. It must name a committed
            // version, or publishing stops with NotSupportedException before anything changes.
            var version = _versionService.GetVersionOrThrow(serverObjectPublication.WorkflowHeader.Version);
            if (!version.IsCommitted())
            {
                throw new NotSupportedException("Unable to publish flow server object. Version must be committed.");
            }

            var serverObject = _versionService.GetServerObjectOrThrow(version.ServerObjectIdentifier);
            if (serverObject != null)
            {
                // The header takes the package id of the owning object, replacing whatever the
                // client sent, before the workflow service publishes it.
                serverObjectPublication.WorkflowHeader.ApplicationPackageId = serverObject.ApplicationPackageId;
            }

            await _workflowService.PublishWorkflow(serverObjectPublication);
            // After publishing, the version becomes Archived and active and keeps the publish
            // message. The record is stored before the metadata service is told about the
            // publication.
            version.State = ServerObjectVersionState.Archived;
            version.IsActiveVersion = true;
            version.PublishMessageOrNull = serverObjectPublication.PublishMessage;

            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(version);
            _applicationMetaDataService.UpdateMetaDataForPublication(sitting, version);

            return true;
        }

        public Task<FlowServerResponse<bool?>>
            UnpublishServerObject(ServerSitting sitting, Guid versionIdentifier)
        {
            // Only the active version can be unpublished. Every caller in this class first gets
            // the version from GetActiveVersionOrNull, so those calls do not reach the exception.
            var version = _versionService.GetVersionOrThrow(versionIdentifier);

            if (!version.IsActiveVersion)
            {
                throw new NotSupportedException("Unable to unpublish flow server object. Version must be active.");
            }

            // The workflow is unpublished before the flag is cleared and stored, so an exception
            // from the workflow service leaves the version still marked active.
            _workflowService.UnpublishWorkflow(version.VersionIdentifier);
            version.IsActiveVersion = false;

            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(version);

            return Task.FromResult(new FlowServerResponse<bool?>(true));
        }

        private SharedDesignerConnector ToSharedDesignerConnector(ServerConnector connector, IXmlConnectorInfoProvider connectorInfoProvider)
        {
            // Connector info is optional. With no XML info for the species, the four type and
            // assembly names are null while the rest comes from the stored connector.
            // RequiresAuthentication is compared with true, so any other value maps to false.
            var optionalConnectorInfo = connectorInfoProvider.GetXmlConnectorInfoOrNull(connector.Species);
            return new SharedDesignerConnector(
               connector.Name,
               connector.Description,
               connector.Species,
               optionalConnectorInfo?.TypeName,
               optionalConnectorInfo?.AssemblyName,
               optionalConnectorInfo?.UiTypeName,
               optionalConnectorInfo?.UiAssemblyName,
               connector.Configuration,
               connector.RequiresAuthentication == true,
               string.Empty,
               connector.Id,
               connector.ConnectorService)
            {
                Version = connector.Version,
                Tags = connector.Tags
            };
        }

        public Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(ServerSitting sitting)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedConnectorSpecies>>(_basicAdminService.GetConnectorSpecies().ToList()));
        }

        public Task<FlowServerResponse<List<SharedDesignerConnector>>>
            GetConnectors(ServerSitting sitting)
        {
            // Each stored connector is mapped through ToSharedDesignerConnector, and the list is
            // materialized before it is wrapped.
            return Task.FromResult(new FlowServerResponse<List<SharedDesignerConnector>>(_connectorSource.GetConnectors().Select(c => ToSharedDesignerConnector(c, _xmlConnectorInfoProvider)).ToList()));
        }

        public Task<FlowServerResponse<List<SharedEventConfiguration>>> GetEventConfigurations(ServerSitting sitting)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedEventConfiguration>>(_eventRegistrerService.GetEventConfigurations()));
        }

        public Task<FlowServerResponse<List<SharedRoleTree>>>
            GetRoleTrees(ServerSitting sitting)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedRoleTree>>((_basicAdminService.GetAllRoleTrees().ToList())));
        }

        /// <summary>
        /// Copies a subset of the metadata. Deleted is not copied, so clients see the default of a
        /// new metadata object. CurrentEditor is the CheckInUser of the first version in CheckIn
        /// state, or null if there is none. Example: versions [Archived, CheckIn by user X] give X.
        /// </summary>
        private static SharedFlowServerObject CreateFlowServerObject(ServerFlowObject serverObject,
            List<SharedFlowServerObjectVersion> versions,
            int totalVersionCount,
            bool isScheduled)
        {
            return new SharedFlowServerObject
            {
                Identifier = serverObject.Identifier,
                MetaData = new SharedFlowServerObjectMetaData
                {
                    Name = serverObject.Metadata.Name,
                    Type = serverObject.Metadata.Type,
                    PredefinedWorkflowInput = serverObject.Metadata.PredefinedWorkflowInput,
                    WorkflowOutputType = serverObject.Metadata.WorkflowOutputType,
                    FolderIdentifier = serverObject.Metadata.FolderIdentifier,
                    ApplicationMetaData = serverObject.Metadata.ApplicationMetaData,
                    PublicProperties = serverObject.Metadata.PublicProperties
                },
                Versions = versions,
                CurrentEditor = versions.FirstOrDefault(v => v.State == ServerObjectVersionState.CheckIn)?.CheckInUser,
                TotalVersionCount = totalVersionCount,
                Scheduled = isScheduled,
                ApplicationPackageId = serverObject.ApplicationPackageId,
            };
        }

        private static IEnumerable<ServerFlowObject> GetFlowServerObjectsFromFolders(IEnumerable<SharedFlowServerFolder> folders, IEnumerable<ServerFlowObject> allObjects)
        {
            // Keeps each object whose FolderIdentifier equals the identifier of any listed folder.
            // Each object scans the whole folder list, so the cost grows with objects times
            // folders.
            return allObjects.Where(obj => folders.Any(f => f.Identifier == obj.Metadata.FolderIdentifier));
        }

        private static IEnumerable<SharedFlowMenuConfiguration> GetFlowServerMenusFromFolders(IEnumerable<SharedFlowServerFolder> folders, IEnumerable<SharedFlowMenuConfiguration> allObjects)
        {
            // Same matching as GetFlowServerObjectsFromFolders, applied to the FolderIdentifier of
            // menu configurations.
            return allObjects.Where(obj => folders.Any(f => f.Identifier == obj.FolderIdentifier));
        }

        /// <summary>
        /// Depth-first collection in which each child's subtree is added before the folder itself,
        /// so the list ends with the starting folder. Example: A with children B and C, and D under
        /// B, gives D, B, C, A when B precedes C in allFolders.
        /// </summary>
        private static List<SharedFlowServerFolder> GetFlattenSubFoldersList(SharedFlowServerFolder folder, List<SharedFlowServerFolder> allFolders)
        {
            List<SharedFlowServerFolder> slist = new List<SharedFlowServerFolder>();

            foreach (var f in allFolders.Where(f => f.ParentIdentifierOrEmptyGuid == folder.Identifier))
            {
                slist.AddRange(GetFlattenSubFoldersList(f, allFolders));
            }

            slist.Add(folder);
            return slist;
        }

        private static void DeleteServerFolder(List<SharedFlowServerFolder> allFolders,
            IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource)
        {
            // Package folders are read once. Each removed folder with a matching package folder
            // has its package deleted, and the folder records are then deleted together in one
            // call.
            var applicationPackageFolders = applicationPackageSource.GetApplicationPackageFolders();
            foreach (var subFolder in allFolders)
            {
                var applicationPackageFolder = applicationPackageFolders.FirstOrDefault(x => x.FolderIdentifier == subFolder.Identifier);
                if (applicationPackageFolder != null)
                {
                    applicationPackageSource.DeleteApplicationPackage(applicationPackageFolder.ApplicationPackageIdentifier);
                }
            }

            flowServerObjectSource.DeleteFlowServerFolders(allFolders);
        }

        public Task<FlowServerResponse<List<SharedCustomProperty>>>
            GetCustomProperties(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedCustomProperty>>(_userSource.GetCustomProperties()));
        }

        public async Task<FlowServerResponse<PackedContent>>
            ExecuteAdHocConnectorTaskAsync(ServerSitting sitting, SharedAdHocConnectorTask task, CancellationToken cancellationToken)
        {
            // Failures become responses instead of exceptions. Connector errors keep the connector
            // info and all their messages, user message exceptions keep their detail text, and
            // anything else keeps its message. A cancellation that surfaces as an exception also
            // lands in the last catch.
            try
            {
                // A treasurer and an in-memory table factory are created for this call only and
                // passed to the connector task service.
                var treasurer = _noneStatics.CreateTreasurer(sitting, null);
                var tableFactory = TableTrinketFactory.StoreInMemoryFactory();

                // The connector task and its arguments arrive packed. Each is unpacked through a
                // new packing context before the service runs, and the argument dictionary is
                // turned into a read-only dictionary.
                var result = await _connectorTaskService.ExecuteAsync(
                    sitting,
                    task.WorkflowId,
                    task.WorkflowVersion,
                    await _noneStatics.CreatePackingContext(sitting, null).ReadAndUnpack<ConnectorTask>(task.PackedConnectorTask.Data),
                    task.DesignerLabel,
                    await (await _noneStatics.CreatePackingContext(sitting, null)
                        .ReadAndUnpack<TrinketDictionary>(task.PackedArguments.Data)).ToReadOnlyDictionary().ConfigureAwait(false),
                    treasurer,
                    tableFactory,
                    null,
                    null,
                    cancellationToken).ConfigureAwait(false);
                // The result is packed through another fresh context and returned as
                // PackedContent.
                return new FlowServerResponse<PackedContent>(new PackedContent(await _noneStatics.CreatePackingContext(sitting, null).PackAndWrite(result)));
            }
            catch (ElbeRix.Flow.Connector.ConnectorException conex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ConnectorFailure(conex.ConnectorInfo, conex.AllMessages()));
            }
            catch (ElbeRix.Flow.Client.FlowClientUserMessageException ex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ServerCrush(ex.DetailText));
            }
            catch (Exception ex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ServerCrush(ex.Message));
            }
        }

        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>>
            GetUsersByType(ServerSitting sittingKey, SharedUserType type)
        {
            // The profiles are mapped lazily, so ToSharedUserProfile runs when the response's
            // sequence is enumerated.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedUserProfile>>(_userSource.GetUserProfilesByType(type)
                .Select(x => x.ToSharedUserProfile())));
        }

        public Task<FlowServerResponse<bool?>>
            DistributeVersion(ServerSitting sitting, Guid serverObjectId, Guid versionId, string comment)
        {
            // DistributeVersion records a distribution, and DistributeVersionData must follow with
            // the same version id to store the data, because it looks up the record created here.
            var version = _flowServerObjectSource.GetFlowServerObjectVersionOrNull(versionId);
            if (version == null)
            {
                throw new NotSupportedException($"Unknown version {versionId.ToShortGuid()}");
            }

            // VersionDataSavedOnDisc starts false, and only DistributeVersionData sets it to true,
            // after the stream has been saved. When is taken from local time.
            var sharedDistributedVersion = new SharedDistributedVersion
            {
                ServerObjectIdentifier = serverObjectId,
                VersionIdentifier = versionId,
                Comment = comment,
                When = DateTime.Now,
                OriginVersionNumber = version.VersionNumber,
                VersionDataSavedOnDisc = false
            };

            _flowServerObjectSource.InsertOrReplaceDistributedVersion(sharedDistributedVersion);

            return Task.FromResult(new FlowServerResponse<bool?>(true));
        }

        public async ValueTask<FlowServerResponse<bool?>>
            DistributeVersionData(ServerSitting sitting, Guid versionId, Func<Stream, ValueTask> streamIoOperation)
        {
            // A version id with no earlier DistributeVersion call throws NotSupportedException
            // before any data is written.
            var version = _flowServerObjectSource.GetDistributedVersionOrNull(versionId);
            if (version == null)
            {
                throw new NotSupportedException($"Unknown distributed version {versionId.ToShortGuid()}");
            }

            // The flag is set only after the save completes, so an exception from the save leaves
            // the record marked unsaved.
            await _flowServerObjectSource.SaveDistributedVersionData(versionId, streamIoOperation);

            version.VersionDataSavedOnDisc = true;
            _flowServerObjectSource.InsertOrReplaceDistributedVersion(version);

            return true;
        }

        public async Task<FlowServerResponse<bool?>>
            CreateServerObjectWithVersionData(ServerSitting sitting, SharedFlowServerObject sharedFlowServerObject, string data)
        {
            // An existing identifier is an error here, whereas SaveServerObject treats it as an
            // update.
            var existingServerObject = _flowServerObjectSource.GetFlowServerObjectOrNull(sharedFlowServerObject.Identifier);
            if (existingServerObject != null)
            {
                throw new ArgumentException("Server object with this id already exists");
            }

            existingServerObject = CreateServerObject(sitting, sharedFlowServerObject);

            // The first version starts checked in by the caller's login, with VersionNumber -1,
            // not active and with no source version.
            var newVersion = new SharedFlowServerObjectVersion
            {
                ServerObjectIdentifier = existingServerObject.Identifier,
                VersionIdentifier = Guid.NewGuid(),
                VersionNumber = -1,
                IsActiveVersion = false,
                CheckInTime = DateTime.Now,
                CheckInUser = sitting.Session.Login,
                State = ServerObjectVersionState.CheckIn,
                SourceVersionIdentityOrEmpty = Guid.Empty,
            };
            // The version record is stored and its metadata updated before the data is saved.
            // TimeSpan.Zero is passed to the metadata update.
            _flowServerObjectSource.InsertOrReplaceFlowServerObjectVersion(newVersion);
            _applicationMetaDataService.UpdateMetaDataForNewVersion(sitting, newVersion, TimeSpan.Zero);
            await _flowServerObjectSource.SaveFlowServerObjectData(newVersion.VersionIdentifier, data);

            return true;
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>> CreateServerObjectVersion(ServerSitting sitting, Guid objectIdentity, Guid versionIdentityOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate)
        {
            // Both version operations are delegated to the version service, which builds the full
            // response itself.
            return Task.FromResult(_versionService.CreateServerObjectVersion(sitting, objectIdentity, versionIdentityOrEmpty, sourceVersionIdentityOrEmpty, forceToCreate));
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>> CommitServerObjectVersion(ServerSitting sitting, Guid versionIdentity, string commitMessage)
        {
            return Task.FromResult(_versionService.CommitServerObjectVersion(sitting, versionIdentity, commitMessage));
        }

        private ServerFlowObject CreateServerObject(ServerSitting sitting, SharedFlowServerObject sharedFlowServerObject)
        {
            // The metadata service adjusts the request metadata first, and that adjusted metadata
            // is what the new object stores.
            _applicationMetaDataService.UpdateMetaDataForNewServerObject(sharedFlowServerObject.MetaData, sitting);

            var serverFlowObject = new ServerFlowObject
            {
                Identifier = sharedFlowServerObject.Identifier,
                Metadata = sharedFlowServerObject.MetaData,
                ApplicationPackageId = sharedFlowServerObject.ApplicationPackageId
            };

            _flowServerObjectSource.CreateFlowServerObject(serverFlowObject);
            return serverFlowObject;
        }

        public Task<FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>>
            GetScheduleConfiguration(ServerSitting sitting, Guid serverObjectIdentifier)
        {
            return Task.FromResult(new FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>(
                _workflowSchedulerService.GetScheduleConfiguration(serverObjectIdentifier)));
        }

        public Task<FlowServerResponse<bool?>>
            SaveScheduleConfiguration(ServerSitting sitting, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration)
        {
            var success = _workflowSchedulerService.SaveScheduleConfiguration(scheduleConfiguration);

            // Re-schedule job with updated expressions
            if (success && scheduleConfiguration != null)
            {
                _jobRunner.ReSchedule(scheduleConfiguration.ServerObjectIdentifier.ToString());
            }

            return Task.FromResult(new FlowServerResponse<bool?>(success));
        }

        public async Task<FlowServerResponse<bool?>>
            RunMachineFlowAsync(ServerSitting sittingKey, Guid serverObjectIdentifier, string machineUser)
        {
            // Passes straight to the scheduler service. The sitting is not used.
            return await _workflowSchedulerService.RunMachineFlowAsync(serverObjectIdentifier, machineUser).ConfigureAwait(false);
        }

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>>
            GetOpenIdConfiguration(ServerSitting sittingKey)
        {
            return Task.FromResult(
                new FlowServerResponse<SharedUltimateOpenIdConfiguration>(
                    _openIdConfigurationSource.GetConfigurationOrNull()?.ToSharedUltimateOpenIdConfiguration() ?? new SharedUltimateOpenIdConfiguration()));
        }

        public Task<FlowServerResponse<Guid>> GetApplicationPackageId(ServerSitting sittingKey, Guid workflowVersion)
        {
            return Task.FromResult(new FlowServerResponse<Guid>(_workflowService.GetApplicationPackageIdFromWorkflowVersion(workflowVersion)));
        }

        public Task<FlowServerResponse<bool?>> UpdateFlowServerObjectAndWorkflowHeader(ServerSitting sitting,
            Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject)
        {
            return Task.FromResult(
                new FlowServerResponse<bool?>(_workflowService.UpdateApplicationPackageId(applicationPackageId, sharedFlowServerObject)));
        }

        public async Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorTaskConfigurationUI(
            ServerSitting sittingKey, Guid connectorId, string login, string role, bool informationOnly)
        {
            // The call gets a token that cancels after 90 seconds, and the using declaration
            // disposes the source when the method returns.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            return (await _workflowService.GetConnectorTaskConfigurationUI(connectorId, login, role, informationOnly, cts.Token).ConfigureAwait(false));
        }

        public Task<FlowServerResponse<SharedDesignerWorkflowHeader>> GetSharedDesignerWorkflowHeader(ServerSitting sittingKey,
            Guid versionIdentifier)
        {
            return Task.FromResult(new FlowServerResponse<SharedDesignerWorkflowHeader>(_workflowService.GetDesignerWorkflowHeader(versionIdentifier)));
        }

        public async Task<FlowServerResponse<string>> GetConnectorServiceOperationMetadata(ServerSitting sittingKey,
            Guid connectorServiceId, Guid connectorId, string login, string role, string request)
        {
            // Same 90-second cancellation limit as GetConnectorTaskConfigurationUI.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            return new FlowServerResponse<string>(
                (await _workflowService.GetConnectorServiceOperationMetadata(connectorServiceId, connectorId, login, role, request, cts.Token).ConfigureAwait(false)));
        }

        public async Task<FlowServerResponse<SharedConnectorTaskMigrationResults>> MigrateConnectorTaskAsync(ServerSitting flowSessionSittingKey, Guid toConnectorId, string fromTaskConfig, string fromVersion, string flowSessionLogin)
        {
            // Same 90-second cancellation limit. The service's result is returned without further
            // wrapping.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            return (await _workflowService.MigrateConnectorTask(toConnectorId, fromTaskConfig, fromVersion, flowSessionLogin, cts.Token).ConfigureAwait(false));
        }

        /// <summary>
        /// Static, so one single-slot semaphore is shared by every instance in the process. Because
        /// SemaphoreSlim is not reentrant, a LockAsync call made from inside a locked delegate
        /// would wait forever.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Waits for the slot, runs the delegate and releases the slot in finally, so an exception
        /// from the delegate still frees the lock and reaches the caller.
        /// </summary>
        private async Task<T> LockAsync<T>(Func<Task<T>> func)
        {
            await SemaphoreLock.WaitAsync().ConfigureAwait(false);
            try
            {
                return await func.Invoke().ConfigureAwait(false);
            }
            finally
            {
                SemaphoreLock.Release();
            }
        }

        /// <summary>
        /// Same as the generic overload, for delegates that return no result.
        /// </summary>
        private async Task LockAsync(Func<Task> func)
        {
            await SemaphoreLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await func.Invoke().ConfigureAwait(false);
            }
            finally
            {
                SemaphoreLock.Release();
            }
        }
    }
}
