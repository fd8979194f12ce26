/*
 * Describes a "Read detailed" operation with no side effects for one OPC node. Its only input is
 * the session configuration, and its single output "value" wraps the node's .NET type in an
 * operation result type.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.OPCUA.VariableOperations;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public sealed class ReadValueOperation : OPCOperation
    {
        /// <summary>
        /// The identifier gets an "_rd" suffix, so "Temp" becomes "Temp_rd".
        /// </summary>
        public ReadValueOperation(string identifier, ReferenceDescription opcNodeReferenceDescription, Type outputType) : base($"{identifier}_rd", "Read detailed", false)
        {
            ReferenceDescription = opcNodeReferenceDescription;

            Inputs = new List<InputParameterDescription>();
            AddDefaultInputParameters();

            Type concreteType;
            // Picks the result wrapper: null or void gives plain OperationResult, a non-class type
            // such as int gives OperationResultPrimitive<int>, and a class such as string gives
            // OperationResult<string>.
            if (outputType == null || outputType == typeof(void))
            {
                concreteType = typeof(OperationResult);
            }
            else if (!outputType.IsClass)
            {
                concreteType = typeof(OperationResultPrimitive<>).MakeGenericType(outputType);
            }
            else
            {
                concreteType = typeof(OperationResult<>).MakeGenericType(outputType);
            }

            Outputs = new List<OutputParamterDescription>()
            {
                DLLConverter.GetOutputParamterDescription("value", "Value", concreteType),
            };
        }

        /// <summary>
        /// Same scheme as the other operations, with the ".ReadValue" suffix.
        /// </summary>
        public override string GetGlobalIdentifier() => ReferenceDescription.NodeId?.ToString() + ".ReadValue";
    }
}
