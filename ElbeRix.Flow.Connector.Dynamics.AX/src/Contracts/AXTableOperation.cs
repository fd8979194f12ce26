using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;


namespace ElbeRix.Flow.Connector.Dynamics.AX.Contracts
{

    /// <summary>
    /// Mode of the operation.
    /// </summary>
    public enum AXTableOperationType
    {
        /// <summary>
        /// Values are serialized by name, so renaming a member breaks stored operations.
        /// </summary>
        Create,
        Update,
        Delete
    }

    /// <summary>
    /// An operation that creates, updates or deletes rows in the named table.
    /// </summary>
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class AXTableOperation : OperationDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AXTableOperation"/> class.
        /// </summary>
        /// <param name="identifier">The identifier, i.e. the name of the query.</param>
        /// <param name="displayName">The display name, i.e. the query's label.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="hasSideEffects">if set to <c>true</c> [has side effects], i.e. if
        /// executing this operation actually alters some state or not.</param>
        /// <param name="operationType">Type of the operation</param>
        public AXTableOperation(string identifier, string displayName, bool hasSideEffects, string tableName, AXTableOperationType operationType)
            :base (identifier, displayName, hasSideEffects)
        {
            //instantiate the input and output lists so they can be manipulated programmaticly (add parameter etc).
            TableName = tableName;
            // Fresh empty lists, so parameters can be added after construction.
            Inputs    = new System.Collections.Generic.List<InputParameterDescription>();
            // Outputs begin empty, like inputs.
            Outputs   = new System.Collections.Generic.List<OutputParamterDescription>();
            // Nothing checks this against hasSideEffects, so the two values can disagree.
            OperationType = operationType;
        }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        [DataMember]
        public string TableName { get; set; }
        /// <summary>
        /// Serialized with the operation, so every reader must accept the enum values defined here.
        /// </summary>
        [DataMember]
        public AXTableOperationType OperationType { get; set; }
    }


}
