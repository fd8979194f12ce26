/*
 * Connects the Flow API to the assembly-based connector host. FlowConnectorConfiguration holds the
 * values a user enters. ConfigureApiSource copies them into a single FlowCredentials object, which
 * becomes the API source's constructor arguments. ConfigurationForJsonExport drops the password
 * before export. The icon service is created once in the constructor and exposed read-only.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using Elberix.FlowHome.Flow.Contract;

namespace ElbeRix.Flow.Connector.Flow
{
    public class FlowConnector : AssemblyApiConnector<FlowConnectorConfiguration>
    {
        public FlowConnector()
        {
            this.IconService = new FlowConnectorIconService();
        }

        public override IIconService IconService { get; }

        public override void ConfigureApiSource()
        {
            // The array holds exactly one element, so the API source is built from the credentials
            // object alone. ConnectorConfiguration must already be set, or reading its properties
            // throws. InstanceName comes from the connector itself, not from the configuration's
            // own InstanceName property.
            this.ApiSource.CtorArguments = new object[]{ new FlowCredentials
            {
                Username = this.ConnectorConfiguration.User,

                Password = this.ConnectorConfiguration.Password,

                Url = this.ConnectorConfiguration.Url,

                FlowStorageServicesUrl = this.ConnectorConfiguration.FlowStorageServicesUrl,

                InstanceName = this.InstanceName

            }};
        }
        /// <summary>
        /// Configuration entries that should be included in the JSON export
        /// </summary>
        /// <param name="configuration">The full configuration</param>
        /// <returns>The configuration entries that should be included in the JSON export</returns>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Remove the password from the exported configuration.
            if (configuration.ContainsKey("Password"))
            {
                // The same dictionary instance is changed and returned, so the caller's dictionary
                // also loses the Password entry. A dictionary without that key is returned
                // unchanged.
                configuration.Remove("Password");
            }

            return configuration;
        }
    }

    /// <summary>
    /// Every string setting defaults to an empty string, never null, until it is set.
    /// </summary>
    public class FlowConnectorConfiguration : ConnectorConfiguration
    {
        /// <summary>
        /// Always false, whatever the User and Password values are.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Url, User, Password and FlowStorageServicesUrl carry 1, 2, 3 and 4 as the second
        /// attribute argument. Only Password and FlowStorageServicesUrl pass true as the last
        /// argument.
        /// </summary>
        [UserConfigurable(null, 2, null, false)]
        public string User { get; set; } = string.Empty;

        [UserConfigurable(null, 3, null, true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string Password { get; set; } = string.Empty;

        [UserConfigurable(null, 1, null, false)]
        public string Url { get; set; } = string.Empty;

        [UserConfigurable(null, 4, "Flow Storage Services Url", true)]
        public string FlowStorageServicesUrl { get; set; } = string.Empty;

        /// <summary>
        /// Has no UserConfigurable attribute and is not read by ConfigureApiSource.
        /// </summary>
        public string InstanceName { get; set; } = string.Empty;
    }
}
