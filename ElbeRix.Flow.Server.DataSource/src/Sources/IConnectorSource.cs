/*
 * Declares storage of connectors, their configurations, connector services and the services'
 * configuration keys, reached through IServerDataSource.ConnectorSource. Connectors are addressed
 * by name with an optional Guid, while services and their keys are addressed by the service Guid.
 * Keys are written as one list and deleted together per service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Connectors known to the server, their configurations, and registered connector services with
    /// their configuration keys.
    /// </summary>
    public interface IConnectorSource
    {
        List<ServerConnector> GetConnectors();
        void StoreOrUpdateConnector(ServerConnector connector);
        /// <summary>
        /// The id defaults to null, so a call with only the name is allowed.
        /// </summary>
        ServerConnector GetConnectorOrNull(string name, Guid? id = null);
        void DeleteConnector(string name, Guid? id = null);
        List<SharedConnectorConfiguration> GetConnectorConfigurations();
        void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration);
        List<ServerConnectorService> GetConnectorServices();
        List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus();
        void StoreOrUpdateConnectorService(ServerConnectorService connectorService);
        ServerConnectorService GetConnectorServiceOrNull(Guid id);
        void DeleteConnectorService(Guid id);
        /// <summary>
        /// Keys are fetched for one connector service Guid at a time.
        /// </summary>
        List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid connectorService);
        /// <summary>
        /// Takes a List, so keys of several services can be passed in one call.
        /// </summary>
        void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys);
        void DeleteConfigurationKeys(Guid connectorService);
        void UpdateConnectorService(ServerConnectorService connectorService);
    }
}
