using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.Dynamics.AX.Contracts
{
    /// <summary>
    /// An operation backed by a stored AX query; inputs and outputs come from the base constructor.
    /// </summary>
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class AXQueryOperation : OperationDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AXQueryOperation" /> class. 
        /// </summary>
        /// <param name="identifier">The identifier, i.e. the name of the query.</param>
        /// <param name="displayName">The display name, i.e. the query's label.</param>
        /// <param name="hasSideEffects">if set to <c>true</c> [has side effects], i.e. if
        /// executing this operation actually alters some state or not.</param>
        public AXQueryOperation(string identifier, string displayName, bool hasSideEffects)
            : base (identifier, displayName, hasSideEffects)
        {
        }
    }
}
