/*
 * Supplies the task editor for connectors tagged "maximo", opening a MaximoCommandEditor on the
 * connector's MaximoBaseAddress. Any other connector type makes the cast throw
 * InvalidCastException.
 */
using ElbeRix.Flow.Connector.Maximo;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    [FlowConnectorUI("maximo")]
    public class MaximoConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            var connector = (MaximoConnector)connectorInstance;
            return new MaximoCommandEditor(connector.MaximoBaseAddress);
        }
    }
}
