/*
 * Keeps server objects, their versions, folders, schedules, distributed versions and short-name
 * counters as documents, and keeps version data and distributed version data in two vaults.
 * Versions and distributed versions are owned by their server object's identifier, so per-object
 * queries and deletions go through ByOwner. A version's data entry is named by
 * FlowServerObjectVersionFileName of its identifier, while distributed data uses the plain Guid
 * text. Synchronous members that reach the vaults block on their ValueTasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Server objects, their versions (owned by the object), folders, schedules, distributed versions and
    /// short-name counters as documents; version data and distributed version data as vault entries named
    /// by the version's file name (see FlowServerObjectVersionFileName).
    /// </summary>
    public class CrudFlowServerObjectSource : IFlowServerObjectSource
    {
        internal const string Object = "ServerObject", Version = "ObjectVersion", Folder = "ServerFolder", Schedule = "Schedule",
            Distributed = "DistributedVersion", Counter = "AppShortNameCounter";
        private readonly DocumentStore _store;
        private readonly VaultContainer _vaults;

        public CrudFlowServerObjectSource(DocumentStore store, VaultContainer vaults)
        {
            _store = store;
            _vaults = vaults;
        }

        /// <summary>
        /// A ValueTask that has already finished is read directly; otherwise it is turned into a
        /// Task and the caller blocks until it completes.
        /// </summary>
        private static T Wait<T>(ValueTask<T> task) => task.IsCompleted ? task.Result : task.AsTask().GetAwaiter().GetResult();

        public List<ServerFlowObject> GetFlowServerObjectsByIds(IEnumerable<Guid> identities, bool withArchive = false)
        {
            // Identities are matched as Guid text against every stored object, including archived
            // ones when asked.
            var wanted = new HashSet<string>(identities.Select(i => i.ToString()));
            return GetFlowServerObjects(withArchive).Where(o => wanted.Contains(o.Identifier.ToString())).ToList();
        }

        public ServerFlowObject? GetFlowServerObjectOrNull(Guid objectIdentity) => _store.Get<ServerFlowObject>(Object, objectIdentity.ToString());

        public List<ServerFlowObject> GetFlowServerObjects(bool withArchive = false) => _store.All<ServerFlowObject>(Object, withArchive);

        /// <summary>
        /// Creating and updating are the same write, keyed by the object's identifier and stored
        /// with no owner.
        /// </summary>
        public void CreateFlowServerObject(ServerFlowObject serverFlowObject) => UpdateServerObject(serverFlowObject);

        public void UpdateServerObject(ServerFlowObject serverFlowObject) => _store.Put(Object, serverFlowObject.Identifier.ToString(), serverFlowObject);

        public void UpdateServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects)
        {
            foreach (var serverFlowObject in serverFlowObjects)
                UpdateServerObject(serverFlowObject);
        }

        /// <summary>
        /// Blocks until the vault has produced a disk path for the version's data entry.
        /// </summary>
        public string GetFlowServerObjectDataFilePath(Guid dataVersionIdentifier)
            => Wait(_vaults.ObjectData.GetDiskPath(dataVersionIdentifier.FlowServerObjectVersionFileName(), true).GetPath());

        public SharedFlowServerObjectScheduleConfiguration? GetScheduleConfiguration(Guid serverObjectIdentifier)
            => _store.Get<SharedFlowServerObjectScheduleConfiguration>(Schedule, serverObjectIdentifier.ToString());

        public void SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration config)
            => _store.Put(Schedule, config.ServerObjectIdentifier.ToString(), config);

        public IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations() => _store.All<SharedFlowServerObjectScheduleConfiguration>(Schedule);

        /// <summary>
        /// Does nothing when no schedule is stored for the object.
        /// </summary>
        public void UpdateWorkflowScheduleStatus(Guid serverObjectIdentifier, string status)
        {
            if (GetScheduleConfiguration(serverObjectIdentifier) is SharedFlowServerObjectScheduleConfiguration config)
            {
                config.Status = status;
                SaveScheduleConfiguration(config);
            }
        }

        public SharedFlowServerObjectVersion? GetFlowServerObjectVersionOrNull(Guid versionIdentity) => _store.Get<SharedFlowServerObjectVersion>(Version, versionIdentity.ToString());

        public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(bool withArchive = false) => _store.All<SharedFlowServerObjectVersion>(Version, withArchive);

        public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersionsByIds(IEnumerable<Guid> identities, bool withArchive = false)
        {
            var wanted = new HashSet<Guid>(identities);
            return GetFlowServerObjectVersions(withArchive).Where(v => wanted.Contains(v.VersionIdentifier)).ToList();
        }

        /// <summary>The object's versions, newest first; TotalCount counts archived ones too.</summary>
        public SharedArchivableQueryResult<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(Guid objectIdentity, bool withArchive)
        {
            // TotalCount comes from a second query through GetFlowServerObjectVersionsCount, which
            // does not pass withArchive, so it can differ from the number of versions in
            // QueryResult.
            var all = _store.ByOwner<SharedFlowServerObjectVersion>(Version, objectIdentity.ToString(), withArchive).OrderByDescending(v => v.VersionNumber).ToList();
            return new SharedArchivableQueryResult<SharedFlowServerObjectVersion> { QueryResult = all, TotalCount = GetFlowServerObjectVersionsCount(objectIdentity) };
        }

        public int GetFlowServerObjectVersionsCount(Guid objectIdentity) => _store.ByOwner<SharedFlowServerObjectVersion>(Version, objectIdentity.ToString()).Count;

        /// <summary>
        /// Removes only the version document and leaves its vault data;
        /// DeleteFlowServerObjectDataAndVersion removes both.
        /// </summary>
        public void DeleteFlowServerObjectVersion(Guid versionIdentifier) => _store.Delete(Version, versionIdentifier.ToString());

        public void DeleteFlowServerObjectDataAndVersion(SharedFlowServerObjectVersion version)
        {
            // The data entry, when present, is deleted first while the caller blocks; the document
            // follows.
            if (HasFlowServerObjectData(version.VersionIdentifier))
                _vaults.ObjectData.DeleteEntry(version.VersionIdentifier.FlowServerObjectVersionFileName()).AsTask().GetAwaiter().GetResult();
            DeleteFlowServerObjectVersion(version.VersionIdentifier);
        }

        /// <summary>
        /// Among the versions marked active, the one with the highest VersionNumber wins; the
        /// result is null when none is active.
        /// </summary>
        public SharedFlowServerObjectVersion? GetActiveServerObjectVersionOrNull(Guid objectIdentity)
            => _store.ByOwner<SharedFlowServerObjectVersion>(Version, objectIdentity.ToString()).Where(v => v.IsActiveVersion).OrderByDescending(v => v.VersionNumber).FirstOrDefault();

        /// <summary>
        /// The server object identifier is stored as owner, which the per-object version queries
        /// and DeleteServerObjects rely on.
        /// </summary>
        public void InsertOrReplaceFlowServerObjectVersion(SharedFlowServerObjectVersion sharedFlowServerObjectVersion)
            => _store.Put(Version, sharedFlowServerObjectVersion.VersionIdentifier.ToString(), sharedFlowServerObjectVersion, sharedFlowServerObjectVersion.ServerObjectIdentifier.ToString());

        public void UpdateFlowServerObjectVersion(SharedFlowServerObjectVersion version) => InsertOrReplaceFlowServerObjectVersion(version);

        public void UpdateFlowServerObjectVersions(IEnumerable<SharedFlowServerObjectVersion> versions)
        {
            foreach (var version in versions)
                InsertOrReplaceFlowServerObjectVersion(version);
        }

        public List<SharedFlowServerFolder> GetFlowServerFolders(bool withArchive = false) => _store.All<SharedFlowServerFolder>(Folder, withArchive);

        public void SaveFlowServerFolder(SharedFlowServerFolder serverFlowFolder) => _store.Put(Folder, serverFlowFolder.Identifier.ToString(), serverFlowFolder);

        public void DeleteFlowServerFolders(IEnumerable<SharedFlowServerFolder> serverFlowFolders)
        {
            foreach (var folder in serverFlowFolders)
                _store.Delete(Folder, folder.Identifier.ToString());
        }

        public SharedFlowServerFolder? GetFlowServerFolderById(Guid appPackFolderId) => _store.Get<SharedFlowServerFolder>(Folder, appPackFolderId.ToString());

        public SharedDistributedVersion? GetDistributedVersionOrNull(Guid distributedVersionId) => _store.Get<SharedDistributedVersion>(Distributed, distributedVersionId.ToString());

        public void InsertOrReplaceDistributedVersion(SharedDistributedVersion distributedVersion)
            => _store.Put(Distributed, distributedVersion.VersionIdentifier.ToString(), distributedVersion, distributedVersion.ServerObjectIdentifier.ToString());

        public List<SharedDistributedVersion> GetDistributedVersions() => _store.All<SharedDistributedVersion>(Distributed);

        public List<SharedDistributedVersion> GetDistributedVersions(Guid serverObjectIdentifier) => _store.ByOwner<SharedDistributedVersion>(Distributed, serverObjectIdentifier.ToString());

        /// <summary>
        /// Distributed data is named by the plain Guid text, not by FlowServerObjectVersionFileName
        /// as object data is.
        /// </summary>
        public ValueTask SaveDistributedVersionData(Guid distributedVersionId, Func<Stream, ValueTask> writer)
            => _vaults.DistributedVersionData.WriteEntry(distributedVersionId.ToString(), writer);

        /// <summary>
        /// Blocks until the vault hands back the stream.
        /// </summary>
        public Stream ReadDistributedVersionData(Guid distributedVersionId) => Wait(_vaults.DistributedVersionData.ReadEntry(distributedVersionId.ToString()));

        /// <summary>
        /// Names are upper-cased invariantly on both read and save, so "abc" and "ABC" share one
        /// counter.
        /// </summary>
        public ServerAppShortNameCounter? GetServerAppShortNameCounterOrNull(string appShortName) => _store.Get<ServerAppShortNameCounter>(Counter, appShortName.ToUpperInvariant());

        public void SaveServerAppShortNameCounter(ServerAppShortNameCounter appShortNameCounter)
            => _store.Put(Counter, appShortNameCounter.AppShortName.ToUpperInvariant(), appShortNameCounter);

        public IEnumerable<ServerAppShortNameCounter> GetServerAppShortNameCounters() => _store.All<ServerAppShortNameCounter>(Counter);

        /// <summary>Deletes the objects with their versions, version data and schedules.</summary>
        public void DeleteServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects)
        {
            // ToList takes a snapshot first, so the input is enumerated once even if it is a lazy
            // query over the store.
            foreach (var serverFlowObject in serverFlowObjects.ToList())
            {
                var id = serverFlowObject.Identifier.ToString();
                // For each object, its versions and their data go first, then the schedule, then
                // the object document itself.
                foreach (var version in _store.ByOwner<SharedFlowServerObjectVersion>(Version, id))
                    DeleteFlowServerObjectDataAndVersion(version);
                _store.Delete(Schedule, id);
                _store.Delete(Object, id);
            }
        }

        public void DeleteFlowServerObjectScheduleConfiguration(Guid identifier) => _store.Delete(Schedule, identifier.ToString());

        /// <summary>
        /// Identifiers with no stored folder are dropped, so the result can be shorter than the
        /// input.
        /// </summary>
        public List<SharedFlowServerFolder> GetApplicationPackageFolders(List<Guid> appPackFoldersIds)
            => appPackFoldersIds.Select(GetFlowServerFolderById).Where(f => f != null).ToList()!;

        public bool HasFlowServerObjectData(Guid dataVersionIdentifier) => _vaults.ObjectData.ContainsEntry(dataVersionIdentifier.FlowServerObjectVersionFileName());

        public Stream ReadFlowServerObjectData(Guid dataVersionIdentifier) => Wait(_vaults.ObjectData.ReadEntry(dataVersionIdentifier.FlowServerObjectVersionFileName()));

        public ValueTask WriteFlowServerObjectData(Guid dataVersionIdentifier, Func<Stream, ValueTask> writer)
            => _vaults.ObjectData.WriteEntry(dataVersionIdentifier.FlowServerObjectVersionFileName(), writer);

        /// <summary>Each version with data is read and written back through the writer (id, input, output).</summary>
        public async ValueTask ProcessFlowServerObjectData(IEnumerable<Guid> versions, Func<Guid, Stream, Stream, ValueTask> writer)
        {
            // Only versions that have a data entry are processed; the rest are skipped without
            // notice.
            foreach (var version in versions.Where(HasFlowServerObjectData).ToList())
            {
                // The stored data is copied into memory in full before WriteEntry replaces the
                // same entry, so the writer never reads from the entry being written.
                var input = new MemoryStream();
                using (var stored = ReadFlowServerObjectData(version))
                    await stored.CopyToAsync(input);
                // Rewound so the writer reads the copy from its start.
                input.Position = 0;
                // The writer gets the version id, the in-memory copy to read and the vault's
                // output stream to fill.
                await WriteFlowServerObjectData(version, output => writer(version, input, output));
            }
        }

        /// <summary>
        /// Archived objects are included, and an object without metadata counts as not deleted;
        /// each kept object costs one version query.
        /// </summary>
        public IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>> GetNonDeletedObjectsAndVersions()
            => GetFlowServerObjects(true).Where(o => o.Metadata == null || !o.Metadata.Deleted)
                .Select(o => new KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>(o, _store.ByOwner<SharedFlowServerObjectVersion>(Version, o.Identifier.ToString())))
                .ToList();

        /// <summary>
        /// Counts include archived versions; objects without any version have no entry in the
        /// dictionary.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> GetTotalVersionCounts()
            => GetFlowServerObjectVersions(true).GroupBy(v => v.ServerObjectIdentifier).ToDictionary(g => g.Key, g => g.Count());
    }
}
