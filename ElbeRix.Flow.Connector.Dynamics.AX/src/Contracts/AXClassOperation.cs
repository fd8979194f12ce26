using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;


namespace ElbeRix.Flow.Connector.Dynamics.AX.Contracts
{

    /// <summary>
    /// An operation that calls a method on the named AX class.
    /// </summary>
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class AXClassOperation : OperationDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AXClassOperation"/> class.
        /// </summary>
        /// <param name="identifier">The identifier, i.e. the name of the query.</param>
        /// <param name="displayName">The display name, i.e. the query's label.</param>
        /// <param name="hasSideEffects">if set to <c>true</c> [has side effects], i.e. if
        /// executing this operation actually alters some state or not.</param>
        /// <param name="className">Name of the class.</param>
        public AXClassOperation(string identifier, string displayName, bool hasSideEffects, string className)
            : base(identifier, displayName, hasSideEffects)
        {
            //instantiate the input and output lists so they can be manipulated programmaticly (add parameter etc).
            ClassName = className;
            // Starts with empty lists so parameters can be added afterwards; the base
            // constructor's lists are replaced.
            Inputs = new System.Collections.Generic.List<InputParameterDescription>();
            // Outputs are empty too until a caller fills them.
            Outputs = new System.Collections.Generic.List<OutputParamterDescription>();
        }

        /// <summary>
        /// Gets or sets the name of the class.
        /// </summary>
        [DataMember]
        public string ClassName { get; set; }
    }
}
