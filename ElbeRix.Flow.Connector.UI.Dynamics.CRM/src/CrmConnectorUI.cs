/*
 * Registers this UI under the key "crm" and creates a command editor for the given connector,
 * which must be a CrmConnector.
 */
using ElbeRix.Flow.Connector.Dynamics.CRM;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    [FlowConnectorUI("crm")]
    public class CrmConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            return new CrmCommandEditor((CrmConnector)connectorInstance);
        }
    }
}
