/*
 * Passes the configuration to the API source and strips the certificate password from JSON
 * exports.
 */
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    public class ExternalOAuth2ProviderConnector : AssemblyApiConnector<ExternalOAuth2ProviderConfiguration>
    {
        public override void ConfigureApiSource()
        {
            // The API source is constructed with the configuration as its only argument.
            ApiSource.CtorArguments = new object[] { ConnectorConfiguration };
        }

        public override bool TestCredentials(string user, string password)
        {
            // Accepts any user and password.
            return true;
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            var c = configuration.FromDictionary<ExternalOAuth2ProviderConfiguration>();
            // Cleared so the exported dictionary never carries the certificate password.
            c.Jwt.PasswordToCertificateFile = string.Empty; 
            return c.ToDictionary();
        }
    }
}
