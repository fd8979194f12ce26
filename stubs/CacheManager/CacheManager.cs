// Stand-in for the CacheManager library (CacheManager.Core): ICacheManager<T> and CacheItem<T> over one
// System.Runtime.Caching.MemoryCache per manager; no distributed handles.
using System;
using System.Runtime.Caching;
using CacheManager.Core.Internal;

namespace CacheManager.Core
{
    public enum ExpirationMode
    {
        Default = 0,
        None = 1,
        Sliding = 2,
        Absolute = 3
    }

    public class CacheItem<T>
    {
        public CacheItem(string key, T value) : this(key, value, ExpirationMode.Default, TimeSpan.Zero)
        {
        }

        public CacheItem(string key, T value, ExpirationMode expiration, TimeSpan timeout)
        {
            // A null key throws, but a blank key or a null value passes, unlike the library's
            // CacheItem, which throws for both.
            Key = key ?? throw new ArgumentNullException(nameof(key));
            Value = value;
            ExpirationMode = expiration;
            ExpirationTimeout = timeout;
        }

        public string Key { get; }
        public T Value { get; }
        public ExpirationMode ExpirationMode { get; }
        public TimeSpan ExpirationTimeout { get; }
    }

    /// <summary>
    /// Only these members exist; the library's ICacheManager also has regions, Update, Expire and
    /// events such as OnAdd, OnPut, OnRemove and OnClear.
    /// </summary>
    public interface ICacheManager<T> : IDisposable
    {
        T this[string key] { get; set; }
        event EventHandler<CacheItemRemovedEventArgs> OnRemoveByHandle;
        bool Add(string key, T value);
        T Get(string key);
        void Put(string key, T value);
        T GetOrAdd(string key, Func<string, T> valueFactory);
        T GetOrAdd(string key, T value);
        CacheItem<T> GetOrAdd(string key, Func<string, CacheItem<T>> valueFactory);
        bool Remove(string key);
        void Clear();
    }

    /// <summary>
    /// One cache handle over MemoryCache. Items without their own expiration take the manager's default
    /// (none when the default is zero); sliding or absolute as configured.
    /// </summary>
    public class BaseCacheManager<T> : ICacheManager<T>
    {
        private readonly object _lock = new object();
        private MemoryCache _cache;
        private readonly string _name;

        /// <summary>
        /// Built from a name and one default expiration, where the library's BaseCacheManager takes
        /// a configuration of one or more cache handles.
        /// </summary>
        public BaseCacheManager(string name, ExpirationMode defaultMode, TimeSpan defaultTimeout)
        {
            _name = name;
            DefaultExpirationMode = defaultMode;
            DefaultExpirationTimeout = defaultTimeout;
            _cache = new MemoryCache(name);
        }

        public ExpirationMode DefaultExpirationMode { get; }
        public TimeSpan DefaultExpirationTimeout { get; }

        public event EventHandler<CacheItemRemovedEventArgs> OnRemoveByHandle;

        public T this[string key]
        {
            get => Get(key);
            set => Put(key, value);
        }

        public bool Add(string key, T value) => Add(new CacheItem<T>(key, value));

        public T Get(string key)
        {
            var item = _cache.Get(key) as CacheItem<T>;
            return item == null ? default : item.Value;
        }

        public void Put(string key, T value)
        {
            var item = new CacheItem<T>(key, value);
            _cache.Set(key, item, Policy(item));
        }

        public T GetOrAdd(string key, Func<string, T> valueFactory) => GetOrAdd(key, k => new CacheItem<T>(k, valueFactory(k))).Value;

        public T GetOrAdd(string key, T value) => GetOrAdd(key, k => new CacheItem<T>(k, value)).Value;

        public CacheItem<T> GetOrAdd(string key, Func<string, CacheItem<T>> valueFactory)
        {
            if (_cache.Get(key) is CacheItem<T> existing)
                return existing;
            lock (_lock)
            {
                if (_cache.Get(key) is CacheItem<T> again)
                    return again;
                var item = valueFactory(key);
                Add(item);
                return item;
            }
        }

        public bool Remove(string key) => _cache.Remove(key) != null;

        public void Clear()
        {
            // MemoryCache cannot be emptied in place: swap in a new one, then drop the old one.
            var old = _cache;
            _cache = new MemoryCache(_name);
            foreach (var entry in old)
                old.Remove(entry.Key);
            old.Dispose();
        }

        public void Dispose() => _cache.Dispose();

        private bool Add(CacheItem<T> item)
        {
            // A null value makes Add return false here, where the library throws before storing
            // anything.
            if (item.Value == null)
                return false;
            return _cache.Add(item.Key, item, Policy(item));
        }

        private CacheItemPolicy Policy(CacheItem<T> item)
        {
            var mode = item.ExpirationMode == ExpirationMode.Default ? DefaultExpirationMode : item.ExpirationMode;
            var timeout = item.ExpirationMode == ExpirationMode.Default ? DefaultExpirationTimeout : item.ExpirationTimeout;
            var policy = new CacheItemPolicy { RemovedCallback = Removed };
            if (timeout > TimeSpan.Zero)
            {
                if (mode == ExpirationMode.Sliding)
                    policy.SlidingExpiration = timeout;
                else if (mode == ExpirationMode.Absolute)
                    policy.AbsoluteExpiration = DateTimeOffset.Now.Add(timeout);
            }
            return policy;
        }

        private void Removed(CacheEntryRemovedArguments args)
        {
            if (args.RemovedReason == CacheEntryRemovedReason.Removed)
                return;
            var item = args.CacheItem.Value as CacheItem<T>;
            var reason = args.RemovedReason == CacheEntryRemovedReason.Evicted ? CacheItemRemovedReason.Evicted : CacheItemRemovedReason.Expired;
            OnRemoveByHandle?.Invoke(this, new CacheItemRemovedEventArgs(args.CacheItem.Key, reason, item == null ? null : item.Value));
        }
    }
}

namespace CacheManager.Core.Internal
{
    public enum CacheItemRemovedReason
    {
        Expired,
        Evicted,
        ExternalDelete
    }

    public class CacheItemRemovedEventArgs : EventArgs
    {
        public CacheItemRemovedEventArgs(string key, CacheItemRemovedReason reason, object value)
        {
            Key = key;
            Reason = reason;
            Value = value;
        }

        public string Key { get; }
        public CacheItemRemovedReason Reason { get; }
        public object Value { get; }
    }
}
