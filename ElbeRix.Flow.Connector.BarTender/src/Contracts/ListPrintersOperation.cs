/*
 * Describes the list-printers operation and the PrinterInfo record it reports. The operation takes
 * no inputs, and its single output, named Value, is built by reflecting over the public instance
 * members of OperationResult<PrinterInfo[]>. The output description therefore follows that result
 * type. Its third base argument is false, while the document-printing operations pass true.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class ListPrintersOperation : OperationDescription
    {
        public ListPrintersOperation() :
            base("listPrinters", "List printers", false)
        {
        }

        internal static IList<InputParameterDescription> GetInputParameterDescriptions()
        {
            // Returns an empty list rather than null, so callers can enumerate the inputs without
            // a null check.
            return new List<InputParameterDescription>();
        }

        internal static IList<OutputParamterDescription> GetOutputParameterDescriptions()
        {
            return new List<OutputParamterDescription>
            {
                DLLConverter.GetOutputParamterDescription(
                    "Value",
                    "Value",
                    typeof(OperationResult<PrinterInfo[]>),
                    BindingFlags.Instance | BindingFlags.Public)
            };
        }

        public override string HelpLink
        {
            get { return "listprinters"; }
        }
    }

    /// <summary>
    /// Plain serializable record; all five properties are data members and travel inside the
    /// operation's result array.
    /// </summary>
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class PrinterInfo
    {
        [DataMember]
        public string PrinterName { get; set; }

        [DataMember]
        public string DriverName { get; set; }

        [DataMember]
        public string PortName { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }
    }
}
