/*
 * Builds the connector's API source and exports its configuration unchanged.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class ModbusTCPConnector : AssemblyApiConnector<ModbusTCPConnectorConfiguration>
{
    public override void ConfigureApiSource()
    {
        // The connector configuration is passed as the only constructor argument; ReadOperations
        // and WriteOperations each take exactly one ModbusTCPConnectorConfiguration.
        ApiSource.CtorArguments = new object[1] { base.ConnectorConfiguration };
    }

    public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
    {
        return configuration;
    }
}
