/*
 * Registers the editor UI for the connector kind "MaximoGeneric". For each task edit it wraps the
 * given connector in a MaximoGenericTaskEditor.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector
{
  [FlowConnectorUIAttribute("MaximoGeneric")]
  public class MaximoGenericConnectorUI : IFlowConnectorUI
  {
    public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
    {
      // The cast throws InvalidCastException if a connector of any other type is passed in.
      return new MaximoGenericTaskEditor((ElbeRix.Flow.Connector.MaximoGeneric.MaximoGenericConnector)connectorInstance);
    }
  }
}
