/*
 * Describes one input field of an M3 transaction for serialized data contracts. The field name
 * goes both to the base description and into Name. Direction, data type, description and a string
 * value travel with it.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.M3.Contracts
{
    [DataContract(Namespace = NetMessageTags.Namespace)]
    public class M3FieldDescription : InputParameterDescription
    {
        public M3FieldDescription(string fieldName, string displayName, bool isMandatory) : base(fieldName, displayName, isMandatory)
        {
            // Kept alongside the base copy so that Name is serialized as a member of this contract
            // too.
            Name = fieldName;
        }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public M3FieldUtil.FieldDirection Direction { get; set; }
        [DataMember]
        public M3FieldUtil.FieldDataType DataType { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public String Value { get; set; }
    }
}
