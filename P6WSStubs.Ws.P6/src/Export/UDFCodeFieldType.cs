/*
 * Defines the field names for UDF codes that XmlSerializer maps to text in the WSExport V2
 * namespace. The names are used verbatim as XML values.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// CodeTypeObjectId is value 0 and the default of an unset field. CodeValue is 2, Description
    /// is 5 and SequenceNumber is 9.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum UDFCodeFieldType
    {
        /// <remarks/>
        CodeTypeObjectId,
        /// <remarks/>
        CodeTypeTitle,
        /// <remarks/>
        CodeValue,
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
        SequenceNumber,
    }
}
