/*
 * Defines the activity code field names that XmlSerializer maps to text in the WSExport V1
 * namespace. Because the namespace differs, these values are a separate XML type from any
 * same-named V2 enum, and the two cannot stand in for each other.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.ExportV1
{
    /// <summary>
    /// CodeTypeName is 0 and the default of an unset field. CodeValue is 3, CreateDate is 5,
    /// ObjectId is 10 and SequenceNumber is 13.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum ActivityCodeFieldType
    {
        /// <remarks/>
        CodeTypeName,
        /// <remarks/>
        CodeTypeObjectId,
        /// <remarks/>
        CodeTypeScope,
        /// <remarks/>
        CodeValue,
        /// <remarks/>
        Color,
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        Description,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ParentObjectId,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        SequenceNumber,
    }
}
