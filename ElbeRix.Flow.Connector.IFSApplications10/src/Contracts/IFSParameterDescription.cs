using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
    /// <summary>
    /// Describes one input argument of an ERP procedure, adding database-level metadata to the
    /// generic input description. The namespace URI is part of the serialized contract, so changing
    /// it breaks data written or exchanged under the old name.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class IFSInputParameterDescription : InputParameterDescription
    {
        /// <summary>
        /// Passes everything to the base; the IFS-specific members are left at their defaults and
        /// must be set through the properties afterwards.
        /// </summary>
        public IFSInputParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory ) : base(identifier, displayName, variableType, complexContents, isMandatory) { }

		/// <summary>
        /// Gets or sets the parameter direction (in, out, in out)
        /// </summary>
        [DataMember]
        public string InOut { get; set; }

        /// <summary>
        /// Gets or sets the parameter oracle db type
        /// </summary>
        [DataMember]
        public string OracleDbType { get; set; }

        /// <summary>
        /// Gets or sets the parameter argument sequence
        /// </summary>
        [DataMember]
        public string ArgumentSequence { get; set; }

        /// <summary>
        /// Gets or sets the parameter argument type
        /// </summary>
        [DataMember]
        public IFSParameterArgumentType ArgumentType { get; set; }

        /// <summary>
        /// Gets or sets the parameter position in parameter header or in outversion record
        /// </summary>
        [DataMember]
        public int Position { get; set; }

        /// <summary>
        /// Complex type of a parameter. E.g. BUDGET_RECORD
        /// </summary>
        [DataMember]
        public string ComplexType { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of a text value, -1 when there is none
        /// </summary>
        [DataMember]
        public int MaxLength { get; set; } = -1;

        /// <summary>
        /// Gets or sets the IFS specific client enum values 
        /// </summary>
        [DataMember]
        public IFSEnumerationValue[] EnumerationValues { get; set; }

        /// <summary>
        /// Returns whether the parameter is an enumeration or not. If enumeration values exist also can be considered an enumeration type.
        /// </summary>
        public bool IsEnumerationType
        {
            get
            {
                // Both null and an empty array mean "not an enumeration", so callers need not
                // distinguish a missing list from an empty one.
                return EnumerationValues != null && EnumerationValues.Length != 0;
            }
        }

        /// <summary>
        /// Returns whether the parameter is a record or not.
        /// </summary>
        public bool IsRecord
        {
            get
            {
                // A null, empty or whitespace ComplexType means a plain value, and the literal
                // ".." is also treated as no record type. So "BUDGET_RECORD" gives true, while
                // ".." or "  " give false.
                return !string.IsNullOrWhiteSpace(ComplexType) && ComplexType != "..";
            }
        }
    }

	/// <summary>
	/// One allowed value of an enumeration parameter, pairing the stored database value with the
	/// text shown in the client.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class IFSEnumerationValue
    {
        /// <summary>
        /// The Enum value used in db.
        /// </summary>
        [DataMember]
        public string DbValue { get; set; }

		/// <summary>
        /// The Enum client value, description used in client
        /// </summary>
        [DataMember]
        public string ClientValue { get; set; }

        public override string ToString()
        {
            // The brackets make empty or padded values visible; null members print as nothing
            // between the brackets.
            return "DbValue: [" + DbValue + "], ClientValue: [" + ClientValue + "]";
        }
    }

    /// <summary>
    /// Base for callable ERP operations; the base constructor is always given true for every IFS
    /// operation.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public abstract class IFSOperationDescription : OperationDescription
    {
        protected IFSOperationDescription(string packageName, string identifier, string displayName) : base( identifier, displayName, true)
        {
            this.PackageName = packageName;
        }

        /// <summary>
        /// Gets or sets the name of the package that holds the operation.
        /// </summary>
        [DataMember]
        public string PackageName { get; set; }

        /// <summary>
        /// Gets or sets the connected client version.
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Identifier alone is not unique across packages, so the package name is prefixed: package
        /// "CUSTOMER_API" with "New__" gives "CUSTOMER_API.New__". A null PackageName yields a
        /// leading dot.
        /// </summary>
        public override string GetGlobalIdentifier()
        {
            return PackageName + "." + Identifier;
        }
    }

    /// <summary>
    /// Output counterpart of the input description, holding the same database metadata but with no
    /// mandatory flag and no enumeration values.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class IFSOutputParameterDescription : OutputParamterDescription
    {
        /// <summary>
        /// As with the input type, the IFS-specific members start at their defaults after
        /// construction.
        /// </summary>
        public IFSOutputParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents ) : base(identifier, displayName, variableType, complexContents) { }

		/// <summary>
        /// Gets or sets the parameter direction (in, out, in out)
        /// </summary>
        [DataMember]
        public string InOut { get; set; }

        /// <summary>
        /// Gets or sets the parameter oracle db type
        /// </summary>
        [DataMember]
        public string OracleDbType { get; set; }

        /// <summary>
        /// Gets or sets the parameter argument sequence
        /// </summary>
        [DataMember]
        public string ArgumentSequence { get; set; }

        /// <summary>
        /// Gets or sets the parameter argument type
        /// </summary>
        [DataMember]
        public IFSParameterArgumentType ArgumentType { get; set; }

        /// <summary>
        /// Gets or sets the parameter position in parameter header or in outversion record
        /// </summary>
        [DataMember]
        public int Position { get; set; }

        /// <summary>
        /// Complex type of a parameter. E.g. BUDGET_RECORD
        /// </summary>
        [DataMember]
        public string ComplexType { get; set; }

        /// <summary>
        /// Returns whether the parameter is a record or not.
        /// </summary>
        public bool IsRecord
        {
            get
            {
                // Same record rule as the input description; keep the two in step so a parameter
                // is classified the same way in both directions.
                return !string.IsNullOrWhiteSpace(ComplexType) && ComplexType != "..";
            }
        }
    }
}
