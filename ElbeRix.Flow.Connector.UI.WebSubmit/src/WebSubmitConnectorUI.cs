/*
 * Builds the task editor for "websubmit" connectors by wrapping the given connector instance in a
 * WebSubmitEditorControl.
 */
using System.Windows.Forms;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.WebSubmit;

namespace ElbeRix.Flow.Connector.UI.WebSubmit
{
    [FlowConnectorUIAttribute("websubmit")]
    public class WebSubmitConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            // The explicit cast throws InvalidCastException for any other connector type, while a
            // null instance passes through as null.
            return new WebSubmitEditorControl((WebSubmitConnector)connectorInstance);
        }
    }
}
