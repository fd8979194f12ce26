/*
 * Connector entry point that passes its configuration object to the API source and removes the
 * password before the settings are exported as JSON.
 */
using System.Collections.Generic;

using System.Windows.Forms;
using ElbeRix.Flow.ApiConnector;
using static ElbeRix.Flow.Connector.FTP.FTPConnectorConfiguration;

namespace ElbeRix.Flow.Connector.FTP
{
    public class FTPConnector: AssemblyApiConnector<FTPConnectorConfiguration>
    {
        public override void ConfigureApiSource()
        {
            // The whole configuration is the only constructor argument, so the object built from
            // ApiSource receives every setting, subsections included.
            ApiSource.CtorArguments = new object[] { ConnectorConfiguration };
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // The key is removed by property name, so the export key must equal "Password". If it
            // is absent, Remove simply returns false. The caller's dictionary is changed in place
            // and returned.
            configuration.Remove(nameof(FTPConnectorConfiguration.Password));
            return configuration;
        }
    }
}
