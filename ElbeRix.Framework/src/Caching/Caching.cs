using System;
using CacheManager.Core;
using Elberix.Framework.Caching.Interfaces;

namespace Elberix.Framework.Caching.Interfaces
{
    /// <summary>
    /// How caches are built. Only the in-process handle exists here: the distributed settings are kept for
    /// configuration compatibility, and a cache that may use only the distributed cache is refused.
    /// </summary>
    public interface ICacheSettings
    {
        bool UseOnlyDistributedCache { get; }
        bool IsCacheSliding { get; }
        string ExternalServerUrl { get; }
        int ExternalServerPort { get; }
        TimeSpan DefaultCacheExpiration { get; }
    }
}

namespace Elberix.Framework.Caching.Providers
{
    public class CacheSettings : ICacheSettings
    {
        public bool UseOnlyDistributedCache { get; set; }
        public bool IsCacheSliding { get; set; } = true;
        public string ExternalServerUrl { get; set; }
        public int ExternalServerPort { get; set; }

        /// <summary>
        /// Zero: entries do not expire.
        /// </summary>
        public TimeSpan DefaultCacheExpiration { get; set; }
    }
}

namespace Elberix.Framework.Caching.Factory
{
    public class CacheManagerFactory<T>
    {
        private readonly ICacheSettings _settings;

        public CacheManagerFactory(ICacheSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// A new, separate in-process cache with the configured default expiration.
        /// </summary>
        public ICacheManager<T> Create()
        {
            if (_settings.UseOnlyDistributedCache)
                throw new NotSupportedException($"No distributed cache is available (server {_settings.ExternalServerUrl}:{_settings.ExternalServerPort}); set UseOnlyDistributedCache to false.");
            var mode = _settings.DefaultCacheExpiration > TimeSpan.Zero
                ? (_settings.IsCacheSliding ? ExpirationMode.Sliding : ExpirationMode.Absolute)
                : ExpirationMode.None;
            return new BaseCacheManager<T>(typeof(T).Name + "-" + Guid.NewGuid().ToString("N"), mode, _settings.DefaultCacheExpiration);
        }
    }
}

namespace Elberix.Framework.Caching.Extensions
{
    public static class CacheManagerExtensions
    {
        /// <summary>
        /// The cached value; on a miss the factory's value, which is cached only when it is not null.
        /// </summary>
        public static T GetOrAddOrNull<T>(this ICacheManager<T> manager, string key, Func<string, T> valueFactory) where T : class
        {
            var value = manager.Get(key);
            if (value != null)
                return value;
            value = valueFactory(key);
            if (value != null)
                manager.Put(key, value);
            return value;
        }

        public static T GetOrAddOrNull<T>(this ICacheManager<T> manager, Guid key, Func<Guid, T> valueFactory) where T : class
            => manager.GetOrAddOrNull(key.ToString(), _ => valueFactory(key));
    }
}
