/*
 * Holds the user-editable Maximo connector settings and turns them into typed values. Each choice
 * is stored as a string carrying its configuration key, display order, label and allowed values. A
 * read-only enum property parses that string without regard to case and falls back to a default
 * when parsing fails. The logging options form a nested subsection. Equals compares the parsed
 * values and the logging fields one by one.
 */
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework;
using System;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    public class MaximoGenericConnectorConfig : ConnectorConfiguration, IEquatable<MaximoGenericConnectorConfig>
    {
        /// <summary>
        /// These tags are the dictionary keys the settings are read from and exported under.
        /// "password" is also the key the connector strips before JSON export, so the two must stay
        /// the same.
        /// </summary>
        private const string CONFIG_SERVER_NAME_TAG = "serverName";
        private const string CONFIG_USER_TAG = "user";
        private const string CONFIG_PASSWORD_TAG = "password";
        private const string CONFIG_AUTHENTICATION_TYPE = "AuthenticationType";
        private const string CONFIG_AUTH_HEADER_TYPE = "AuthHeaderType";
        private const string CONFIG_SOAP_VERSION = "SoapVersion";
        private const string CONFIG_PROTOCOL_TYPE = "ProtocolType";

        [UserConfigurable(CONFIG_SERVER_NAME_TAG, 1, "Server Name")]
        public string ServerName { get; set; }

        [UserConfigurable(CONFIG_USER_TAG, 2, "User")]
        public string MaximoUser { get; set; }

        [UserConfigurable(CONFIG_PASSWORD_TAG, 3, "Password")]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string MaximoPwd { get; set; }

        /// <summary>
        /// Compares the parsed enum values rather than the raw strings, so "basic" and "Basic"
        /// count as equal. Both objects must have a non-null LoggingConfiguration.
        /// </summary>
        public bool Equals(MaximoGenericConnectorConfig other)
        {
            return other != null
                    && AuthenticationType == other.AuthenticationType
                    && AuthHeaderType == other.AuthHeaderType
                    && MaximoPwd == other.MaximoPwd
                    && MaximoUser == other.MaximoUser
                    && ServerName == other.ServerName
                    && SoapVersion == other.SoapVersion
                    && ProtocolType == other.ProtocolType
                    && LoggingConfiguration.LogRequests == other.LoggingConfiguration.LogRequests
                    && LoggingConfiguration.LogResponses == other.LoggingConfiguration.LogResponses
                    && LoggingConfiguration.LogFilePath == other.LoggingConfiguration.LogFilePath;
        }

        /// <summary>
        /// Same rule as the connector's property: true only when MaximoUser is null or empty.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrEmpty(MaximoUser);

        [UserConfigurable(CONFIG_AUTHENTICATION_TYPE, 4, "Authentication Type")]
        [AllowedValue(nameof(MaximoAuthenticationType.Basic))]
        [AllowedValue(nameof(MaximoAuthenticationType.Base64))]
        public string AuthenticationTypeStr { get; set; } = MaximoAuthenticationType.Basic.ToString();

        [UserConfigurable(CONFIG_AUTH_HEADER_TYPE, 5, "Authorization Header Type")]
        [AllowedValue(nameof(MaximoAuthHeaderType.Authorization))]
        [AllowedValue(nameof(MaximoAuthHeaderType.MAXAUTH))]
        public string AuthHeaderTypeStr { get; set; } = MaximoAuthHeaderType.MAXAUTH.ToString();

        /// <summary>
        /// TryParse ignores case here, so "base64" yields Base64, while an unknown string such as
        /// "Digest" falls back to Basic.
        /// </summary>
        public MaximoAuthenticationType AuthenticationType => Enum.TryParse(AuthenticationTypeStr, true, out MaximoAuthenticationType type) ? type : MaximoAuthenticationType.Basic;

        /// <summary>
        /// Any string that does not parse falls back to MAXAUTH, which is also the string default.
        /// </summary>
        public MaximoAuthHeaderType AuthHeaderType => Enum.TryParse(AuthHeaderTypeStr, true, out MaximoAuthHeaderType type) ? type : MaximoAuthHeaderType.MAXAUTH;

        [UserConfigurable(CONFIG_SOAP_VERSION, 6, "Soap Version")]
        [AllowedValue(nameof(SoapVersion.Soap11), "Soap 1.1")]
        [AllowedValue(nameof(SoapVersion.Soap12), "Soap 1.2")]
        public string SoapVersionStr { get; set; } = ElbeRix.Flow.WsRuntime.SoapVersion.Soap12.ToString();

        [UserConfigurable(CONFIG_PROTOCOL_TYPE, 7, "Protocol")]
        [AllowedValue(nameof(ElbeRix.Flow.WsRuntime.ProtocolType.Http), "Http")]
        [AllowedValue(nameof(ElbeRix.Flow.WsRuntime.ProtocolType.Https), "Https")]
        public string ProtocolTypeStr { get; set; } = ElbeRix.Flow.WsRuntime.ProtocolType.Http.ToString();

        /// <summary>
        /// The wrapper formats this value straight into the WSDL URL, so the enum name becomes the
        /// scheme text; an unparseable string gives Http.
        /// </summary>
        public ProtocolType ProtocolType => Enum.TryParse(ProtocolTypeStr, true, out ElbeRix.Flow.WsRuntime.ProtocolType type) ? type : ElbeRix.Flow.WsRuntime.ProtocolType.Http;

        /// <summary>
        /// Falls back to Soap12. The wrapper maps only Soap11 to the runtime's older SOAP version.
        /// </summary>
        public SoapVersion SoapVersion => Enum.TryParse(SoapVersionStr, true, out ElbeRix.Flow.WsRuntime.SoapVersion type) ? type : ElbeRix.Flow.WsRuntime.SoapVersion.Soap12;

        /// <summary>
        /// The key is the assembly-qualified name of the subsection type rather than a short tag.
        /// Its order number 7 is the same as that of ProtocolTypeStr.
        /// </summary>
        [UserConfigurable("ElbeRix.Flow.Connector.MaximoGeneric.MaximoGenericConnectorLoggingConfiguration, ElbeRix.Flow.Connector.MaximoGeneric", 7, "Logging settings")]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Subsection)]
        public MaximoGenericConnectorLoggingConfiguration LoggingConfiguration { get; set; } = new MaximoGenericConnectorLoggingConfiguration();
    }

    /// <summary>
    /// Logging options handed to WsWrapper through ILoggingConfiguration. Both flags default to
    /// false and the path to an empty string.
    /// </summary>
    public class MaximoGenericConnectorLoggingConfiguration : ConnectorConfigurationSubSection, ILoggingConfiguration
    {
        [FriendlyName("Log outgoing requests")]
        [DisplayName("Log outgoing requests")]
        public bool LogRequests { get; set; }

        [FriendlyName("Log incoming responses")]
        [DisplayName("Log incoming responses")]
        public bool LogResponses { get; set; }

        [FriendlyName("Path where to write log files")]
        [DisplayName("Path where to write log files")]
        public string LogFilePath { get; set; } = string.Empty;
    }
}
