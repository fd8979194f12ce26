/*
 * Keeps connectors, connector services and their configuration keys as documents in a shared
 * DocumentStore, under three kind names. Connectors are keyed by name plus id and owned by their
 * name, so a lookup without an id can fall back to any connector of that name. Configuration keys
 * are owned by their service id, so deleting a service also deletes its keys. The configuration
 * view is built from the stored connectors and written back onto them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Connectors keyed by name and id, connector services by id, and configuration keys owned by
    /// their connector service. A connector configuration is the configuration part of a connector.
    /// </summary>
    public class CrudConnectorSource : IConnectorSource
    {
        private const string Connector = "Connector", Service = "ConnectorService", Key = "ConnectorConfigurationKey";
        private readonly DocumentStore _store;

        public CrudConnectorSource(DocumentStore store)
        {
            _store = store;
        }

        /// <summary>
        /// A null id gives an empty tail: a name "Mail" with no id becomes "Mail|", while with an
        /// id the Guid text follows the bar, so the two keys never collide.
        /// </summary>
        private static string Id(string name, Guid? id) => name + "|" + id;

        public List<ServerConnector> GetConnectors() => _store.All<ServerConnector>(Connector);

        /// <summary>
        /// The name is stored as owner, which is what lets GetConnectorOrNull find connectors of a
        /// name whatever their id.
        /// </summary>
        public void StoreOrUpdateConnector(ServerConnector connector) => _store.Put(Connector, Id(connector.Name, connector.Id), connector, connector.Name);

        /// <summary>Without an id, the connector of that name (the one with no id first).</summary>
        public ServerConnector GetConnectorOrNull(string name, Guid? id = null)
            => _store.Get<ServerConnector>(Connector, Id(name, id)) ?? (id == null ? _store.ByOwner<ServerConnector>(Connector, name).FirstOrDefault() : null)!;

        /// <summary>
        /// Removes only the exact name-and-id key; with no id just the "name|" entry goes, and
        /// connectors of that name that have an id stay.
        /// </summary>
        public void DeleteConnector(string name, Guid? id = null) => _store.Delete(Connector, Id(name, id));

        /// <summary>
        /// The dictionaries are copied, so changing a returned configuration does not touch the
        /// connector objects. The service display name is looked up per connector and is null when
        /// there is no service id or no stored service.
        /// </summary>
        public List<SharedConnectorConfiguration> GetConnectorConfigurations() => GetConnectors().Select(c => new SharedConnectorConfiguration
        {
            Id = c.Id,
            Name = c.Name,
            Species = c.Species,
            Tags = c.Tags,
            Version = c.Version,
            Configuration = c.Configuration == null ? new Dictionary<string, string>() : new Dictionary<string, string>(c.Configuration),
            ClientAuthDefinition = c.ClientAuthDefinition == null ? new Dictionary<string, string>() : new Dictionary<string, string>(c.ClientAuthDefinition),
            ClientAuthDefinitionType = c.ClientAuthDefinitionType,
            ConnectorService = c.ConnectorService,
            ConnectorServiceName = c.ConnectorService is Guid service ? GetConnectorServiceOrNull(service)?.DisplayName! : null!,
            IsConnectorService = c.IsConnectorService,
            RequiresAuthentication = c.RequiresAuthentication
        }).ToList();

        /// <summary>Stores the configuration onto the connector of that name and id (created when missing).</summary>
        public void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration)
        {
            // When Id is null the lookup can fall back to a connector of that name that has an id,
            // and the later store then updates that connector under its own key.
            var connector = GetConnectorOrNull(connectorConfiguration.Name, connectorConfiguration.Id) ?? new ServerConnector { Name = connectorConfiguration.Name, Id = connectorConfiguration.Id };
            connector.Configuration = connectorConfiguration.Configuration;
            connector.ClientAuthDefinition = connectorConfiguration.ClientAuthDefinition;
            connector.ClientAuthDefinitionType = connectorConfiguration.ClientAuthDefinitionType;
            connector.RequiresAuthentication = connectorConfiguration.RequiresAuthentication;
            connector.Tags = connectorConfiguration.Tags;
            // Species is kept when not given, while the other fields above are overwritten even
            // with null.
            if (connectorConfiguration.Species != null)
                connector.Species = connectorConfiguration.Species;
            StoreOrUpdateConnector(connector);
        }

        public List<ServerConnectorService> GetConnectorServices() => _store.All<ServerConnectorService>(Service);

        /// <summary>Connectors whose need for authentication has not been settled: none is recorded in their client auth definition.</summary>
        public List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus()
            => GetConnectors().Where(c => !c.RequiresAuthentication && (c.ClientAuthDefinition == null || c.ClientAuthDefinition.Count == 0)).ToList();

        public void StoreOrUpdateConnectorService(ServerConnectorService connectorService) => _store.Put(Service, connectorService.Id.ToString(), connectorService);

        public ServerConnectorService GetConnectorServiceOrNull(Guid id) => _store.Get<ServerConnectorService>(Service, id.ToString())!;

        /// <summary>
        /// Configuration keys owned by the service go too. Connectors that still name the service
        /// id keep it, and afterwards show a null service name.
        /// </summary>
        public void DeleteConnectorService(Guid id)
        {
            _store.Delete(Service, id.ToString());
            DeleteConfigurationKeys(id);
        }

        public List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid connectorService)
            => _store.ByOwner<ServerConnectorConfigurationKey>(Key, connectorService.ToString()).OrderBy(k => k.Order).ToList();

        /// <summary>
        /// Each key is written under its own Id and owned by its service; keys missing from the
        /// list are left in place, not deleted.
        /// </summary>
        public void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys)
        {
            foreach (var key in configurationKeys)
                _store.Put(Key, key.Id.ToString(), key, key.ConnectorService.ToString());
        }

        public void DeleteConfigurationKeys(Guid connectorService) => _store.DeleteByOwner(Key, connectorService.ToString());

        public void UpdateConnectorService(ServerConnectorService connectorService) => StoreOrUpdateConnectorService(connectorService);
    }
}
