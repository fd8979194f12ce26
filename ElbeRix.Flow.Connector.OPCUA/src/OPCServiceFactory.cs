/*
 * Hands out OPC UA services that share cached client sessions, so repeated operations with the
 * same settings reuse one connection. A request raises its session timeout to at least 60 seconds,
 * then builds a cache key from the connector name, several connector settings and that timeout. On
 * a cache miss it opens a new session; the cache entry expires 10 seconds before the session
 * timeout. A disconnected cached session is reconnected before use, and each request gets a fresh
 * OPCService wrapped around the shared session.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Authentication;
using System.Text;
using ElbeRix.Flow.Connector.OPCUA.Cache;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua.Client;

namespace ElbeRix.Flow.Connector.OPCUA
{
    internal class OPCServiceFactory : IOPCServiceFactory
    {
        #region static factory
        /// <summary>
        /// Only public way to obtain a factory; both constructors are private.
        /// </summary>
        public static IOPCServiceFactory CreateFactory(OPCUAConnectorConfiguration connectorConfiguration, string connectorName)
        {
            return new OPCServiceFactory(connectorConfiguration, connectorName);
        }

        /// <summary>
        /// Uses the supplied session cache, or creates a new SessionCache when none is passed.
        /// </summary>
        private OPCServiceFactory(string connectorName, ISessionCache sessionCache = null)
        {
            this._connectorName = connectorName;
            this._cache = sessionCache ?? new SessionCache();
        }

        /// <summary>
        /// Chains to the name-and-cache constructor first, then stores the connector configuration
        /// that every later request uses.
        /// </summary>
        private OPCServiceFactory(OPCUAConnectorConfiguration connectorConfiguration, string connectorName, ISessionCache sessionCache = null) : this(connectorName, sessionCache)
        {
            this._connectorConfiguration = connectorConfiguration;
        }
        #endregion
        
        /// <summary>
        /// Explicit interface implementation, so callers can reach it only through
        /// IOPCServiceFactory.
        /// </summary>
        IOPCService IOPCServiceFactory.GetOPCService(SessionConfiguration sessionConfiguration)
        {
            return this.GetCachedService(this._connectorConfiguration, sessionConfiguration);
        }

        #region Constants

        private const int MinimumAllowedSessionTimeout = 60000; // 60 seconds (sessionTimeout attribute is defined in milliseconds)

        #endregion

        private IOPCService GetCachedService(OPCUAConnectorConfiguration connectorConfiguration, SessionConfiguration sessionConfiguration)
        {
            // Clamps before the key is built, so 30000 and 60000 both give the key and expiry of
            // 60000.
            if (sessionConfiguration.SessionTimeout < OPCServiceFactory.MinimumAllowedSessionTimeout)
            {
                sessionConfiguration.SessionTimeout = OPCServiceFactory.MinimumAllowedSessionTimeout;
            }

            var sessionCacheKey = this.GetCacheKey(connectorConfiguration, sessionConfiguration);
            // The factory delegate runs only on a cache miss: it opens a session through a
            // temporary OPCService and keeps just its CurrentSession.
            var session = this._cache.GetOrAdd(sessionCacheKey, () => new OPCService(connectorConfiguration, sessionConfiguration).CurrentSession, OPCServiceFactory.GetTimeout(sessionConfiguration));

            // A cached session may have dropped its connection since it was stored, so it is
            // reconnected in place rather than replaced.
            if (!session.Connected)
            {
                session.Reconnect();
            }

            return new OPCService(session);
        }

        private string GetCacheKey(OPCUAConnectorConfiguration connectorConfiguration, SessionConfiguration sessionConfiguration)
        {
            // Changing any of these settings, including saving the app config (new timestamp) or a
            // different timeout, yields a new key and so a separate session.
            var sessionCacheKeyStr = $"{this._connectorName}__{connectorConfiguration.ServerUrl}__{connectorConfiguration.UseSecurity}__" +
                                     $"{connectorConfiguration.CacheMetadata}__{connectorConfiguration.AppConfigLastSavedTimeStamp}__{sessionConfiguration.SessionTimeout}";
            // Base64 of the UTF-8 text keeps the key free of the URL's special characters.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(sessionCacheKeyStr));
        }
        
        private static TimeSpan GetTimeout(SessionConfiguration sessionConfiguration) {
            // With the minimum of 60000 ms this gives a cache lifetime of 50 seconds.
            return TimeSpan.FromMilliseconds(sessionConfiguration.SessionTimeout - 10000); // 10 seconds less than the timelimit of the connection
        }

        private readonly string _connectorName;
        private readonly ISessionCache _cache;
        private readonly OPCUAConnectorConfiguration _connectorConfiguration;
    }
}
