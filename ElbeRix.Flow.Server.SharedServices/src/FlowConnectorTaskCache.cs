/*
 * Caches connector tasks by connector task id in an injected CacheManager cache, using the
 * supplied getter as the factory for an entry; Clear drops every entry at once.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;

    using CacheManager.Core;

    using ElbeRix.Flow.Connector;
    using ElbeRix.Flow.Server.Services;

    using Elberix.Framework.Caching.Extensions;

    public class FlowConnectorTaskCache : IFlowConnectorTaskCache
    {
        private readonly ICacheManager<IFlowConnectorTask> _cache;

        public FlowConnectorTaskCache(ICacheManager<IFlowConnectorTask> cache)
        {
            _cache = cache;
        }

        public IFlowConnectorTask Get(string connectorTaskId, Func<IFlowConnectorTask> getter)
        {
            // The key passed to the factory is discarded, since the getter takes no arguments.
            return _cache.GetOrAddOrNull(connectorTaskId, _ => getter());
        }

        public void Clear()
        {
            _cache.Clear();
        }
    }
}
