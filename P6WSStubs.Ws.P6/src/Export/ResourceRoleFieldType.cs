/*
 * Defines the resource-role field names that XmlSerializer reads and writes as plain text in the
 * WSExport V2 XML namespace. The enum holds no logic, so its whole contract is the exact member
 * names and their declared order.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// XmlSerializer writes each member as its own name, so RoleName goes over the wire as the
    /// string RoleName. Numeric values follow declaration order from CreateDate 0, which makes
    /// RoleId 8 and RoleObjectId 10.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum ResourceRoleFieldType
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
        Proficiency,
        /// <remarks/>
        ResourceId,
        /// <remarks/>
        ResourceName,
        /// <remarks/>
        ResourceObjectId,
        /// <remarks/>
        RoleId,
        /// <remarks/>
        RoleName,
        /// <remarks/>
        RoleObjectId,
    }
}
