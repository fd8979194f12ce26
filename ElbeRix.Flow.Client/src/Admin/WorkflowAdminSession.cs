/*
 * Keeps the client's copy of the server's workflow folders, objects and versions and sends every
 * change to the WorkflowAdmin handlers through the shared AdminCaller. The folder and object lists
 * are replaced as a whole on each reload. Lookups such as latest version or dependents are
 * answered from them without a server call, and the server is asked only for versions missing from
 * them. Changes with a bool? result go through Reloading, which refreshes the lists only after the
 * server answers true, while version creation, commits and data saves reload whatever the answer.
 * Workflow data of committed versions is cached per version identifier and dropped before data
 * saves and reverts of that version.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using static ElbeRix.Flow.Client.Admin.AdminCaller;

namespace ElbeRix.Flow.Client.Admin
{
    public partial interface IWorkflowAdminSession
    {
        IFlowSession FlowSession { get; }
        IEnumerable<SharedFlowServerObject> ServerObjects { get; }
        IEnumerable<SharedFlowServerFolder> ServerFolders { get; }
        ISet<Guid> SubscriptionFolderIdentifiersWithUpdate { get; }
        Task ReloadServerObjects(bool silent = false);
        Task ReloadOnlyServerObjects(bool silent = false);
        Task ReloadServerFolders(bool silent = false);
        SharedFlowServerObject GetServerObjectOrNull(Guid serverObjectIdentifier);
        SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid serverObjectIdentifier);
        SharedFlowServerObjectVersion GetLoadedServerVersionOrNull(Guid versionIdentifier);
        Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier);
        Task<IEnumerable<SharedFlowServerObjectVersion>> GetServerVersions(IEnumerable<Guid> versionIdentifiers);
        Task<SharedFlowServerObjectVersion> GetServerVersionFromObject(SharedFlowServerObject serverObject, Guid versionIdentifier, bool silentFailure = false);
        Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier, bool silentFailure = false);
        Task<List<SharedFlowServerObjectVersion>> GetAllVersions(Guid serverObjectIdentifier, bool silent = false);
        IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnObject(Guid serverObjectIdentifier);
        SharedFlowServerObjectVersion GetTopVersionDependingOnObject(Guid serverObjectIdentifier, Guid dependingObjectIdentifier);
        IEnumerable<SharedFlowServerObject> GetServerObjectsDependingOnVersion(Guid versionIdentifier);
        string GetWorkflowName(Guid serverObjectIdentifier);
        string GetWorkflowDefaultTitle(Guid serverObjectIdentifier, string languageCode);
        string GetWorkflowImageString(Guid serverObjectIdentifier);
        Task<string> GetWorkflowData(SharedFlowServerObjectVersion version, bool silentFailure = false);
        Task<string> GetWorkflowData(Guid versionIdentifier, bool silentFailure, bool useCache);
        Task<string> GetLatestWorkflowData(Guid serverObjectIdentifier);
        void InvalidateWorkflowCache(Guid versionIdentifier);
        Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier);
        Task<Guid> GetApplicationPackageId(Guid workflowVersion);
        Task<bool> CreateNewFolder(SharedFlowServerFolder folder);
        Task<bool> SaveServerFolder(SharedFlowServerFolder folder);
        Task<bool?> RemoveFolderObject(SharedFlowServerFolder folder);
        Task<bool> SaveServerObject(SharedFlowServerObject serverObject);
        Task<bool?> UpdateServerObjects(IEnumerable<SharedFlowServerObject> serverObjects);
        Task<bool?> UpdateFlowServerObjectAndWorkflowHeader(Guid applicationPackageId, SharedFlowServerObject serverObject);
        Task<bool> CreateServerObjectWithTemplate(SharedFlowServerObject serverObject, string template);
        Task<SharedFlowServerObjectVersion> CreateNewObjectVersion(SharedFlowServerObject serverObject, Guid versionIdentifier, Guid sourceVersionIdentifier, bool force);
        Task<bool?> SaveServerObjectDataToVersion(SharedFlowServerVersionData versionData, bool reload = true);
        Task<bool?> SilentSaveServerObjectDataToVersion(SharedFlowServerVersionData versionData);
        Task<bool> SaveVersionMetaData(SharedFlowServerObjectVersion version);
        Task<SharedFlowServerObjectVersion> CommitCurrentVersion(Guid versionIdentifier, string message);
        Task<bool?> RevertCurrentVersion(Guid versionIdentifier);
        Task<bool> Publish(SharedFlowServerObjectVersion version, SharedDesignerWorkflowHeader header, string workflowData, string connectorTaskData);
        Task<bool> Unpublish(SharedFlowServerObjectVersion version);
        Task<bool> ShareVersion(Guid serverObjectIdentifier, Guid versionIdentifier, string comment, byte[] content);
        Task<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(Guid serverObjectIdentifier);
        Task<bool?> SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration configuration);
        Task<List<SharedEventConfiguration>> GetEventConfigurations();
        Task<List<SharedRoleTree>> GetRoleTrees();
        Task<IEnumerable<SharedUserProfile>> GetPublicUsers();
        Task<SharedConnectorTaskMigrationResults> MigrateConnectorTaskAsync(Guid connectorId, string packedTaskXml, string fromVersion);
        Task<ITrinketSpace> ExecuteConnectorTaskAsync(Guid workflowIdentity, Guid workflowVersion, string designerLabel, ConnectorTask task, TrinketDictionary arguments, ITreasurer treasurer);
    }

    /// <summary>
    /// The server's folders, objects and versions (WorkflowAdmin handlers). Folders and objects are kept as last loaded;
    /// the calls that change them on the server reload them.
    /// </summary>
    public partial class WorkflowAdminSession : IWorkflowAdminSession
    {
        /// <summary>
        /// Handler names are appended to this prefix; a few calls use a full path instead.
        /// </summary>
        private const string Api = "api/WorkflowAdmin/WorkflowAdmin";
        private readonly AdminCaller caller;

        public IFlowSession FlowSession => caller.FlowSession;
        /// <summary>
        /// Workflow data by version identifier, filled only for committed versions found in the
        /// loaded list.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> workflowData = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Both lists are replaced, never changed in place, so a reader enumerating an old list is
        /// not disturbed by a reload; volatile makes the new reference visible to other threads.
        /// </summary>
        private volatile List<SharedFlowServerObject> serverObjects = new List<SharedFlowServerObject>();
        private volatile List<SharedFlowServerFolder> serverFolders = new List<SharedFlowServerFolder>();

        public WorkflowAdminSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        public IEnumerable<SharedFlowServerObject> ServerObjects => serverObjects;
        public IEnumerable<SharedFlowServerFolder> ServerFolders => serverFolders;
        /// <summary>
        /// A plain HashSet handed out to callers; nothing in this class fills or reads it.
        /// </summary>
        public ISet<Guid> SubscriptionFolderIdentifiersWithUpdate { get; } = new HashSet<Guid>();

        public async Task ReloadServerObjects(bool silent = false)
        {
            // Folders are reloaded before objects.
            await ReloadServerFolders(silent).ConfigureAwait(false);
            await ReloadOnlyServerObjects(silent).ConfigureAwait(false);
        }

        public async Task ReloadOnlyServerObjects(bool silent = false)
        {
            var objects = await caller.Get<IEnumerable<SharedFlowServerObject>>(Api + "GetServerObjects", silent).ConfigureAwait(false);
            // A null answer keeps the previous list rather than clearing it.
            if (objects != null)
            {
                serverObjects = objects.ToList();
            }
        }

        public async Task ReloadServerFolders(bool silent = false)
        {
            var folders = await caller.Get<IEnumerable<SharedFlowServerFolder>>(Api + "GetServerFolders", silent).ConfigureAwait(false);
            if (folders != null)
            {
                serverFolders = folders.ToList();
            }
        }

        public SharedFlowServerObject GetServerObjectOrNull(Guid serverObjectIdentifier) => serverObjects.FirstOrDefault(o => o.Identifier == serverObjectIdentifier);

        /// <summary>
        /// Takes the highest VersionNumber: versions 1, 3 and 2 give 3. Null when the object is not
        /// loaded or has no versions.
        /// </summary>
        public SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid serverObjectIdentifier)
            => GetServerObjectOrNull(serverObjectIdentifier)?.Versions?.OrderByDescending(v => v.VersionNumber).FirstOrDefault();

        /// <summary>
        /// Searches only the versions of the loaded objects.
        /// </summary>
        public SharedFlowServerObjectVersion GetLoadedServerVersionOrNull(Guid versionIdentifier)
            => serverObjects.SelectMany(o => o.Versions ?? Enumerable.Empty<SharedFlowServerObjectVersion>()).FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);

        public async Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier)
        {
            var loaded = GetLoadedServerVersionOrNull(versionIdentifier);
            if (loaded != null)
            {
                return loaded;
            }

            // Not loaded: asks the server silently for the owning object. That object is not added
            // to the loaded list, so the next call asks again.
            var serverObject = await GetServerObjectFromVersionIdentifier(versionIdentifier, true).ConfigureAwait(false);
            return serverObject?.Versions?.FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);
        }

        public async Task<IEnumerable<SharedFlowServerObjectVersion>> GetServerVersions(IEnumerable<Guid> versionIdentifiers)
        {
            var result = new List<SharedFlowServerObjectVersion>();
            // Sequential, one lookup per identifier; unknown versions stay as null entries, so the
            // result matches the input in count and order.
            foreach (var identifier in versionIdentifiers)
            {
                result.Add(await GetServerVersion(identifier).ConfigureAwait(false));
            }

            return result;
        }

        public async Task<SharedFlowServerObjectVersion> GetServerVersionFromObject(SharedFlowServerObject serverObject, Guid versionIdentifier, bool silentFailure = false)
        {
            // serverObject must not be null. Its own loaded versions are tried before the server's
            // GetSpecificVersion.
            var version = serverObject.Versions?.FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);
            return version ?? await caller.Get<SharedFlowServerObjectVersion>(Api + "GetSpecificVersion", silentFailure,
                Param("ADMIN_SERVER_OBJECT_ID", serverObject.Identifier), Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)).ConfigureAwait(false);
        }

        public async Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier, bool silentFailure = false)
        {
            // A loaded object holding the version is returned without a server call.
            var loaded = serverObjects.FirstOrDefault(o => o.Versions?.Any(v => v.VersionIdentifier == versionIdentifier) == true);
            if (loaded != null)
            {
                return loaded;
            }

            var wrapper = await caller.Get<SharedFlowServerObjectWrapper>(Api + "GetServerObjectFromVersionId", silentFailure,
                Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)).ConfigureAwait(false);
            return wrapper?.ServerObjectOrNull;
        }

        /// <summary>
        /// Always asks the server, never the loaded list.
        /// </summary>
        public Task<List<SharedFlowServerObjectVersion>> GetAllVersions(Guid serverObjectIdentifier, bool silent = false)
            => caller.Get<List<SharedFlowServerObjectVersion>>(Api + "GetAllVersions", silent, Param("ADMIN_SERVER_OBJECT_ID", serverObjectIdentifier));

        /// <summary>The latest versions of the other objects that use a version of the object.</summary>
        public IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnObject(Guid serverObjectIdentifier)
        {
            // Collects every version identifier of the object; an unknown object gives an empty
            // set and so an empty result. Only the latest version of each other object is checked:
            // if A has a1 and a2 and B's latest b3 depends on a1, b3 is returned, but if only B's
            // older b2 depends on A, B is left out.
            var versions = new HashSet<Guid>((GetServerObjectOrNull(serverObjectIdentifier)?.Versions ?? new List<SharedFlowServerObjectVersion>()).Select(v => v.VersionIdentifier));
            return serverObjects.Where(o => o.Identifier != serverObjectIdentifier)
                .Select(o => GetLatestVersionOrNull(o.Identifier))
                .Where(v => v?.VersionDependencies != null && v.VersionDependencies.Any(versions.Contains))
                .ToList();
        }

        /// <summary>The latest version of <paramref name="dependingObjectIdentifier"/>, where it uses a version of the object.</summary>
        public SharedFlowServerObjectVersion GetTopVersionDependingOnObject(Guid serverObjectIdentifier, Guid dependingObjectIdentifier)
            => GetTopVersionDependingOnObject(serverObjectIdentifier).FirstOrDefault(v => v.ServerObjectIdentifier == dependingObjectIdentifier)
               ?? GetLatestVersionOrNull(dependingObjectIdentifier);

        /// <summary>
        /// Checks every version of each loaded object, so an object counts when any of its versions
        /// uses the given one; the object owning that version is not excluded.
        /// </summary>
        public IEnumerable<SharedFlowServerObject> GetServerObjectsDependingOnVersion(Guid versionIdentifier)
            => serverObjects.Where(o => o.Versions?.Any(v => v.VersionDependencies?.Contains(versionIdentifier) == true) == true).ToList();

        public string GetWorkflowName(Guid serverObjectIdentifier) => GetServerObjectOrNull(serverObjectIdentifier)?.MetaData?.Name;

        public string GetWorkflowDefaultTitle(Guid serverObjectIdentifier, string languageCode)
        {
            var metaData = GetServerObjectOrNull(serverObjectIdentifier)?.MetaData;
            var title = metaData?.GetTitleOrNull();
            // Prefers the translation for languageCode ignoring case, then the first translation:
            // with translations en and fr and code de, the en text is used.
            var translation = title?.Translations?.FirstOrDefault(t => string.Equals(t.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase))
                              ?? title?.Translations?.FirstOrDefault();
            // An empty or missing text falls back to the object's name.
            return string.IsNullOrEmpty(translation?.Text) ? metaData?.Name : translation.Text;
        }

        /// <summary>
        /// Never null: a missing object or icon gives an empty string.
        /// </summary>
        public string GetWorkflowImageString(Guid serverObjectIdentifier) => GetServerObjectOrNull(serverObjectIdentifier)?.MetaData?.GetIconOrStringEmpty() ?? string.Empty;

        /// <summary>
        /// A null version gives a completed task with null; otherwise the cache is consulted.
        /// </summary>
        public Task<string> GetWorkflowData(SharedFlowServerObjectVersion version, bool silentFailure = false)
            => version == null ? Task.FromResult<string>(null) : GetWorkflowData(version.VersionIdentifier, silentFailure, true);

        public async Task<string> GetWorkflowData(Guid versionIdentifier, bool silentFailure, bool useCache)
        {
            // With useCache false the cache is skipped on reading but can still be written below.
            if (useCache && workflowData.TryGetValue(versionIdentifier, out var cached))
            {
                return cached;
            }

            var data = await caller.Get<string>(Api + "GetServerObjectVersionData", silentFailure, Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)).ConfigureAwait(false);
            var version = GetLoadedServerVersionOrNull(versionIdentifier);
            // Only committed versions in the loaded list are cached; any other version is fetched
            // on every call.
            if (data != null && version != null && version.IsCommitted())
            {
                workflowData[versionIdentifier] = data;
            }

            return data;
        }

        /// <summary>
        /// An object that is not loaded or has no versions gives null through the null-version
        /// path.
        /// </summary>
        public Task<string> GetLatestWorkflowData(Guid serverObjectIdentifier) => GetWorkflowData(GetLatestVersionOrNull(serverObjectIdentifier));

        public void InvalidateWorkflowCache(Guid versionIdentifier) => workflowData.TryRemove(versionIdentifier, out _);

        /// <summary>
        /// Uses a full path rather than the Api prefix.
        /// </summary>
        public Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier)
            => caller.Get<SharedDesignerWorkflowHeader>("api/WorkflowAdmin/WorkFlowAdminGetSharedDesignerWorkflowHeader", Param("WORKFLOW_VERSION", versionIdentifier));

        public Task<Guid> GetApplicationPackageId(Guid workflowVersion) => caller.Get<Guid>(Api + "GetApplicationPackageId", Param("WORKFLOW_VERSION", workflowVersion));

        /// <summary>
        /// Same server call as SaveServerFolder; true only when the server answered true.
        /// </summary>
        public async Task<bool> CreateNewFolder(SharedFlowServerFolder folder) => await SaveServerFolder(folder).ConfigureAwait(false) == true;

        /// <summary>
        /// Folder changes reload folders and objects; object changes reload only objects.
        /// </summary>
        public async Task<bool> SaveServerFolder(SharedFlowServerFolder folder) => await Reloading(caller.Post<bool?>(Api + "SaveServerFolder", folder), true).ConfigureAwait(false) == true;
        public Task<bool?> RemoveFolderObject(SharedFlowServerFolder folder) => Reloading(caller.Post<bool?>(Api + "RemoveServerFolder", folder), true);
        public async Task<bool> SaveServerObject(SharedFlowServerObject serverObject) => await Reloading(caller.Post<bool?>(Api + "SaveServerObject", serverObject), false).ConfigureAwait(false) == true;
        /// <summary>
        /// The sequence is turned into a list before it is posted.
        /// </summary>
        public Task<bool?> UpdateServerObjects(IEnumerable<SharedFlowServerObject> objects) => Reloading(caller.Post<bool?>(Api + "UpdateServerObjects", objects.ToList()), false);

        /// <summary>
        /// The package identity travels as a parameter; objects reload when the server answers
        /// true.
        /// </summary>
        public Task<bool?> UpdateFlowServerObjectAndWorkflowHeader(Guid applicationPackageId, SharedFlowServerObject serverObject)
            => Reloading(caller.Post<bool?>(Api + "UpdateFlowServerObjectAndWorkflowHeader", serverObject, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId)), false);

        /// <summary>
        /// Creates the object and its first version data in one call, with the template as the
        /// data; objects reload when the server answers true.
        /// </summary>
        public async Task<bool> CreateServerObjectWithTemplate(SharedFlowServerObject serverObject, string template)
            => await Reloading(caller.Post<bool?>(Api + "CreateServerObjectWithVersionData",
                new SharedFlowServerObjectWithData { SharedFlowServerObject = serverObject, Data = template }), false).ConfigureAwait(false) == true;

        public async Task<SharedFlowServerObjectVersion> CreateNewObjectVersion(SharedFlowServerObject serverObject, Guid versionIdentifier, Guid sourceVersionIdentifier, bool force)
        {
            // Guid.Empty as identifier is replaced by a freshly generated one.
            var version = await caller.Get<SharedFlowServerObjectVersion>(Api + "CreateServerObjectVersion",
                Param("ADMIN_SERVER_OBJECT_ID", serverObject.Identifier),
                Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier == Guid.Empty ? Guid.NewGuid() : versionIdentifier),
                Param("ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID", sourceVersionIdentifier),
                Param("ADMIN_FORCE_CREATE_VERSION", force)).ConfigureAwait(false);
            // Reloads silently whatever the server returned, so the new version shows up in the
            // loaded list.
            await ReloadOnlyServerObjects(true).ConfigureAwait(false);
            return version;
        }

        public async Task<bool?> SaveServerObjectDataToVersion(SharedFlowServerVersionData versionData, bool reload = true)
        {
            // The cached data is dropped before the save, so a later read fetches the saved data.
            InvalidateWorkflowCache(versionData.VersionIdentifier);
            var result = await caller.Post<bool?>(Api + "SaveServerObjectVersionData", versionData).ConfigureAwait(false);
            // The reload runs whatever the result; pass false to save without refreshing the
            // lists.
            if (reload)
            {
                await ReloadOnlyServerObjects(true).ConfigureAwait(false);
            }

            return result;
        }

        public async Task<bool?> SilentSaveServerObjectDataToVersion(SharedFlowServerVersionData versionData)
        {
            InvalidateWorkflowCache(versionData.VersionIdentifier);
            try
            {
                // No reload here; a user-message failure gives null, and any other exception still
                // reaches the caller.
                return await caller.Post<bool?>(Api + "SaveServerObjectVersionData", versionData).ConfigureAwait(false);
            }
            catch (FlowClientUserMessageException)
            {
                return null;
            }
        }

        public async Task<bool> SaveVersionMetaData(SharedFlowServerObjectVersion version) => await Reloading(caller.Post<bool?>(Api + "SaveServerObjectVersionMetaData", version), false).ConfigureAwait(false) == true;

        public async Task<SharedFlowServerObjectVersion> CommitCurrentVersion(Guid versionIdentifier, string message)
        {
            // A null message is sent as an empty string; objects reload afterwards whatever the
            // answer.
            var version = await caller.Get<SharedFlowServerObjectVersion>(Api + "CommitServerObjectVersion",
                Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier), Param("ADMIN_COMMIT_MESSAGE", message ?? "")).ConfigureAwait(false);
            await ReloadOnlyServerObjects(true).ConfigureAwait(false);
            return version;
        }

        public Task<bool?> RevertCurrentVersion(Guid versionIdentifier)
        {
            InvalidateWorkflowCache(versionIdentifier);
            // The cache is dropped first; objects reload only when the revert returns true.
            return Reloading(caller.Get<bool?>(Api + "RevertServerObjectVersion", Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)), false);
        }

        public async Task<bool> Publish(SharedFlowServerObjectVersion version, SharedDesignerWorkflowHeader header, string workflowData, string connectorTaskData)
        {
            // The publication message is the version's commit message, so version must not be
            // null.
            var publication = new SharedFlowServerObjectPublication
            {
                PublishMessage = version.CommittMessageOrNull,
                WorkflowHeader = header,
                SerializedWorkflow = workflowData,
                SerializedConnectorTaskCollection = connectorTaskData
            };
            // No reload after publishing.
            return await caller.Post<bool?>(Api + "PublishServerObject", publication).ConfigureAwait(false) == true;
        }

        /// <summary>
        /// Objects reload only when the server answers true.
        /// </summary>
        public async Task<bool> Unpublish(SharedFlowServerObjectVersion version)
            => await Reloading(caller.Get<bool?>(Api + "UnpublishServerObject", Param("ADMIN_SERVER_OBJECT_VERSION_ID", version.VersionIdentifier)), false).ConfigureAwait(false) == true;

        /// <summary>Distributes the version (with its note) and then its data, so subscribers can fetch it.</summary>
        public async Task<bool> ShareVersion(Guid serverObjectIdentifier, Guid versionIdentifier, string comment, byte[] content)
        {
            // Two steps: the version and its comment first, then the content, which is sent only
            // when the first step returned true; otherwise false comes back.
            var distributed = await caller.Post<bool?>(Api + "DistributeVersion", comment ?? "",
                Param("ADMIN_SERVER_OBJECT_ID", serverObjectIdentifier), Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)).ConfigureAwait(false);
            if (distributed != true)
            {
                return false;
            }

            // Writes the whole byte array to the request stream in one write.
            return await caller.PostData<bool?>(Api + "DistributeVersionData", s => s.WriteAsync(content, 0, content.Length), Param("ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier)).ConfigureAwait(false) == true;
        }

        public Task<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(Guid serverObjectIdentifier)
            => caller.Get<SharedFlowServerObjectScheduleConfiguration>(Api + "GetScheduleConfiguration", Param("ADMIN_SERVER_OBJECT_ID", serverObjectIdentifier));

        public Task<bool?> SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration configuration)
            => caller.Post<bool?>(Api + "SaveScheduleConfiguration", configuration);

        public Task<List<SharedEventConfiguration>> GetEventConfigurations() => caller.Get<List<SharedEventConfiguration>>(Api + "GetEventConfigurations");
        public Task<List<SharedRoleTree>> GetRoleTrees() => caller.Get<List<SharedRoleTree>>(Api + "GetRoleTress");
        public Task<IEnumerable<SharedUserProfile>> GetPublicUsers() => caller.Get<IEnumerable<SharedUserProfile>>(Api + "GetUsersByType", Param("USER_TYPE", SharedUserType.Public));

        /// <summary>
        /// The packed task XML is sent as the text body; the connector identity and the source
        /// version go as parameters.
        /// </summary>
        public Task<SharedConnectorTaskMigrationResults> MigrateConnectorTaskAsync(Guid connectorId, string packedTaskXml, string fromVersion)
            => caller.PostText<SharedConnectorTaskMigrationResults>("api/WorkflowAdmin/WorkflowMigrateConnectorServiceTask", packedTaskXml,
                Param("CONNECTOR_ID", connectorId), Param("CONNECTOR_TASK_MIGRATE_FROM_VERSION", fromVersion));

        /// <summary>
        /// Runs one connector task on the server as an ad-hoc task (WorkflowAdminExecuteAdHocConnectorTask): the task
        /// definition travels with the call, as a test bench version is not saved on the server. The task and the arguments
        /// are packed with the client's formatter; treasures of the result are opened through <paramref name="treasurer"/>.
        /// </summary>
        public async Task<ITrinketSpace> ExecuteConnectorTaskAsync(Guid workflowIdentity, Guid workflowVersion, string designerLabel, ConnectorTask task,
            TrinketDictionary arguments, ITreasurer treasurer)
        {
            // The client's formatter, writer and resolvers pack both the task and the arguments,
            // with the treasurer pushed onto the same context.
            var context = caller.FlowSession.FlowClient.ClientContext;
            var packing = new PackingContext(context.Formatter, context.Writer, context.TypeResolver, context.TypeConverterResolver).Push(treasurer);
            var request = new SharedAdHocConnectorTask
            {
                WorkflowId = workflowIdentity,
                WorkflowVersion = workflowVersion,
                DesignerLabel = designerLabel,
                PackedConnectorTask = new PackedContent(await packing.PackAndWrite(task).ConfigureAwait(false)),
                PackedArguments = new PackedContent(await packing.PackAndWrite(arguments).ConfigureAwait(false))
            };
            // A null response or one without data gives an empty TrinketDictionary; otherwise the
            // data is unpacked with the same context, so its treasures go through the treasurer.
            var result = await caller.Post<PackedContent>(Api + "ExecuteAdHocConnectorTask", request).ConfigureAwait(false);
            return result?.Data == null ? new TrinketDictionary() : await packing.ReadAndUnpack<TrinketDictionary>(result.Data).ConfigureAwait(false);
        }

        /// <summary>
        /// Awaits the change and refreshes the lists only on true. False or null leave them as they
        /// are, and an exception from the change skips the reload. Reloads are silent, with folders
        /// before objects when withFolders is set.
        /// </summary>
        private async Task<bool?> Reloading(Task<bool?> change, bool withFolders)
        {
            var result = await change.ConfigureAwait(false);
            if (result == true)
            {
                if (withFolders)
                {
                    await ReloadServerFolders(true).ConfigureAwait(false);
                }

                await ReloadOnlyServerObjects(true).ConfigureAwait(false);
            }

            return result;
        }
    }
}
