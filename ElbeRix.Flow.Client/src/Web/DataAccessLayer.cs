/*
 * Carries a Flow server session into web services. BaseService reads the sitting key from a
 * request header and looks the session up in an ICacheDataProvider. On a miss it restores the
 * session from the Flow server and caches a WebSession snapshot, which expires once it goes unused
 * for 20 minutes. MemoryCacheDataProvider backs that cache with an in-process MemoryCache.
 * SittingKey and Language resolve the session again on every access, so each call goes through the
 * header and the cache.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Caching;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    /// <summary>
    /// The Flow server session a web request (portal, web client) runs under.
    /// </summary>
    public interface IWebSession
    {
        Guid SessionKey { get; }
        Guid SittingKey { get; }
        string Login { get; }
        string UserName { get; }
        string LanguageCode { get; }
        SharedAccessLevel AccessLevel { get; }
        IReadOnlyList<string> Roles { get; }
    }

    /// <summary>
    /// Reads every value from the SharedSession once in the constructor and exposes only getters,
    /// so a cached instance keeps the values it was built with.
    /// </summary>
    public class WebSession : IWebSession
    {
        public WebSession(SharedSession session)
        {
            SessionKey = session.SessionKey;
            SittingKey = session.SittingKey;
            Login = session.Login;
            UserName = session.UserFullName;
            LanguageCode = session.LanguageCode;
            AccessLevel = session.AccessLevel;
            // A null role list becomes an empty list, so callers can enumerate Roles without a
            // null check.
            Roles = session.AllUserRoles ?? new List<string>();
        }

        public Guid SessionKey { get; }
        public Guid SittingKey { get; }
        public string Login { get; }
        public string UserName { get; }
        public string LanguageCode { get; }
        public SharedAccessLevel AccessLevel { get; }
        public IReadOnlyList<string> Roles { get; }
    }
}

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    /// <summary>
    /// Short-lived data a web application keeps between requests (sessions, query results).
    /// </summary>
    public interface ICacheDataProvider
    {
        T GetOrNull<T>(string key) where T : class;
        void Set(string key, object value, TimeSpan slidingExpiration);
        void Remove(string key);
    }
}

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    /// <summary>In-process cache (MemoryCache) of one web application.</summary>
    public class MemoryCacheDataProvider : ICacheDataProvider
    {
        /// <summary>
        /// Each provider instance creates its own named MemoryCache, so two providers never see
        /// each other's entries.
        /// </summary>
        private readonly MemoryCache cache = new MemoryCache("ElbeRix.Flow.Client.Web");

        /// <summary>
        /// The as cast gives null both for a missing key and for an entry of another type.
        /// </summary>
        public T GetOrNull<T>(string key) where T : class => cache.Get(key) as T;

        /// <summary>
        /// With a sliding expiration, each read of the entry restarts its lifetime.
        /// </summary>
        public void Set(string key, object value, TimeSpan slidingExpiration)
            => cache.Set(key, value, new CacheItemPolicy { SlidingExpiration = slidingExpiration });

        public void Remove(string key) => cache.Remove(key);
    }

    /// <summary>
    /// Base of the web services that work for a signed-in Flow user. The request names its sitting in the SITTING_KEY
    /// header; the sitting is checked with the Flow server (app setting flowServerAddress) once and then kept in the cache.
    /// </summary>
    public abstract class BaseService : Service
    {
        public const string SittingKeyHeader = "SITTING_KEY";
        /// <summary>
        /// A session that goes unused for 20 minutes leaves the cache, and the next request
        /// restores it from the server again.
        /// </summary>
        private static readonly TimeSpan SessionLifetime = TimeSpan.FromMinutes(20);

        protected BaseService(ICacheDataProvider cacheDataProvider)
        {
            CacheDataProvider = cacheDataProvider ?? throw new ArgumentNullException(nameof(cacheDataProvider));
        }

        protected ICacheDataProvider CacheDataProvider { get; }

        /// <summary>The session of the current request.</summary>
        public IWebSession WebSession => GetWebSession(GetCurrentContext());

        /// <summary>
        /// Each access resolves WebSession again from the header and the cache; callers that need
        /// several values can read WebSession once.
        /// </summary>
        protected string SittingKey => WebSession.SittingKey.ToString();

        protected string Language => WebSession.LanguageCode;

        protected IRequestContext GetCurrentContext() => RequestContext;

        protected IWebSession GetWebSession(IRequestContext context)
        {
            var header = context?.GetHeader(SittingKeyHeader);
            // Accepts the header either as standard Guid text or in the short form
            // TryParseShortGuid reads; a missing, empty or unparsable header throws before the
            // cache is touched.
            if (string.IsNullOrEmpty(header) || !(Guid.TryParse(header, out var sittingKey) || ElbeRix.Framework.Util.StringExtensions.TryParseShortGuid(header, out sittingKey)))
            {
                throw new HttpError(500, "WebInvalidSittingException", "The session is no longer valid. You must sign in again.");
            }

            // The key is built from the parsed Guid, not the raw header. A short and a long header
            // for the same sitting therefore share one entry, such as "WebSession:" followed by
            // the hyphenated Guid.
            var cacheKey = "WebSession:" + sittingKey;
            var session = CacheDataProvider.GetOrNull<IWebSession>(cacheKey);
            if (session != null)
            {
                return session;
            }

            // On a cache miss, each call creates a new remote channel to the address in the
            // flowServerAddress app setting.
            var server = new RemoteAuthenticationServer(new WebChannelProvider().CreateRemoteChannel(ConfigurationManager.AppSettings["flowServerAddress"]),
                new JsonDotNetSerializer(), new NullDiagnosticConfiguration());
            // The remote call runs on the thread pool, and the request thread waits here for its
            // result.
            var response = Task.Run(() => server.RestoreSession(sittingKey)).GetAwaiter().GetResult();
            if (response.IsFailure)
            {
                throw new HttpError(500, "WebInactiveSittingException", response.Failure.Message());
            }

            session = new WebSession(response.Result);
            // Only successful restores reach the cache; a failure throws above, so the next
            // request asks the server again.
            CacheDataProvider.Set(cacheKey, session, SessionLifetime);
            return session;
        }
    }
}
