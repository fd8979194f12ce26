/*
 * Registers under the key "xmlfile" and returns a new task editor on each call, without using the
 * connector instance or storage.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;

namespace ElbeRix.Flow.Connector.UI.XmlFileConnector
{
	[FlowConnectorUI("xmlfile")]
	public class XmlFileConnectorUI : IFlowConnectorUI
	{
		public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
		{
			return new CreateXmlFileTaskEditor();
		}
	}
}
