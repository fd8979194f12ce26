/*
 * Settings for the .NET connector variant. They extend the base connector settings with a system
 * ID and an advanced subsection of connection, pool, gateway and SNC options.
 */
namespace ElbeRix.Flow.Connector.SAP.NET
{
    public class SAPConnectorConfiguration : DCOM.SAPConnectorConfiguration
    {
        [UserConfigurable(null, 3, "System ID (SID)", false)]
        public string SystemID { get; set; }

        /// <summary>
        /// Starts as an empty instance, so the subsection is not null unless something sets it to
        /// null.
        /// </summary>
        [UserConfigurable("ElbeRix.Flow.Connector.SAP.NET.AdvancedConfiguration, ElbeRix.Flow.Connector.SAP", 900, "Advanced configuration", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Subsection)]
        public AdvancedConfiguration AdvancedConfiguration { get; set; } = new AdvancedConfiguration();
    }

    /// <summary>
    /// Every option is held as a string, so pool sizes, timeouts and flags are stored as entered
    /// and are not parsed or range-checked here.
    /// </summary>
    public class AdvancedConfiguration : ConnectorConfigurationSubSection
    {
        public string SAPRouter { get; set; }
        public string NoCompression { get; set; }
        public string NoBasXml { get; set; }
        public string OnCharacterConversionError { get; set; }
        public string PeakConnectionsLimit { get; set; }
        public string PoolSize { get; set; }
        public string PoolIdleTimeout { get; set; }
        public string ConnectionIdleTimeout { get; set; }
        public string RepositoryConnectionIdleTimeout { get; set; }
        public string IdleCheckTime { get; set; }
        public string MaxPoolWaitTime { get; set; }
        public string UseSAPCodepages { get; set; }
        public string SncSSO { get; set; }
        public string SncLibraryPath { get; set; }
        public string AppServerService { get; set; }
        public string MessageServerHost { get; set; }
        public string MessageServerService { get; set; }
        public string LogonGroup { get; set; }
        public string GatewayHost { get; set; }
        public string GatewayService { get; set; }
        public string Codepage { get; set; }
        public string SncPartnerName { get; set; }
        public string SncMyName { get; set; }
        public string SncMode { get; set; }
    }
}
