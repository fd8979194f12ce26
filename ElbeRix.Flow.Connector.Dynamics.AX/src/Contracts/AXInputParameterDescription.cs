using System.Collections.Generic;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;


namespace ElbeRix.Flow.Connector.Dynamics.AX.Contracts
{
    /// <summary>
    /// Input parameter that also carries the AX field id, so a value can be mapped to a table
    /// field.
    /// </summary>
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class AXInputParameterDescription : InputParameterDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AXInputParameterDescription" /> class. 
        /// </summary>
        /// <param name="fieldId">The field ID when the logical table is from Dynamics AX.</param>
        /// <param name="identifier">An identifier unique for this operation</param>
        /// <param name="displayName">Name the user sees in the client. This name should be unique for this operation.</param>
        /// <param name="variableType">Type of the variable.</param>
        /// <param name="complexContents">A list of <see cref="MethodParameterDescription" /> elements that belongs to a complex object(e.g. a structure
        /// , an union or a list. If this <see langword="null" /> then the object is not complex.</param>
        /// <param name="isMandatory"> Specifies whether this parameter is mandatory. </param><exception cref="System.ArgumentException">Invalid parameter name, parameter names can only contain characters  which are  valid 
        /// identifiers in the the C# language.</exception>
        public AXInputParameterDescription(int fieldId, string identifier, string displayName, WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory)
            : base(identifier, displayName, variableType, complexContents, isMandatory)
        {
            // DataType and Value are not set here; they stay null until assigned.
            FieldId = fieldId;
        }

        /// <summary>
        /// Gets or sets the field id.
        /// </summary>
        [DataMember]        
        public int     FieldId { get; set; }
        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        [DataMember]        
        public string  DataType { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [DataMember]        
        public string  Value    { get; set; }
    }
}
