using System.ComponentModel;

namespace ElbeRix.Flow.Connector.ConfigurationSubSection
{
    /// <summary>
    /// Advanced M3 settings: wide (Unicode) socket calls, a record limit for metadata lists and a server log file.
    /// </summary>
    public class M3AdvancedConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Use wide (Unicode) calls")]
        public bool UseWide { get; set; }

        [DisplayName("Limit number of responses")]
        public bool LimitNoOfResponses { get; set; }

        [DisplayName("Response limit")]
        public int ResponseLimit { get; set; }

        [DisplayName("Enable logging")]
        public bool EnableLogging { get; set; }

        [DisplayName("Path to server log file")]
        public string ServerLogFilePath { get; set; }
    }
}
