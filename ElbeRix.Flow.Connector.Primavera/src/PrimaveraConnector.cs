/*
 * Connects Primavera P6 to the connector framework. A configuration class holds the URL, user name
 * and password. The connector passes these values to P6Helper, either for a one-off credential
 * check or as constructor arguments for the API source. Exported configuration leaves out the
 * password.
 */
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Primavera
{
    public class PrimaveraConnector : AssemblyApiConnector<PrimaveraConnectorConfiguration>
    {
        public override bool TestCredentials(string user, string password)
        {
            // Builds a temporary P6Helper from the supplied user and password, but always uses the
            // configured Url.
            return new P6Helper(new P6Helper.PrimaveraCredentials
            {
                Username = user,
                Password = password,
                Url = ConnectorConfiguration.Url
            }).TestCredentials();
        }

        public sealed override bool ValidateMethodInputInDesignTime => false;

        public override void ConfigureApiSource()
        {
            // Reads the configuration when called, so later changes are only picked up if this
            // runs again.
            ApiSource.CtorArguments = new object[]
            {
                new P6Helper.PrimaveraCredentials
                {
                    Username = ConnectorConfiguration.UserName,
                    Password = ConnectorConfiguration.Password,
                    Url = ConnectorConfiguration.Url
                }
            };
        }

        /// <summary>
        /// Remove password for export, so user gets no password in export
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Changes the caller's dictionary itself and returns that same instance. The key
            // matches CONFIG_PASSWORD_TAG, and a missing key is simply ignored.
            configuration.Remove("password");
            return configuration;
        }
    }

    public class PrimaveraConnectorConfiguration : ConnectorConfiguration
    {
        /// <summary>
        /// True while UserName is null or empty.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrEmpty(UserName);

        public const string CONFIG_URL_TAG = "url";
        [UserConfigurable(key: CONFIG_URL_TAG, order: 1, displayText: "Url", required: true)]
        public string Url { get; set; } = string.Empty;

        public const string CONFIG_USERNAME_TAG = "userName";
        [UserConfigurable(key: CONFIG_USERNAME_TAG, order: 2, displayText: "Username", required: true)]
        public string UserName { get; set; } = string.Empty;

        public const string CONFIG_PASSWORD_TAG = "password";

        [UserConfigurable(key: CONFIG_PASSWORD_TAG, order: 3, displayText: "Password", required: true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string Password { get; set; } = string.Empty;
    }
}
