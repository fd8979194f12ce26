/*
 * Declares the user-facing connection settings, ordered on screen by each UserConfigurable index.
 * Username and Password are flagged as secret, and Password is typed as password text. The three
 * subsections are created on construction, so they are not null unless replaced.
 */
using ElbeRix.Flow.ApiConnector;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.FTP
{
    public class FTPConnectorConfiguration : ConnectorConfiguration
    {
        /// <summary>
        /// This is true when Username is null, empty or whitespace, e.g. "  ", so a connection
        /// without a username is reported as needing authentication.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(Username) ? true : false;

        [UserConfigurable(index: 1)]
        public string Address { get;set;}

        /// <summary>
        /// There is no default, so Port starts at 0 until it is configured.
        /// </summary>
        [UserConfigurable(index: 2)]
        public int Port { get; set; }

        [ApiUsername]
        [UserConfigurable(index:3, isSecret: true)]
        public string Username { get; set; }

        [ApiPassword]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.PasswordText)]
        [UserConfigurable(index: 4, isSecret: true)]
        public string Password { get; set; }

        /// <summary>
        /// The subsection type is named by an assembly-qualified string, so renaming the class,
        /// namespace or assembly requires updating this text.
        /// </summary>
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.SubSectionSelectable)]
        [UserConfigurable("ElbeRix.Flow.Connector.FTP.CommunicationSettings, ElbeRix.Flow.Connector.FTP", 5, "Communication settings")]
        public CommunicationSettings CommunicationSettings { get; set; } = new CommunicationSettings();

        [ConfigurationDataType(ConnectorConfigurationKey.DataType.SubSectionSelectable)]
        [UserConfigurable("ElbeRix.Flow.Connector.FTP.SSLTLSConfiguration, ElbeRix.Flow.Connector.FTP", 6, "SSL / TLS settings")]
        public SSLTLSConfiguration SSLTLS { get; set; } = new SSLTLSConfiguration();

        /// <summary>
        /// Index 129 sorts logging after all other settings, and unlike the two subsections above
        /// it gets no caption argument.
        /// </summary>
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.SubSectionSelectable)]
        [UserConfigurable("ElbeRix.Flow.Connector.FTP.LoggingConfiguration, ElbeRix.Flow.Connector.FTP", 129)]
        public LoggingConfiguration Logging { get; set; } = new LoggingConfiguration();
    }
}
