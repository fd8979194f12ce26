/*
 * Defines the role limit field names exchanged as text through XmlSerializer in the WSExport V2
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
    /// Values run from CreateDate 0 through EffectiveDate 2 and MaxUnitsPerTime 5 to RoleObjectId
    /// 7.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RoleLimitFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        EffectiveDate,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        MaxUnitsPerTime,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        RoleObjectId,
    }
}
