/*
 * Describes the operations that run a BarTender XML script, which is either read from a file or
 * passed as a string, and the result they return. The identifier embeds the flag, giving
 * xmlScript_from_file_True or xmlScript_from_file_False, so the two variants stay distinct.
 * PrintFromFile drives both the label of the single input and the help link. The output is
 * described by reflecting over OperationResult<ScriptResults>.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;


namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class XmlScriptOperation : OperationDescription
    {
        public XmlScriptOperation(bool fromFile, string displayName)
            :base($"xmlScript_from_file_{fromFile}", displayName, true)
        {
            PrintFromFile = fromFile;
        }

        [DataMember]
        public bool PrintFromFile { get; set; }

        public const string StringInputIdentifier = "sii126E1E3F6A114762AB1BABD4178EFBA3";

        #region Static
        /// <summary>
        /// Both branches use StringInputIdentifier and differ only in the label, Filename or Script
        /// value, so code that reads the input needs only one key.
        /// </summary>
        internal static IList<InputParameterDescription> GetInputParameterDescriptions(bool printFromFile)
        {
            if (printFromFile)
            {
                return new List<InputParameterDescription>
                {
                    new InputParameterDescription(StringInputIdentifier, "Filename", Engine.Model.Variables.WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
                };
            }
            return new List<InputParameterDescription>
            {
                new InputParameterDescription(StringInputIdentifier, "Script value", Engine.Model.Variables.WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], false)
            };
        }

        internal static IList<OutputParamterDescription> GetOutputParameterDescriptions()
        {
            return new List<OutputParamterDescription>
            {
                DLLConverter.GetOutputParamterDescription(
                    "Value",
                    "Value",
                    typeof(OperationResult<ScriptResults>), 
                    BindingFlags.Instance | BindingFlags.Public)
            };
        }

        #endregion

        public override string HelpLink
        {
            get
            {
                if (PrintFromFile)
                {
                    return "printfromxml_file";
                }
                else
                {
                    return "printfromxml_string";
                }
            }
        }
    }

    /// <summary>
    /// Carries the XML reply as text together with the engine messages, each converted to a
    /// BtMessage whose severity is a string.
    /// </summary>
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class ScriptResults
    {
        [DataMember]
        public string XmlResponse { get; set; }

        [DataMember]
        public BtMessage[] Messages { get; set; }
    }
}
