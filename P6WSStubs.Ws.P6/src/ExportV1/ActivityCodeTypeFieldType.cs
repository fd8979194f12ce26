/*
 * Defines the activity code type field names that XmlSerializer reads and writes as text in the
 * WSExport V1 namespace. These values are distinct from any V2 type with similar names.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.ExportV1
{
    /// <summary>
    /// Values run from CreateDate 0, with EPSObjectId 2, Length 8, Name 9, Scope 12 and
    /// SequenceNumber 13. Inserting a member renumbers everything after it.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum ActivityCodeTypeFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        EPSObjectId,
        /// <remarks/>
        IsBaseline,
        /// <remarks/>
        IsSecureCode,
        /// <remarks/>
        IsTemplate,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        Length,
        /// <remarks/>
        Name,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        Scope,
        /// <remarks/>
        SequenceNumber,
    }
}
