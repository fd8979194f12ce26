/*
 * Keeps fetched values in a private in-memory cache with sliding expiration, returning the cached
 * value when the entry under the key exists and is a T, otherwise fetching and storing it.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;
    using System.Runtime.Caching;

    public class GlobalAppPackageCacheResolver
    {
        /// <summary>
        /// A fresh GUID name gives each instance its own MemoryCache.
        /// </summary>
        private readonly MemoryCache _globalAppPackageIdCache = new MemoryCache(Guid.NewGuid().ToString());

        public T GetOrAddFromCache<T>(string key, Func<T> fetch, TimeSpan slidingExpiration)
        {
            object globalAppPackages = _globalAppPackageIdCache.Get(key);
            if (globalAppPackages is T)
            {
                return (T)globalAppPackages;
            }

            T fetched = fetch();

            CacheItemPolicy policy = new CacheItemPolicy { SlidingExpiration = slidingExpiration };
            _globalAppPackageIdCache.Set(key, fetched, policy);
            return fetched;
        }
    }
}
