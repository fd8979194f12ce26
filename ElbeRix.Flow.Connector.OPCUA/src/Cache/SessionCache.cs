using CacheManager.Core.Internal;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Providers;
using Opc.Ua.Client;
using ICacheManager = CacheManager.Core.ICacheManager<Opc.Ua.Client.ISession>;


namespace ElbeRix.Flow.Connector.OPCUA.Cache
{
    /// <summary>
    /// <para>A central/shareable cache for OPC-Sessions, caches requested instances of the <see cref="ISession" />-Instances as long as the EWC-settings are specifying it.<br/>
    /// If the instance reaches its idle time the instance gets requested to dispose itself.<br/>
    /// This will make the request to the EWC-cache and retrieve its TimeOutExpiration parameter from the Cache and by doing so keeps a central definition of this value in the EWC.<br/>
    /// Instead the Infinite timeout is having its own cache which caches an instance for those Session-definitions as long as all references are gone or the runnning process is closing by itself.<br/>
    /// The Infinite-Session cache has no absolute automatic way to remove cached instances independent of the reason that those Session-instances should not be killed because of their absolute lifecycle within an OPC-Integration which never times out.
    /// </para>
    /// <para>
    /// Beware of timeouts!<br/>
    /// This cache uses timeSpans for caching the SessionCacheItems for an absolute amount of time.<AZONE The SessionCache will not only kill its cached
    /// SessionCacheItems after that time is passed to free system resources but also call the SessionCacheItem-instances
    /// <c>Dispose()</c>-method.
    /// If you want to reuse a now disposed/deleted/expired or killed cache-value you need reinitialize it by calling the GetOrAdd-Method!</para>
    /// <para>
    /// Beware of non stateful Sessions like the OPC-UA Session. They reset their connection after a certain amount of time. By prolonging the lifetime of
    /// the Session instance to long it's possible to invalidate the stored reference of the Session in the cache.<br/>
    /// To secure against this you may renew any existing cached Session-instance at every retrieval (but you are not required to call the Dispose method).
    /// When a Session-instance needs reconnecting or the session needed a renewal, they signal that using the <see href="https://reference.opcfoundation.org/v104/Core/docs/Part4/5.7/#5.7.1"><c>Session-Changed</c>-Event</see> where you can replace the Session-instance in the SessionCache without calling its Dispose-Method by calling the <see language="CacheManager-Instance">IsSerializableHandlesCacheHandle&lt;<see cref="Session"/>&gt;</see> method.
    /// <example>
    /// <code language="c#">
    /// session.OperationTimeout = 10 * 60 * 1000; //10 Minutes = 10 Minutes * 60 Seconds/Min * 1000 miliseconds/Second
    /// </code>
    /// Meaning a client can be idle for up to 10 minutes before the connection fails (defaults to 1s - 1 second when not specified). Setting higher values is more ressource intensive, especially if
    /// processes are stalled and have to wait for the server to kill any ongoing processes after the specified timeout passed.<br/>
    /// <code language="c#">
    /// subscription.KeepAliveCount = (uint)10 * 6 * 60; //10 Minutes = 10 Minutes * 6 (10 KeepAlives/Minute) * 60 Seconds = 10 minutes
    /// </code>
    /// How long the subscription should stay alive with no publish request from the server. Gets converted by the <b>Opc.NET-Client</b> to the <see href="https://reference.opcfoundation.org/v104/Core/docs/Part4/5.13.2/">MaxKeepAliveCount (5.13.2 MaxKeepAliveCount, P36 in the Opc 1.04 standard)</see>.<br/>
    /// (default is 10) (with a 1 second liveTimeout for the subscriptions). You still need to keep <see cref="Subscription"/>s alive with publishRequests from the client.
    /// <a href="https://github.com/OPCFoundation/UA-.NETStandard/blob/36b15b5b6cc8d08941a92fc9835b54a629361d4b/ClientStandardLibrary/Opc/Ua/Client/Subscription.cs#L2953">KeepAlive method</a>
    /// <a href="https://github.com/OPCFoundation/UA-.NETStandard/blob/36b15b5b6cc8d08941a92fc9835b54a629361d4b/ClientStandardLibrary/Opc/Ua/Client/Session.cs#L624">UpdateSessionActivity method</a>
    /// </example>
    /// <AZONE Client and Server may have different settings here, depending on how they were implemented either only lower or no values will succeed in lowering the KeepAliveCount!<br/>
    /// KeepAliveCount is abstract (and the count lowered onto the Server with risks), the real value that really matters is the <see
    /// href="https://reference.opcfoundation.org/v104/Core/docs/Part4/5.6.2/">PublishEngine.KeepAliveInterval (5.6.2, P29 (in the Opc UA 1.04 standard))</see>!<br/>
    /// The Opc-Foundation <a href="https://github.com/OPCFoundation/UA-.NETStandard/blob/36b15b5b6cc8d08941a92fc9835b54a629361d4b/ClientStandardLibrary/Opc/Ua/Client/Session.cs#L119">defines it internally as 5000ms (means every 5 seconds is the subscription monitored that it still runs / is alive)</a>.<br/>
    /// This means calling the subscriptions <c>KeepAlive</c>-method every minute is just wasting resources on the client (and maybe causing exceptions that the subscription didn`t find a reply buffer for the 'KeepAlive-Publishing-Signal'!
    /// </para>
    /// </summary>
    /// <remarks>
    /// We are using a cache from the <c>Elberix.Framework.Caching</c>, which is based on the CacheManager.NET!
    /// All extra-packages from the cache for Redis and Memcached will need to be installed aswell and its data must be retrieved via the EWC.
    /// </remarks>
    internal class SessionCache : FlowConnectorRuntimeCache<ISession>, ISessionCache
    {
        #region Static methods and variables

        /// <summary>
        /// Static, so every SessionCache instance shares one cache manager and one removal handler.
        /// </summary>
        private static ICacheManager _cache;

        /// <summary>
        /// The null check without a lock allows two threads to each build a cache at the same
        /// moment. The later assignment wins, and the other cache keeps its own handler.
        /// </summary>
        private static void Initialize()
        {
            if (_cache != null) return;
            

            // Sliding expiration is off, so the TimeSpan passed to GetOrAdd is an absolute
            // lifetime and use does not extend it.
            var factory = new CacheManagerFactory<ISession>(new CacheSettings
            {
                UseOnlyDistributedCache = false,
                IsCacheSliding = false
            });
            var newCache = factory.Create();
            
            // The handler is attached before the cache is published to _cache, so removals from
            // the shared instance always reach OnRemovedFromCache.
            newCache.OnRemoveByHandle += (cacheItem, args) => OnRemovedFromCache(args);
            _cache = newCache;
        }

        /// <summary>
        ///  Dispose the removed Session. if the Session is disposed from another process or the within-application execution
        /// the cache will receive this too and remove the now useless Session-instance.
        /// </summary>
        /// <param name="args"></param>
        private static void OnRemovedFromCache(CacheItemRemovedEventArgs args)
        {
            // Only ISession values are disposed. Any other or null value is ignored. The session
            // is disposed on handle removal, so a caller still holding it after expiry holds a
            // disposed session and must call GetOrAdd again.
            if (!(args.Value is ISession sessionToKill)) return;

            //Kill the session to remove it from the Distributed cache and to kill off that Session-Instance.
            //This provides prevention against useless Sessions living after they reached their TTL in the cache.
            sessionToKill.Dispose();
        }

        #endregion

        #region Instance methods and properties

        /// <summary>
        /// Every construction calls Initialize, but only the first call creates the shared cache.
        /// </summary>
        public SessionCache()
        {
            Initialize();
        }

        /// <summary>
        /// Null until Initialize has run. The constructor always runs it first.
        /// </summary>
        protected override ICacheManager Cache => _cache;

        #endregion
    }
}
