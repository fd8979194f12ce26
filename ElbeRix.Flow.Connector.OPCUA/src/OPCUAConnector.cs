/*
 * Registers the OPC UA connector with the flow engine. It reads its settings from a string
 * dictionary, creates a service factory named after the connector instance and returns the API
 * source that runs operations. JSON export blanks the stored identity password, and metadata
 * caching depends on the last configuration loaded.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.OPCUA.Configuration;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// api connector for opc
    /// </summary>
    public class OPCUAConnector : ApiConnectorBase<OPCUAConnectorConfiguration>
    {
        public OPCUAConnector()
        {
            // The icon service is fixed at construction, as the property has only a getter.
            this.IconService = new OPCUAIconService();
        }

        public override ApiConnectorBase.MethodSelectionUserInterfaceSettings MethodSelectionUISettings => new ApiConnectorBase.MethodSelectionUserInterfaceSettings
        {
            ShowFilterPanel = false,
            AsyncExpanding = false,
            LoadNodesOnDemand = true,
            ShowFilterOnLoadedPanel = false
        };

        public override bool SupportsOutputConfiguration => false;
        #region IApiConnectorImplementation
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Stored on the connector because CacheMetadata reads it, so that property needs this
            // method to have run first.
            this.ConnectorConfiguration = Connector.ConnectorConfiguration.FromDictionary<OPCUAConnectorConfiguration>(configuration);
            // The instance name becomes part of each session cache key, keeping sessions of
            // different connector instances apart.
            IOPCServiceFactory factory = OPCServiceFactory.CreateFactory(this.ConnectorConfiguration, this.InstanceName);
            return new OPCUAApiSource(this.ConnectorConfiguration, factory);
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Works on a parsed copy, so the caller's dictionary keeps its password.
            var tmp = Connector.ConnectorConfiguration.FromDictionary<OPCUAConnectorConfiguration>(configuration);

            //remove password
            tmp.AppConfig.IdentityConfiguration.Password = string.Empty;
            
            return tmp.ToDictionary();
        }
        
        public override IIconService IconService { get; }

        /// <summary>
        /// True only for the exact, case-sensitive text "Yes"; "yes" or "true" turn caching off.
        /// </summary>
        public override bool CacheMetadata => this.ConnectorConfiguration.CacheMetadata == "Yes";
        #endregion
    }
}
