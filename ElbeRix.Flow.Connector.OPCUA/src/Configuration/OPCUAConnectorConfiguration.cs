/*
 * Holds the user-editable settings of the OPC UA connector: the server URL, Yes/No switches for
 * security and metadata caching, and a nested application configuration whose identity settings
 * decide whether authentication is still needed.
 */
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class OPCUAConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable(Order = 1, DisplayName = "URL to OPC UA Server")]
        public string ServerUrl {
            get; set;
        } = string.Empty;

        [UserConfigurable(Order = 2, DisplayName = "Use security")]
        [AllowedValue("Yes")]
        [AllowedValue("No")]
        public string UseSecurity
        {
            get;
            set;
        } = "Yes";

        [UserConfigurable(Order = 5, DisplayName = "Cache metadata")]
        [AllowedValue("Yes")]
        [AllowedValue("No")]
        public string CacheMetadata
        {
            get;
            set;
        } = "No";

        /// <summary>
        /// True only when username identity is selected but no username is stored yet; any other
        /// identity mode, or a non-empty username, gives false.
        /// </summary>
        public override bool RequiresAuthentication =>
            AppConfig.IdentityConfiguration.IdentityMode == IdentityMode.Username && string.IsNullOrEmpty(AppConfig.IdentityConfiguration.Username);

        public string AppConfigLastSavedTimeStamp => AppConfig.LastSavedTimeStamp;

        [UserConfigurable("ElbeRix.Flow.Connector.OPCUA.Configuration.OPCUAApplicationConfiguration, ElbeRix.Flow.Connector.OPCUA", 8, "Configuration", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.RuleSet)]
        public OPCUAApplicationConfiguration AppConfig { get; set; } = new OPCUAApplicationConfiguration();
    }
}
