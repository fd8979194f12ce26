using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;

namespace ElbeRix.Flow.Server.SharedServices.InstallationInfo
{
    // installation connector/service info for CustomerInstallation
    public class InstallationConnectorInfoService : IInstallationConnectorInfoService
    {
        private readonly IConnectorSource _connectorSource;
        private readonly IXmlConnectorInfoProvider _connectorInfoProvider;
        private readonly IBasicAdminService _adminService;

        public InstallationConnectorInfoService(IConnectorSource connectorSource, IXmlConnectorInfoProvider connectorInfoProvider, IBasicAdminService adminService)
        {
            _connectorSource = connectorSource;
            _connectorInfoProvider = connectorInfoProvider;
            _adminService = adminService;
        }

        /// <summary>
        /// Builds one entry per configured connector, with display name and visible settings, for
        /// reporting the installation.
        /// </summary>
        public List<ServerInstallationConnectorInfo> GetConnectorInfos()
        {
            var nullableConnectors = _connectorSource.GetConnectors();
            // A null connector list is treated as empty.
            var serverConnectorsInfos = nullableConnectors ?? new List<ServerConnector>();

            // connector definitions from EXTENSIONS_DIR jsons (independent
            // if they are downloable in WEBCLIENT/PORTAL or not)
            var connectorDefinitions = _adminService.GetConnectorSpecies() ?? new List<SharedConnectorSpecies>();

            var result = serverConnectorsInfos
                .Select(serverConnector => new ServerInstallationConnectorInfo
                {
                    ConnectorSpecies = serverConnector.Species,
                    ConnectorDisplayName = GetConnectorDisplayName(serverConnector.Species),
                    ConnectorName = serverConnector.Name,
                    ConnectorService = serverConnector.IsConnectorService,
                    Properties = GetConnectorInfoProperties(serverConnector, connectorDefinitions)
                }).ToList();

            return result;
        }

        private string GetConnectorDisplayName(string species)
        {
            // we don't care if connector is downloadable in portal/webclient at this time (we should send update to FlowHome anyway)
            return _connectorInfoProvider.GetAllXmlConnectorsInfo().FirstOrDefault(c => c.Species == species)?.DisplayName ?? species;
        }

        private Dictionary<string, string> GetConnectorInfoProperties(ServerConnector serverConnector, IEnumerable<SharedConnectorSpecies> connectorDefinitions)
        {
            var result = new Dictionary<string, string>();

            // if configuration is empty we can't fill result properties
            var configurationDictionary = serverConnector?.Configuration;
            if (configurationDictionary == null || configurationDictionary.Count == 0)
            {
                return result;
            }

            // we get a definition for serverConnector from its EXTENSIONS_DIR json
            var connectorDefinition = connectorDefinitions.FirstOrDefault(connectorDefinition =>
                connectorDefinition.Species == serverConnector.Species
                && connectorDefinition.IsConnectorService == serverConnector.IsConnectorService);

            // if connector definition is empty we can't fill result properties
            if (connectorDefinition is null)
            {
                return result;
            }

            // webclient/portal may not show some connector configuration
            // keys (e.g. passwords) in UI and thus even if passed with
            // connector config - I will filter them right away
            var supportedDataTypes = new[] { ConnectorConfigurationKey.DataType.BOOLEAN.ToString(), ConnectorConfigurationKey.DataType.STRING.ToString(), ConnectorConfigurationKey.DataType.SELECTION.ToString() };
            var supportedConfigKeys = connectorDefinition.ConfigurationKeys
                .Where(c => supportedDataTypes.Contains(c.Type));

            foreach (var configKey in supportedConfigKeys)
            {
                // Keys that are blank, missing from the configuration or set to an empty value are
                // skipped.
                if (string.IsNullOrEmpty(configKey.Key) || !configurationDictionary.TryGetValue(configKey.Key, out string resultPropertyValue) || string.IsNullOrEmpty(resultPropertyValue))
                {
                    continue;
                }

                // Keyed by display name, so two keys sharing one display name leave only the last
                // value.
                result[configKey.DisplayName] = configurationDictionary[configKey.Key];
            }

            return result;
        }
    }
}
