using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CacheManager.Core;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using Elberix.Framework.Caching.Extensions;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
namespace ElbeRix.Flow.Server.DataSource.Caches;

/// <summary>
/// Decorator over another IFlowServerObjectSource that keeps some read results in caches and drops
/// or rewrites them when the matching write goes through it. Single server objects, single schedule
/// configurations and active versions are cached as serialized strings, the full schedule list as a
/// list object, and version counts in a local dictionary. Every other member passes straight to the
/// wrapped source.
/// </summary>
public class FlowServerObjectSourceCache : IFlowServerObjectSource {
	/// <summary>
	/// Turns objects into the strings stored in the three string caches and back into objects on
	/// each cached read.
	/// </summary>
	private readonly ISerializer serializer;
	
	private readonly IFlowServerObjectSource source;
	private readonly ICacheManager<string> activeVersionCache;
	private readonly ICacheManager<string> serverObjectCache;
	private readonly ICacheManager<string> scheduleConfigurationCache;
	/// <summary>
	/// Holds one entry only, under ALL_SCHEDULES_KEY: the full schedule list as a list object
	/// rather than a serialized string.
	/// </summary>
	private readonly ICacheManager<IReadOnlyCollection<SharedFlowServerObjectScheduleConfiguration>> allSchedulesCache;
	/// <summary>
	/// In-process dictionary that does not use the cache settings; its entries stay until an insert
	/// for that object or one of the clearing methods removes them.
	/// </summary>
	private readonly ConcurrentDictionary<Guid, int> versionCountCache;
	private const string ALL_SCHEDULES_KEY = "allschedules";

	/// <summary>
	/// Each cache is built by its own factory call from the same settings, so they can be cleared
	/// one at a time.
	/// </summary>
	public FlowServerObjectSourceCache(ICacheSettings cacheSettings, IFlowServerObjectSource source) {
		activeVersionCache = new CacheManagerFactory<string>(cacheSettings).Create();
		serverObjectCache = new CacheManagerFactory<string>(cacheSettings).Create();
		scheduleConfigurationCache = new CacheManagerFactory<string>(cacheSettings).Create();
		allSchedulesCache = new CacheManagerFactory<IReadOnlyCollection<SharedFlowServerObjectScheduleConfiguration>>(cacheSettings).Create();
		versionCountCache = new ConcurrentDictionary<Guid, int>();
		serializer = new JsonDotNetSerializer();

		this.source = source;
	}

	public List<ServerFlowObject> GetFlowServerObjectsByIds(IEnumerable<Guid> identities, bool withArchive = false) {
		return source.GetFlowServerObjectsByIds(identities, withArchive);
	}

	public ServerFlowObject? GetFlowServerObjectOrNull(Guid objectIdentity) {
		// On a cache miss the source lookup is serialized and stored under the identity; the
		// stored string is then deserialized for the caller.
		return serializer.Deserialize<ServerFlowObject>(serverObjectCache.GetOrAddOrNull(objectIdentity, id => serializer.Serialize(source.GetFlowServerObjectOrNull(id))));
	}

	public List<ServerFlowObject> GetFlowServerObjects(bool withArchive = false) {
		return source.GetFlowServerObjects(withArchive);
	}

	public void CreateFlowServerObject(ServerFlowObject serverFlowObject) {
		source.CreateFlowServerObject(serverFlowObject);
		// The source is written first, so if it throws, the cache is left as it was; the cache
		// then takes the new object under its identifier string.
		serverObjectCache.Put(serverFlowObject.Identifier.ToString(), serializer.Serialize(serverFlowObject));
	}

	public void UpdateServerObject(ServerFlowObject serverFlowObject) {
		source.UpdateServerObject(serverFlowObject);
		serverObjectCache.Put(serverFlowObject.Identifier.ToString(), serializer.Serialize(serverFlowObject));
	}

	/// <summary>
	///     Bulk update of server objects
	///     Updates are done by Identifier for each object
	/// </summary>
	/// <param name="serverFlowObjects">list of objects to update</param>
	public void UpdateServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects) {
		// Keying by identifier string makes duplicate identifiers throw from ToDictionary before
		// anything reaches the source.
		Dictionary<string, ServerFlowObject> objects = serverFlowObjects.ToDictionary(x => x.Identifier.ToString(), x => x);

		source.UpdateServerObjects(objects.Values);
		// Cache entries are overwritten only after the bulk source update returns.
		objects.Each(itm => serverObjectCache.Put(itm.Value.Identifier.ToString(), serializer.Serialize(itm.Value)));
	}

	public string GetFlowServerObjectDataFilePath(Guid dataVersionIdentifier) {
		return source.GetFlowServerObjectDataFilePath(dataVersionIdentifier);
	}

	public SharedFlowServerObjectScheduleConfiguration? GetScheduleConfiguration(Guid serverObjectIdentifier) {
		// Same read-through pattern as GetFlowServerObjectOrNull, keyed by the server object
		// identifier.
		return serializer.Deserialize<SharedFlowServerObjectScheduleConfiguration>(scheduleConfigurationCache.GetOrAddOrNull(serverObjectIdentifier, id => serializer.Serialize(source.GetScheduleConfiguration(id))));
	}

	public void SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration config) {
		// It's fine to clear the whole cache here since the number of schedules is relatively small
		allSchedulesCache.Remove(ALL_SCHEDULES_KEY);
		// The list entry is removed before the save, so a read that follows the save loads a fresh
		// list from the source.
		source.SaveScheduleConfiguration(config);
		scheduleConfigurationCache.Put(config.ServerObjectIdentifier.ToString(), serializer.Serialize(config));
	}

	public IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations() {
		// ToList reads the source sequence once; the same list instance is handed to every caller
		// until the entry is removed.
		return allSchedulesCache.GetOrAdd(ALL_SCHEDULES_KEY, _ => source.GetScheduleConfigurations().ToList());
	}

	public void UpdateWorkflowScheduleStatus(Guid serverObjectIdentifier, string status) {
		// Reads through the cache and saves through SaveScheduleConfiguration, so both schedule
		// caches are updated along with the source.
		var config = GetScheduleConfiguration(serverObjectIdentifier);
		config!.Status = status;
		SaveScheduleConfiguration(config);
	}

	public SharedFlowServerObjectVersion? GetFlowServerObjectVersionOrNull(Guid versionIdentity) {
		return source.GetFlowServerObjectVersionOrNull(versionIdentity);
	}

	public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(bool withArchive = false) {
		return source.GetFlowServerObjectVersions(withArchive);
	}

	public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersionsByIds(IEnumerable<Guid> identities, bool withArchive = false) {
		return source.GetFlowServerObjectVersionsByIds(identities, withArchive);
	}

	public SharedArchivableQueryResult<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(Guid objectIdentity, bool withArchive) {
		return source.GetFlowServerObjectVersions(objectIdentity, withArchive);
	}

	public int GetFlowServerObjectVersionsCount(Guid objectIdentity) {
		// The first call for an object asks the source; later calls return the stored count until
		// it is invalidated.
		return versionCountCache.GetOrAdd(objectIdentity, id => source.GetFlowServerObjectVersionsCount(id));
	}

	public void DeleteFlowServerObjectVersion(Guid versionIdentifier) {
		// Only a version id is known here, not its owning object, so every count and every active
		// version is dropped.
		ClearVersionsCaches();
		source.DeleteFlowServerObjectVersion(versionIdentifier);
	}

	public void DeleteFlowServerObjectDataAndVersion(SharedFlowServerObjectVersion version) {
		ClearVersionsCaches();
		source.DeleteFlowServerObjectDataAndVersion(version);
	}

	/// <summary>
	/// Read-through cache of each object's active version, stored as a serialized string keyed by
	/// object identity.
	/// </summary>
	public SharedFlowServerObjectVersion? GetActiveServerObjectVersionOrNull(Guid objectIdentity) {
		return serializer.Deserialize<SharedFlowServerObjectVersion>(activeVersionCache.GetOrAddOrNull(objectIdentity, id => serializer.Serialize(source.GetActiveServerObjectVersionOrNull(id))));
	}

	public void InsertOrReplaceFlowServerObjectVersion(SharedFlowServerObjectVersion sharedFlowServerObjectVersion) {
		// Only this object's count is dropped, because inserting or replacing a version can change
		// how many it has.
		versionCountCache.TryRemove(sharedFlowServerObjectVersion.ServerObjectIdentifier, out int _);
		source.InsertOrReplaceFlowServerObjectVersion(sharedFlowServerObjectVersion);

		// In case of version replacement activeness can be toggled
		ActiveVersionCacheRemove(sharedFlowServerObjectVersion.ServerObjectIdentifier);
	}

	public void UpdateFlowServerObjectVersion(SharedFlowServerObjectVersion version) {
		// Editing a version may change which version is active, so that object's cached active
		// version is dropped after the write.
		source.UpdateFlowServerObjectVersion(version);
		ActiveVersionCacheRemove(version.ServerObjectIdentifier);
	}

	public void UpdateFlowServerObjectVersions(IEnumerable<SharedFlowServerObjectVersion> versions) {
		// Copied to an array so that the caller's sequence is enumerated once.
		SharedFlowServerObjectVersion[] versionsArray = versions.ToArray();

		// It's fine to clear the whole cache here since the number of objects in cache is relatively small
		activeVersionCache.Clear();

		// The active-version cache is emptied before this call, so reads that follow it go to the
		// source.
		source.UpdateFlowServerObjectVersions(versionsArray);
	}

	private void ActiveVersionCacheRemove(Guid key) {
		// Uses the Guid's string form, the same key form Put uses in this class.
		activeVersionCache.Remove(key.ToString());
	}

	/// <summary>
	/// Folders, distributed versions and short name counters have no cache here and always go to
	/// the source.
	/// </summary>
	public List<SharedFlowServerFolder> GetFlowServerFolders(bool withArchive = false) {
		return source.GetFlowServerFolders(withArchive);
	}

	public void SaveFlowServerFolder(SharedFlowServerFolder serverFlowFolder) {
		source.SaveFlowServerFolder(serverFlowFolder);
	}

	public void DeleteFlowServerFolders(IEnumerable<SharedFlowServerFolder> serverFlowFolders) {
		source.DeleteFlowServerFolders(serverFlowFolders);
	}

	public SharedFlowServerFolder? GetFlowServerFolderById(Guid appPackFolderId) {
		return source.GetFlowServerFolderById(appPackFolderId);
	}

	public SharedDistributedVersion? GetDistributedVersionOrNull(Guid distributedVersionId) {
		return source.GetDistributedVersionOrNull(distributedVersionId);
	}

	public void InsertOrReplaceDistributedVersion(SharedDistributedVersion distributedVersion) {
		source.InsertOrReplaceDistributedVersion(distributedVersion);
	}

	public List<SharedDistributedVersion> GetDistributedVersions() {
		return source.GetDistributedVersions();
	}

	public List<SharedDistributedVersion> GetDistributedVersions(Guid serverObjectIdentifier) {
		return source.GetDistributedVersions(serverObjectIdentifier);
	}

	/// <summary>
	/// The writer callback is handed to the source untouched, and the returned ValueTask is not
	/// awaited here.
	/// </summary>
	public ValueTask SaveDistributedVersionData(Guid distributedVersionId, Func<Stream, ValueTask> writer) {
		return source.SaveDistributedVersionData(distributedVersionId, writer);
	}

	public Stream ReadDistributedVersionData(Guid distributedVersionId) {
		return source.ReadDistributedVersionData(distributedVersionId);
	}

	public ServerAppShortNameCounter? GetServerAppShortNameCounterOrNull(string appShortName) {
		return source.GetServerAppShortNameCounterOrNull(appShortName);
	}

	public void SaveServerAppShortNameCounter(ServerAppShortNameCounter appShortNameCounter) {
		source.SaveServerAppShortNameCounter(appShortNameCounter);
	}

	public IEnumerable<ServerAppShortNameCounter> GetServerAppShortNameCounters() {
		return source.GetServerAppShortNameCounters();
	}

	/// <summary>
	/// Shared by the version delete paths, Reset and DeleteServerObjects.
	/// </summary>
	private void ClearVersionsCaches() {
		versionCountCache.Clear();
		activeVersionCache.Clear();
	}

	/// <summary>
	/// Empties all five caches without touching the source, so every following read goes to the
	/// source.
	/// </summary>
	public void Reset() {
		ClearVersionsCaches();
		serverObjectCache.Clear();
		scheduleConfigurationCache.Clear();
		allSchedulesCache.Clear();
	}
	/// <summary>
	/// All caches are emptied before the delete, since removing objects can affect versions, counts
	/// and schedules held under many keys.
	/// </summary>
	public void DeleteServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects) {
		ClearVersionsCaches();
		serverObjectCache.Clear();
		scheduleConfigurationCache.Clear();
		allSchedulesCache.Clear();
		source.DeleteServerObjects(serverFlowObjects);
	}

	public void DeleteFlowServerObjectScheduleConfiguration(Guid identifier) {
		// The list is emptied before the source delete and the single entry removed after it.
		allSchedulesCache.Clear();
		source.DeleteFlowServerObjectScheduleConfiguration(identifier);
		scheduleConfigurationCache.Remove(identifier.ToString());
	}

	public List<SharedFlowServerFolder> GetApplicationPackageFolders(List<Guid> appPackFoldersIds) {
		return source.GetApplicationPackageFolders(appPackFoldersIds);
	}

    /// <summary>
    /// Object data streams are never cached; reads and writes go straight to the source.
    /// </summary>
    public bool HasFlowServerObjectData(Guid dataVersionIdentifier) {
        return source.HasFlowServerObjectData(dataVersionIdentifier);
    }

    public Stream ReadFlowServerObjectData(Guid dataVersionIdentifier) {
        return source.ReadFlowServerObjectData(dataVersionIdentifier);
    }

    public ValueTask WriteFlowServerObjectData(Guid dataVersionIdentifier, Func<Stream, ValueTask> writer) {
        return source.WriteFlowServerObjectData(dataVersionIdentifier, writer);
    }

    public ValueTask ProcessFlowServerObjectData(IEnumerable<Guid> versions, Func<Guid, Stream, Stream, ValueTask> writer) {
        return source.ProcessFlowServerObjectData(versions, writer);
    }

    public IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>> GetNonDeletedObjectsAndVersions() {
        return source.GetNonDeletedObjectsAndVersions();
    }

    /// <summary>
    /// Fetched from the source each time and not used to fill versionCountCache.
    /// </summary>
    public IReadOnlyDictionary<Guid, int> GetTotalVersionCounts() {
        return source.GetTotalVersionCounts();
    }
}
