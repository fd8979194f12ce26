using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.Assembly
{
    /// <summary>
    /// An operation that is a method of a .NET class: the class, the method name and its parameter
    /// types identify the method to call.
    /// </summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class AssemblyMethodDescription : OperationDescription
    {
        public AssemblyMethodDescription()
        {
        }

        public AssemblyMethodDescription(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects)
        {
        }

        /// <summary>The full name of the class that declares the method.</summary>
        [DataMember]
        public string DeclaringTypeName { get; set; }

        [DataMember]
        public string MethodName { get; set; }

        /// <summary>The full names of the method's parameter types, in order.</summary>
        [DataMember]
        public string[] ParameterTypeNames { get; set; }

        public override string GetGlobalIdentifier()
        {
            return DeclaringTypeName + "." + Identifier;
        }
    }

    /// <summary>A trigger (an [ApiTrigger] method that waits for an event) of a .NET class.</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class AssemblyTriggerDescription : TriggerDescription
    {
        public AssemblyTriggerDescription()
        {
        }

        public AssemblyTriggerDescription(string identifier, string displayName) : base(identifier, displayName)
        {
        }

        [DataMember]
        public string DeclaringTypeName { get; set; }

        [DataMember]
        public string MethodName { get; set; }

        [DataMember]
        public string[] ParameterTypeNames { get; set; }

        public override string GetGlobalIdentifier()
        {
            return DeclaringTypeName + "." + Identifier;
        }
    }
}
