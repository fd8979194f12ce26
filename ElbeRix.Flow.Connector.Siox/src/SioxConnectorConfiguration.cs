/*
 * Defines the user-editable Siox connector settings: serial bus values, a network connection
 * subsection and a logging subsection. Both subsections are created with their defaults, so they
 * are not null after construction. The logging subsection turns its own log-level enum into
 * System.Diagnostics.SourceLevels by matching names, and falls back to Error when that fails.
 */
using System.ComponentModel;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector;

using static ElbeRix.Flow.Connector.ConnectorConfigurationKey;

namespace ElbeRix.Flow.Connector.Siox
{
    public class SioxConnectorConfiguration : ConnectorConfiguration
    {
        public override bool RequiresAuthentication => false;

        [UserConfigurable(null, 2, null, true)]
        public int BaudRate { get; set; }

        [UserConfigurable(null, 3, "Communication port", true)]
        public string ComPort { get; set; }

        [UserConfigurable(typeof(NetworkConnectionSettings), 5, "Network Connection and BusH", false)]
        [ConfigurationDataType(DataType.Object)]
        public NetworkConnectionSettings NetworkConnection { get; set; } = new NetworkConnectionSettings();

        [UserConfigurable(typeof(LoggingConfiguration), 10, "Logging Setting", false)]
        [ConfigurationDataType(DataType.Object)]
        public LoggingConfiguration Logging { get; set; } = new LoggingConfiguration();
    }

    public class NetworkConnectionSettings :  ConnectorConfigurationSubSection
    {
        [DisplayName("Use network connections")]
        public bool NetworkConnection { get; set; }

        [DisplayName("Port")]
        public int Port { get; set; }

        [DisplayName("IP Address")]
        public string Address { get; set; } = "127.0.0.1";

        /// <summary>
        /// Defaults to 60000 ms, which is one minute.
        /// </summary>
        [DisplayName("Connection timeout (ms)")]
        public int ConnectionTimeout { get; set; } = 60000;
    }

    public class LoggingConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Enable logging")]
        public bool EnableLog { get; set; } = false;

        [DisplayName("Path to logfile")]
        public string LoggingPath { get; set; }

        [DisplayName("Max size of logfile (kB)")]
        public int MaxLogfileSize { get; set; }

        [DisplayName("Log level")]
        public SelectableLogLevels UserDefinedLogLevel { get; set; }

        public enum SelectableLogLevels { Critical, Error, Warning, Information, Verbose }

        public System.Diagnostics.SourceLevels LogLevel
        {
            get
            {
                // The mapping goes by name, not by number. For example, Information is 3 in
                // SelectableLogLevels but 15 in SourceLevels, so a cast would give the wrong
                // level. If UserDefinedLogLevel holds a value that is not defined in the enum,
                // GetName returns null, TryParse fails, and Error is returned.
                if (!System.Enum.TryParse(System.Enum.GetName(typeof(SelectableLogLevels), UserDefinedLogLevel), true, out System.Diagnostics.SourceLevels result))
                {
                    // use a reasonable default
                    return System.Diagnostics.SourceLevels.Error;
                }

                return result;
            }
        }
    }
}
