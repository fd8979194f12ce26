/*
 * Defines a compound output parameter that comes pre-filled with three atom children describing a
 * failure: a Boolean HasFailed, a String ErrorMessage and an Int32 ErrorCode, each with its .NET
 * type set.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class MultiOPCMethodOutputDescription : OutputParamterDescription
    {
        /// <summary>
        /// The base gets the Compound type and an empty child list, and the three children are
        /// added to ComplexContents afterwards in a fixed order.
        /// </summary>
        public MultiOPCMethodOutputDescription(string identifier, string displayName) : base(identifier, displayName, WorkflowVariable.VariableType.Compound, new List<MethodParameterDescription>())
        {
            // Each child uses one string as both its identifier and its display name, and has an
            // empty nested list of its own.
            ComplexContents.Add(new OutputParamterDescription("HasFailed", "HasFailed", WorkflowVariable.VariableType.Atom, new List<MethodParameterDescription>())
            {
                DotNetType = typeof(System.Boolean),
            });
            ComplexContents.Add(new OutputParamterDescription("ErrorMessage", "ErrorMessage", WorkflowVariable.VariableType.Atom, new List<MethodParameterDescription>())
            {
                DotNetType = typeof(System.String),
            });
            ComplexContents.Add(new OutputParamterDescription("ErrorCode", "ErrorCode", WorkflowVariable.VariableType.Atom, new List<MethodParameterDescription>())
            {
                DotNetType = typeof(System.Int32),
            });
        }
    }
}
