using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Html2Pdf;
using ElbeRix.Flow.Connector.UI.Html2Pdf;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf
{
    /// <summary> 
    /// ConnectorUI implementation 
    /// This class returns the TaskEditor UI to configure the parameters of this Connector Task 
    /// </summary> 
    [FlowConnectorUIAttribute("html2pdf")]
    public class Html2PdfConnectorUI : IFlowConnectorUI
    {
        /// <summary>
        /// The private storage argument is not passed on; the editor reaches storage through the
        /// connector instance instead.
        /// </summary>
        public IFlowConnectorTaskEditor CreateTaskEditor(ElbeRix.Flow.Connector.IFlowConnector connectorInstance, ElbeRix.Flow.Connector.IFlowConnectorPrivateStorage storage)
        {
            // The cast throws InvalidCastException if the framework hands over a connector that is
            // not an Html2PdfConnector.
            return new Html2PdfTaskEditor((Html2PdfConnector)connectorInstance);
        }
    }
}
