/*
 * Supplies the "m3" task editor by casting the connector to M3Connector, which throws for any
 * other connector type.
 */
using ElbeRix.Flow.Connector.M3;

namespace ElbeRix.Flow.Connector.UI.M3
{
    [FlowConnectorUI("m3")]
    public class M3ConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            return new M3CommandEditor((M3Connector)connectorInstance);
        }
    }
}
