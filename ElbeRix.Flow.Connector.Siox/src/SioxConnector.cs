/*
 * Connector that builds its API source with this connector's configuration as the only constructor
 * argument, and exports configuration to JSON unchanged.
 */
using System.Collections.Generic;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Siox
{
    public class SioxConnector : AssemblyApiConnector<SioxConnectorConfiguration>
    {
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration; // pass through
        }

        public override void ConfigureApiSource()
        {
            // The API source must be given this configuration before it is constructed.
            ApiSource.CtorArguments = new object[] { ConnectorConfiguration };
        }
    }
}
