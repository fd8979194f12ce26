/*
 * Hooks ModbusTCPConnector into the generic connector metadata service.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class MetadataService : ApiConnectorMetadataService<ModbusTCPConnector>
{
}
