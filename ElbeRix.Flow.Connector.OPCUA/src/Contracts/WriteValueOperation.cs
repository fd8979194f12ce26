/*
 * Describes the detailed write of a variable node: a required "Value" input of the variable's .NET
 * type plus the default inputs, and an output typed OperationResult<WriteValueOutput>. It keeps
 * the target data type id alongside the reference.
 */
using Opc.Ua;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector.OPCUA.VariableOperations;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public sealed class WriteValueOperation : OPCOperation
    {
        [DataMember]
        public Int32 DataTypeId { get; set; }

        public WriteValueOperation(string identifier, ReferenceDescription opcNodeReferenceDescription, Type inputType, Int32 dataTypeId)
            : base(identifier + "_wd", "Write detailed", true)
        {
            ReferenceDescription = opcNodeReferenceDescription;

            Inputs = new List<ElbeRix.Flow.ApiConnector.Contracts.InputParameterDescription>
            {
                DLLConverter.GetInputParameterDescription(
                    "input",
                    "Value",
                    true,
                    inputType,
                    null,
                    BindingFlags.Instance | BindingFlags.Public)
            };
            DataTypeId = dataTypeId;
            // Runs after Inputs is assigned, so it works on the list that already holds the Value
            // input.
            AddDefaultInputParameters();

            Outputs = new List<ElbeRix.Flow.ApiConnector.Contracts.OutputParamterDescription>
            {
                DLLConverter.GetOutputParamterDescription(
                    "value",
                    "Value",
                    typeof(ElbeRix.Flow.ApiConnector.OperationResult<WriteValueOutput>),
                    BindingFlags.Instance | BindingFlags.Public)
            };
        }

        public override string GetGlobalIdentifier()
        {
            // Unlike VariableOperation, the identifier is left out, so the result depends only on
            // the node id; a null NodeId gives ".WriteValue".
            return ReferenceDescription.NodeId?.ToString() + ".WriteValue";
        }
    }
}
