/*
 * Supplies, for connectors under the "sap" FlowConnectorUI attribute, task editors that wrap the
 * given connector in a SapCommandEditor.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.SAP;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.SAP
{
    [FlowConnectorUI("sap")]
    public class SAPConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            // The direct cast throws InvalidCastException for a connector that is not an
            // ISAPConnector.
            return new SapCommandEditor((ISAPConnector)connectorInstance);
        }
    }
}
