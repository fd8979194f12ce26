/*
 * Print-document variant where the .btw file is chosen through a file dialog, so the base receives
 * an empty path and the file requirement supplies the choice.
 */
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class EmbeddedPrintBarTenderDocument : PrintBarTenderDocument
    {
        public EmbeddedPrintBarTenderDocument() : 
            base("embeddedPrintBarTenderDocument", "Manually select BarTender Document", "")
        {
            // The filter uses the pipe-separated description|pattern form of Windows file dialogs,
            // which limits selection to .btw files.
            FileInputRequirement = new FileInputRequirement
            {
                Filter = "BarTender-document (*.btw)|*.btw",
                FileDialogTitle = "Select BarTender document",
                Extension = "btw"
            };
        }

        public override string HelpLink => "manually_select";
    }

}
