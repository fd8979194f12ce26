/*
 * Wraps another connector task supplier and caches its collections per workflow version. On a
 * cache miss it waits for the inner supplier's result and stores it for later calls.
 */
using System;
using System.Threading.Tasks;
using CacheManager.Core;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class CachingConnectorTaskSupplier : IConnectorTaskSupplier
    {
        private readonly IConnectorTaskSupplier _inner;
        private readonly ICacheManager<ConnectorTaskCollection> _cache;

        public CachingConnectorTaskSupplier(IConnectorTaskSupplier inner, ICacheManager<ConnectorTaskCollection> cache)
        {
            _inner = inner;
            _cache = cache;
        }

        public ValueTask<ConnectorTaskCollection> GetConnectorTaskCollection(Guid workflowVersion)
        {
            // The cache key is the version's string form. The factory runs only on a miss and
            // blocks on a thread-pool task until the inner call finishes. Because of that, the
            // returned ValueTask is always already completed.
            return new ValueTask<ConnectorTaskCollection>(_cache.GetOrAdd(workflowVersion.ToString(),
                _ => Task.Run(() => _inner.GetConnectorTaskCollection(workflowVersion).AsTask())
                    .GetAwaiter()
                    .GetResult()));
        }
    }
}
