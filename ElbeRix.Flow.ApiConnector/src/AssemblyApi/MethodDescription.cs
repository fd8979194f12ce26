using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>An operation with its inputs and outputs given at once.</summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class MethodDescription : OperationDescription
    {
        public MethodDescription(string identifier, string displayName, bool hasSideEffects, InputParameterDescription[] inputs, MethodParameterDescription[] outputs)
            : base(identifier, displayName, hasSideEffects)
        {
            Inputs = inputs?.ToList() ?? new List<InputParameterDescription>();
            Outputs = outputs?.OfType<OutputParamterDescription>().ToList() ?? new List<OutputParamterDescription>();
        }
    }

    /// <summary>A parameter name with the full name of its type (to tell overloads apart).</summary>
    public class ParameterNameWithType
    {
        public string Name { get; set; }

        public string TypeName { get; set; }
    }
}
