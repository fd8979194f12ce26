/*
 * Defines the risk-category field names that XmlSerializer exchanges as text in the WSExport V2
 * namespace. Renaming a member changes the XML it produces and accepts.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values count up from CreateDate 0 to SequenceNumber 7. An unset field of this type holds 0
    /// and so serializes as CreateDate.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskCategoryFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        Name,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ParentObjectId,
        /// <remarks/>
        SequenceNumber,
    }
}
