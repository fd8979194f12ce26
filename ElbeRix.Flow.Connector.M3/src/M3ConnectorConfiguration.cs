/*
 * Holds the M3 connection settings a user can configure and opens connections to the M3 server
 * from them. ConnectServer and TestCredentials both pass the server name, port and advanced
 * settings to M3Connection.Connect. ConnectServer falls back to the global runtime credentials,
 * while TestCredentials uses only the credentials it is given together with a fixed program name.
 */
using System.Collections.Concurrent;
using ElbeRix.Flow.Connector.ConfigurationSubSection;

using static ElbeRix.Flow.Connector.ConnectorConfiguration;

namespace ElbeRix.Flow.Connector.M3
{
	public class M3ConnectorConfiguration : ConnectorConfiguration
	{

        /// <summary>
        /// These tags are the keys named in the UserConfigurable attributes below; the password and
        /// design-time password values also match the literal keys that M3Connector removes on
        /// export.
        /// </summary>
        public const string HOST_TAG = "host";
        public const string PORT_TAG = "port";
        public const string CONODIVI_TAG = "conoDivi";
        public const string LIBRARY_TAG = "library";
        public const string USERNAME_TAG = "username";
        public const string PASSWORD_TAG = "password";
        public const string DESIGN_USERNAME_TAG = "designTimeUsername";
        public const string DESIGN_PASSWORD_TAG = "designTimePassword";
        public const string ADVANCED_CONFIG_TAG = "m3AdvancedConfig";

        /// <summary>
        /// Fixed program name passed to Connect when only a login is being checked.
        /// </summary>
        private const string APPLICATION_NAME = "MRS001MI";

        [UserConfigurable(HOST_TAG, 1, "M3 Server Name", false)]
        public string ApplicationServer { get; set; }

        [UserConfigurable(PORT_TAG, 2, "Port Number", false)]
        public int Port { get; set; }

        [UserConfigurable(CONODIVI_TAG, 3, "CONO DIVI Parameter", false)]
        public string ConoDivi { get; set; }

        [UserConfigurable(USERNAME_TAG, 4, "Global runtime username", true)]
        public string Username { get; set; }

        [UserConfigurable(PASSWORD_TAG, 5, "Global runtime password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string Password { get; set; }

        [UserConfigurable(DESIGN_USERNAME_TAG, 6, "Design time username", true)]
        public string DesignTimeUsername { get; set; }

        [UserConfigurable(DESIGN_PASSWORD_TAG, 7, "Design time password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string DesignTimePassword { get; set; }

        /// <summary>
        /// Starts as an empty instance, so Connect receives an advanced-configuration object unless
        /// a caller sets this to null.
        /// </summary>
        [UserConfigurable(ADVANCED_CONFIG_TAG, 7, "Advanced configuration", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.mappingField)]
        public M3AdvancedConfiguration ExtendedConfiguration { get; set; } = new M3AdvancedConfiguration();



        public Interface.M3Connection ConnectServer(string username, string password, string program)
        {
            // A null or empty argument falls back to the global runtime value, but a
            // whitespace-only argument is passed through unchanged. For example,
            // ConnectServer(null, "x", p) connects with Username and "x". The caller owns the
            // returned connection.
            return Interface.M3Connection.Connect(ApplicationServer, Port,
                    !string.IsNullOrEmpty(username) ? username : Username, !string.IsNullOrEmpty(password) ? password : Password,
                    program, ExtendedConfiguration
                    );

        }

        public override bool RequiresAuthentication
        {
            // True when either global runtime credential is null, empty or whitespace, meaning
            // ConnectServer has no complete fallback login.
            get { return (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password)); }
        }

        public  bool TestCredentials(string user, string password)
        {
            try
            {
                // The connection is opened only to prove the login works and is disposed straight
                // away.
                using (Interface.M3Connection.Connect(ApplicationServer, Port,
                                        user, password,
                                        APPLICATION_NAME, ExtendedConfiguration))
                {
                    return true;
                }
            }
            catch
            {
                // Every exception from connecting or disposing yields false, so the cause of a
                // failure is not passed on.
                return false;

            }
        }

    }
}
