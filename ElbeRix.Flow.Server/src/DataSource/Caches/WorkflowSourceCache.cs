/*
 * Puts four CacheManager stores in front of another IWorkflowSource, covering headers by version,
 * headers by identity, publications and serialized workflow data. All of them hold strings:
 * objects are stored as JSON from JsonDotNetSerializer and deserialized on every read. Keyed reads
 * go through GetOrAddOrNull with a factory that queries the wrapped source. Writes go to the
 * source first and are then put into the cache. Inserting and deleting a header take a
 * ReaderWriterLockSlim, so the two header caches change together. List queries and connector tasks
 * pass straight through.
 */
using CacheManager.Core;
using Elberix.Framework.Caching;
using Elberix.Framework.Caching.Extensions;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.DataSource.Caches;

public class WorkflowSourceCache : IWorkflowSource
{
    private readonly ICacheManager<string> _serializedWorkflowDataCache;
    private readonly ICacheManager<string> _workflowHeaderByVersionCache;
    private readonly ICacheManager<string> _workflowHeaderByIdentityCache;
    private readonly ICacheManager<string> _serverWorkflowPublicationCache;
    private readonly IWorkflowSource _workflowSource;
    private readonly ISerializer _serializer;

    /// <summary>
    /// This lock is taken only by InsertOrReplaceWorkflowHeader and DeleteWorkflowHeader.
    /// </summary>
    private readonly ReaderWriterLockSlim _doubleLock = new ReaderWriterLockSlim();

    public WorkflowSourceCache(ICacheSettings cacheSettings, IWorkflowSource workflowSource)
    {
        _workflowSource = workflowSource;

        // The stores are separate instances, so the same Guid string can key an entry in several
        // of them without collision.
        _serializedWorkflowDataCache = new CacheManagerFactory<string>(cacheSettings).Create();
        _serverWorkflowPublicationCache = new CacheManagerFactory<string>(cacheSettings).Create();
        _workflowHeaderByVersionCache = new CacheManagerFactory<string>(cacheSettings).Create();
        _workflowHeaderByIdentityCache = new CacheManagerFactory<string>(cacheSettings).Create();

        _serializer = new JsonDotNetSerializer();
    }

    public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeaders() =>
        _workflowSource.GetSharedWorkflowHeaders();

    /// <summary>
    /// On a miss, the factory serializes whatever the source returns for this version. The cached
    /// string is then deserialized into the returned header.
    /// </summary>
    public SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByVersionOrNull(Guid version) =>
        _serializer.Deserialize<SharedDesignerWorkflowHeader>(
            _workflowHeaderByVersionCache.GetOrAddOrNull(version,
                id => _serializer.Serialize(_workflowSource.GetSharedWorkflowHeaderByVersionOrNull(id))));

    public SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByIdentityOrNull(Guid identity) =>
        _serializer.Deserialize<SharedDesignerWorkflowHeader>(
            _workflowHeaderByIdentityCache.GetOrAddOrNull(identity,
                id => _serializer.Serialize(_workflowSource.GetSharedWorkflowHeaderByIdentityOrNull(id))));

    public ServerWorkflowPublication? GetWorkflowPublicationByVersionOrNull(Guid version) =>
        _serializer.Deserialize<ServerWorkflowPublication>(
            _serverWorkflowPublicationCache.GetOrAddOrNull(version,
                id => _serializer.Serialize(_workflowSource.GetWorkflowPublicationByVersionOrNull(id))));

    public void InsertOrReplaceWorkflowHeader(SharedDesignerWorkflowHeader sharedWorkflowHeader)
    {
        try
        {
            // The caches are filled after the source write, so if the source throws, nothing
            // is cached.
            _doubleLock.EnterWriteLock();
            // The write lock is held across the source write and both Puts, so a delete cannot run
            // between the two cache updates.
            _workflowSource.InsertOrReplaceWorkflowHeader(sharedWorkflowHeader);
            _workflowHeaderByVersionCache.Put(sharedWorkflowHeader.Version.ToString(),
                _serializer.Serialize(sharedWorkflowHeader));
            _workflowHeaderByIdentityCache.Put(sharedWorkflowHeader.Identity.ToString(),
                _serializer.Serialize(sharedWorkflowHeader));
        }
        finally
        {
            _doubleLock.ExitWriteLock();
        }
    }

    public void DeleteWorkflowHeader(Guid versionIdentifier)
    {
        try
        {
            // An upgradeable read lock lets only one thread read the cached header before
            // upgrading to the write lock below.
            _doubleLock.EnterUpgradeableReadLock();
            // The argument is looked up as a version key. Both entries are removed using the
            // keys stored in the cached header, so the by-identity entry goes too.
            var workflow = _serializer.Deserialize<SharedDesignerWorkflowHeader>(
                _workflowHeaderByVersionCache.Get(versionIdentifier.ToString()));
            _doubleLock.EnterWriteLock();
            // If the header is not cached by version, no cache entry is removed, but the source
            // delete still runs.
            if(workflow != null)
            {
                _workflowHeaderByVersionCache.Remove(workflow.Version.ToString());
                _workflowHeaderByIdentityCache.Remove(workflow.Identity.ToString());
            }
            _workflowSource.DeleteWorkflowHeader(versionIdentifier);
        }
        finally
        {
            // The write lock may not be held if the Get or the deserialization threw before the
            // upgrade. It must be released before the upgradeable lock it was taken from.
            if(_doubleLock.IsWriteLockHeld)
                _doubleLock.ExitWriteLock();
            _doubleLock.ExitUpgradeableReadLock();
        }
    }

    public void InsertOrReplaceWorkflowPublication(ServerWorkflowPublication workflowPublication)
    {
        // Publications are written without the lock and cached only after the source write
        // returns.
        _workflowSource.InsertOrReplaceWorkflowPublication(workflowPublication);
        _serverWorkflowPublicationCache.Put(workflowPublication.Version.ToString(),
            _serializer.Serialize(workflowPublication));
    }

    public async ValueTask SaveSerializedWorkflowData(Guid workflowVersionId, string serializedWorkflow)
    {
        await _workflowSource.SaveSerializedWorkflowData(workflowVersionId, serializedWorkflow);
        // The save is awaited first, so a failed save leaves the cache unchanged.
        _serializedWorkflowDataCache.Put(workflowVersionId.ToString(), serializedWorkflow);
    }

    /// <summary>
    /// Connector tasks are never cached, in either direction.
    /// </summary>
    public ValueTask SaveSerializedConnectorTasks(Guid workflowVersionId, string serializedConnectorTasks)
    {
        return _workflowSource.SaveSerializedConnectorTasks(workflowVersionId, serializedConnectorTasks);
    }

    /// <summary>
    /// The workflow data is already a string, so it is cached as is, without a serializer round
    /// trip.
    /// </summary>
    public ValueTask<string?> GetSerializedWorkflowDataOrNull(Guid workflowVersionId)
        => _serializedWorkflowDataCache.GetOrAddOrNullAsync(workflowVersionId,
            id => _workflowSource.GetSerializedWorkflowDataOrNull(id));

    public ValueTask<string?> GetSerializedConnectorTasksOrNull(Guid workflowVersionId)
        => _workflowSource.GetSerializedConnectorTasksOrNull(workflowVersionId);

    public List<ServerWorkflowPublication> GetWorkflowPublications()
        => _workflowSource.GetWorkflowPublications();

    public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeadersByIdentities(List<Guid> identities)
        => _workflowSource.GetSharedWorkflowHeadersByIdentities(identities);

    /// <summary>
    /// Only the four caches are cleared, without taking the lock, and the wrapped source is
    /// untouched.
    /// </summary>
    public void Reset()
    {
        _serializedWorkflowDataCache.Clear();
        _serverWorkflowPublicationCache.Clear();
        _workflowHeaderByVersionCache.Clear();
        _workflowHeaderByIdentityCache.Clear();
    }
}
