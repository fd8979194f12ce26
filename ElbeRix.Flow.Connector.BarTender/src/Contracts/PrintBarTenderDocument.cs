/*
 * Describes the BarTender document print operation and supplies the default inputs such an
 * operation uses. Subclasses pass their own identifier, display name and document path, and
 * FullName stores that path as a serialized member. GetDefaultInputParameterDescriptions yields
 * four inputs in a fixed order: printer, print job name, document password and identical copies.
 * Each of these is preset to a constant runtime value. The identifier constants give inputs fixed
 * keys, and only the first group of them is used by this method.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class PrintBarTenderDocument : OperationDescription
    {
        public const string EmbeddedDataInputIdentifier = "ediiA79AD2415AD246B18F22D57FBBC1B62D";
        public const string DataSourceInputIdentifier = "dsiiB61AC24E14A776C11A41321FAB14B941";
        public const string PrintJobInputIdentifier = "pjii023C7DF420CC4762AB1BABD41B45F7BC";
        public const string PrinterInputIdentifier = "piiBBF7808EA616448494BE99BADBC6C3E0";
        public const string PasswordInputIdentifier = "piv39GEP4O2973312MU299PJ1J22534R4A2";
        public const string IdenticalCopiesInputIdentifier = "icii33EF35B4131643AC971AD3E93415D8F3";

        public const string TextDatabaseInputIdentifier = "tdii268BFD2294C348A5A8C8F90AEA78E26C";
        public const string DatabaseInputIdentifier = "diiA8BA334A71AD4C66ACD94EEFE318AC97";
        public const string ImagePreviewInputIdentifier = "ipii0DA793ABAF8244A8BD71D27A54E8EB29";
        public const string FlowTableIdentifier = "ftiA44B7118A17B481492DC9CABF93C3C8B";

        [DataMember]
        public string FullName
        {
            get;
            set;
        }

        public override string HelpLink
        {
            get
            {
                return "print";
            }
        }

        /// <summary>
        /// Every document operation created through here passes true as the third base argument,
        /// unlike list-printers, and gets the icon-file icon.
        /// </summary>
        public PrintBarTenderDocument(string identifier, string displayName, string fullPath) :
            base(identifier, displayName, true)
        {
            Icon = "icon-file";
            FullName = fullPath;
        }

        /// <summary>
        /// This is an iterator, so every enumeration builds new description objects; callers that
        /// modify them should materialize the sequence once.
        /// </summary>
        internal static IEnumerable<InputParameterDescription> GetDefaultInputParameterDescriptions()
        {
            // The printer input defaults to an empty constant string, and its label states that an
            // empty value selects the default printer.
            var printer = new InputParameterDescription(PrinterInputIdentifier, "Printer (leave empty to use default printer)", WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
            {
                DefaultValue = ""
            };
            printer.DotNetType = typeof(string);
            printer.RuntimeValue = new RuntimeConfiguration
            {
                Mode = RuntimeMode.Constant,
                Value = ""
            };
            yield return printer;

            var printJob = new InputParameterDescription(PrintJobInputIdentifier, "Print job name", WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
            {
                DefaultValue = ""
            };
            printJob.DotNetType = typeof(string);
            printJob.RuntimeValue = new RuntimeConfiguration
            {
                Mode = RuntimeMode.Constant,
                Value = ""
            };
            yield return printJob;

            // The password is described like the other string inputs, as an empty constant unless
            // the workflow sets it.
            var password = new InputParameterDescription(PasswordInputIdentifier, "Document password", WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
            {
                DefaultValue = ""
            };
            password.DotNetType = typeof(string);
            password.RuntimeValue = new RuntimeConfiguration
            {
                Mode = RuntimeMode.Constant,
                Value = ""
            };
            yield return password;

            // This is the only input typed int, yet its default and runtime value are still given
            // as the string "1", so the default is one copy.
            var identicalCopies = new InputParameterDescription(IdenticalCopiesInputIdentifier, "Number of identical copies to print", WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
            {
                DefaultValue = "1"
            };
            identicalCopies.DotNetType = typeof(int);
            identicalCopies.RuntimeValue = new RuntimeConfiguration {
                Mode = RuntimeMode.Constant,
                Value = "1" };
            yield return identicalCopies;
        }
    }
}
