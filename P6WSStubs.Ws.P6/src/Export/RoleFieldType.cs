/*
 * Defines the role field names that XmlSerializer reads and writes as text in the WSExport V2
 * namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// CalculateCostFromUnits is value 0, which makes it the default of an unset field. Id is 3,
    /// ObjectId is 7 and SequenceNumber is 10, the last member.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RoleFieldType
    {
        /// <remarks/>
        CalculateCostFromUnits,
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        Id,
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
        Responsibilities,
        /// <remarks/>
        SequenceNumber,
    }
}
