/*
 * Connects the stored connector configuration to FileSystemMethods. It packs domain, user,
 * password and logon type into a FileSystemCredentials object that becomes the constructor
 * argument of the API source. It checks user-supplied credentials by building a one-off
 * FileSystemMethods. It strips the password before configuration is exported as JSON.
 */
using System.Collections.Generic;
using System.Security;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Connector to integrate different FileSystems in GS Flow
    /// </summary>
    public class FileSystemConnector : AssemblyApiConnector<FileSystemConnectorConfiguration>
    {
        public override void ConfigureApiSource()
        {
            // The plain-text configured password is copied character by character into a
            // SecureString because FileSystemCredentials holds it in that form.
            var password = new SecureString();
            foreach (var l in ConnectorConfiguration.Password)
            {
                password.AppendChar(l);
            }
            ApiSource.CtorArguments = new object[] {new FileSystemMethods.FileSystemCredentials {
                Domain = ConnectorConfiguration.Domain,
                Username = ConnectorConfiguration.User,
                Password = password,
                LogonType = ConnectorConfiguration.SimpleImpersonationLogonType
            }};
        }

        public sealed override bool ValidateMethodInputInDesignTime => true;

        /// <summary>
        /// Uses the configured domain and logon type but the user and password passed in, and
        /// returns whatever FileSystemMethods.TestCredentials reports.
        /// </summary>
        public override bool TestCredentials(string user, string password)
        {
            var passwordSecureString = new SecureString();
            foreach (var l in password)
            {
                passwordSecureString.AppendChar(l);
            }

            return
                new FileSystemMethods(new FileSystemMethods.FileSystemCredentials()
                {
                    Domain = ConnectorConfiguration.Domain,
                    Password = passwordSecureString,
                    Username = user,
                    LogonType = ConnectorConfiguration.SimpleImpersonationLogonType
                }
                ).TestCredentials();
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Removing the Password key keeps the secret out of the export. The passed dictionary
            // itself is changed and returned, and a configuration without that key passes through
            // as is.
            configuration.Remove("Password");
            return configuration;
        }
    }
}
