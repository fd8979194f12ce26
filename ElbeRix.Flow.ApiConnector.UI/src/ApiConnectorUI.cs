/*
 * Builds a task editor for an API connector by binding a new ApiConnectorTaskEditor to the given
 * connector instance before returning it.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using System.Windows.Forms;

namespace ElbeRix.Flow.ApiConnector.UI
{
    public class ApiConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            ApiConnectorTaskEditor apiTaskEditor = new ApiConnectorTaskEditor();

            // The cast throws InvalidCastException unless the connector derives from
            // ApiConnectorBase; null passes through.
            ApiConnectorBase apiInstance = (ApiConnectorBase)connectorInstance;
            apiTaskEditor.SetApiConnector(apiInstance);


            return apiTaskEditor;
        }
    }
}
