/*
 * Puts a cache of JSON strings in front of an IConnectorSource for two kinds of lookup: single
 * connectors and single connector services. A connector entry's key is the name joined to the id's
 * string form, and a lookup without an id uses the bare name. Writes go to the wrapped source
 * first. After that, the entry with the id is replaced or removed, and the bare-name entry is
 * always removed, so a name-only lookup reloads. Lists, configurations and configuration keys are
 * not cached and pass straight through to the source.
 */
using System;
using CacheManager.Core;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using Elberix.Framework.Caching.Extensions;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Caches
{
    public class ConnectorSourceCache : IConnectorSource
    {
        /// <summary>
        /// Connector entries, keyed by name plus id text; for example, a connector "Mail" with id G
        /// is stored under "Mail" followed by G's string form.
        /// </summary>
        private readonly ICacheManager<string> _serverConnectorCache;
        /// <summary>
        /// Connector service entries, keyed by the service id's string form; built from the same
        /// settings as a separate instance, so each cache can be cleared on its own.
        /// </summary>
        private readonly ICacheManager<string> _serverConnectorServiceCache;
        private readonly IConnectorSource _connectorSource;
        private readonly ISerializer _serializer;

        public ConnectorSourceCache(ICacheSettings cacheSettings, IConnectorSource connectorSource)
        {
            _connectorSource = connectorSource;
            _serializer = new JsonDotNetSerializer();

            _serverConnectorCache = new CacheManagerFactory<string>(cacheSettings).Create();
            _serverConnectorServiceCache = new CacheManagerFactory<string>(cacheSettings).Create();
        }

        public List<ServerConnector> GetConnectors()
        {
            return _connectorSource.GetConnectors();
        }

        public void StoreOrUpdateConnector(ServerConnector connector)
        {
            _connectorSource.StoreOrUpdateConnector(connector);
            // Stores the fresh copy under the name-and-id key, then drops the bare-name entry,
            // because that entry may hold an older copy.
            _serverConnectorCache.Put(connector.Name + connector.Id.ToString(), _serializer.Serialize(connector));
            _serverConnectorCache.Remove(connector.Name);
        }

        public ServerConnector GetConnectorOrNull(string name, Guid? id = null)
        {
            // With a null id, the nullable's text adds nothing, so the key is just the name, e.g.
            // "Mail"; with an id, the key becomes "Mail" followed by the id text, the same key
            // StoreOrUpdateConnector writes.
            var serializedConnector = _serverConnectorCache.GetOrAddOrNull(name + id.ToString(), _ => _serializer.Serialize(_connectorSource.GetConnectorOrNull(name, id)));
            return _serializer.Deserialize<ServerConnector>(serializedConnector);
        }

        public void DeleteConnector(string name, Guid? id = null)
        {
            _connectorSource.DeleteConnector(name, id);
            // Removes both key forms, because the deleted connector may have been cached under
            // either.
            _serverConnectorCache.Remove(name + id.ToString());
            _serverConnectorCache.Remove(name);
        }

        public List<SharedConnectorConfiguration> GetConnectorConfigurations()
        {
            return _connectorSource.GetConnectorConfigurations();
        }

        public void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration)
        {
            // The configuration is saved first; only then are the connector entries with the same
            // name and id evicted, so the next lookup reads the store again.
            _connectorSource.SaveConnectorConfiguration(connectorConfiguration);
            // Both the entry keyed by name and id and the one keyed by the bare name (GetConnectorOrNull
            // calls made without an id) are removed.
            _serverConnectorCache.Remove(connectorConfiguration.Name + connectorConfiguration.Id.ToString());
            _serverConnectorCache.Remove(connectorConfiguration.Name);
        }

        public void Reset()
        {
            // Clears both caches; the wrapped store is left untouched.
            _serverConnectorCache.Clear();
            _serverConnectorServiceCache.Clear();
        }

        public List<ServerConnectorService> GetConnectorServices()
        {
            return _connectorSource.GetConnectorServices();
        }

        public List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus()
        {
            return _connectorSource.GetConnectorsWithUnknownAuthenticationStatus();
        }

        public void StoreOrUpdateConnectorService(ServerConnectorService connectorService)
        {
            _connectorSource.StoreOrUpdateConnectorService(connectorService);
            // Replaces the cached copy after the store write succeeds, keyed the same way as
            // DeleteConnectorService removes it.
            _serverConnectorServiceCache.Put(connectorService.Id.ToString(), _serializer.Serialize(connectorService));
        }

        public ServerConnectorService GetConnectorServiceOrNull(Guid id)
        {
            // On a miss, the factory loads from the store by id and serializes the result; the
            // returned string is deserialized into a new object on each call.
            var serializedConnectorService = _serverConnectorServiceCache.GetOrAddOrNull(id, _ => _serializer.Serialize(_connectorSource.GetConnectorServiceOrNull(id)));
            return _serializer.Deserialize<ServerConnectorService>(serializedConnectorService);
        }

        public void DeleteConnectorService(Guid id)
        {
            _connectorSource.DeleteConnectorService(id);
            _serverConnectorServiceCache.Remove(id.ToString());
        }

        public List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid connectorService)
        {
            // Configuration keys are never cached, so these three calls act on the store directly.
            return _connectorSource.GetConnectorConfigurationKeys(connectorService);
        }

        public void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys)
        {
            _connectorSource.StoreOrUpdateConfigurationKeys(configurationKeys);
        }

        public void DeleteConfigurationKeys(Guid connectorService)
        {
            _connectorSource.DeleteConfigurationKeys(connectorService);
        }

        public void UpdateConnectorService(ServerConnectorService connectorService)
        {
            _connectorSource.UpdateConnectorService(connectorService);
            // Refreshes the cached copy in the same way as StoreOrUpdateConnectorService.
            _serverConnectorServiceCache.Put(connectorService.Id.ToString(), _serializer.Serialize(connectorService));
        }
    }
}
