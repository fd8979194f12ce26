/*
 * Keeps processes as serialized JSON strings in a cache in front of an IProcessSource. Reads go
 * through the cache and load from the wrapped source on a miss. Writes and removals go to the
 * source first and then update or evict the cache entry keyed by the identity's string form. The
 * process list is read straight from the source, and Reset clears only the cache, never the store.
 */
using System;
using System.Collections.Generic;
using CacheManager.Core;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Elberix.Framework.Caching.Extensions;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;

namespace ElbeRix.Flow.Server.Caches
{
    public class ProcessSourceCache : IProcessSource
    {
        /// <summary>
        /// The wrapped store; it stays the source of truth, and the cache only holds copies of what
        /// it returned or was given.
        /// </summary>
        private readonly IProcessSource processSource;

        /// <summary>
        /// Holds JSON strings, not objects, keyed by the process identity as a string.
        /// </summary>
        private readonly ICacheManager<string> processCache;
        private ISerializer Serializer;

        public ProcessSourceCache(ICacheSettings cacheSettings, IProcessSource processSource)
        {
            this.processSource = processSource;
            this.processCache = new CacheManagerFactory<string>(cacheSettings).Create();
            Serializer = new JsonDotNetSerializer();
        }

        public ServerProcess GetOrNull(Guid identity)
        {
            // Because the cached value is a JSON string, each call deserializes a fresh
            // ServerProcess, so a caller that changes the returned object does not change the
            // cached copy.
            return Serializer.Deserialize<ServerProcess>(processCache.GetOrAddOrNull(identity, id => Serializer.Serialize(processSource.GetOrNull(id))));
        }

        public void InsertOrReplace(ServerProcess process)
        {
            // The store is written before the cache, so if the store throws, Put is never reached
            // and the cache keeps no value the store lacks.
            processSource.InsertOrReplace(process);
            processCache.Put(process.ProcessIdentity.ToString(), Serializer.Serialize(process));
        }

        public List<ServerProcess> GetProcesses()
        {
            // Not cached, so the list always reflects the store, including processes whose single
            // entries are cached.
            return processSource.GetProcesses();
        }

        public void Reset()
        {
            processCache.Clear();
        }

        public void Remove(Guid identity)
        {
            processSource.Remove(identity);
            // Evicts the same string key that InsertOrReplace writes.
            processCache.Remove(identity.ToString());
        }
    }
   
}
