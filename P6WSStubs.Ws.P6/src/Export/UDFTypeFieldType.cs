/*
 * Defines the field names for UDF types that XmlSerializer reads and writes as text in the
 * WSExport V2 namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values follow declaration order: CreateDate 0, DataType 2, IsSecureCode 5, ObjectId 8,
    /// SubjectArea 9 and Title 10.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum UDFTypeFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        DataType,
        /// <remarks/>
        IsCalculated,
        /// <remarks/>
        IsConditional,
        /// <remarks/>
        IsSecureCode,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        SubjectArea,
        /// <remarks/>
        Title,
    }
}
