/*
 * Defines the role rate field names that XmlSerializer maps to and from text in the WSExport V2
 * namespace. Numbers in the member names are part of the XML strings only.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// The digit in a name is not its value: PricePerUnit is 5, PricePerUnit2 is 6 and
    /// PricePerUnit5 is 9. RoleObjectId is 12, the last member.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RoleRateFieldType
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
        ObjectId,
        /// <remarks/>
        PricePerUnit,
        /// <remarks/>
        PricePerUnit2,
        /// <remarks/>
        PricePerUnit3,
        /// <remarks/>
        PricePerUnit4,
        /// <remarks/>
        PricePerUnit5,
        /// <remarks/>
        RoleId,
        /// <remarks/>
        RoleName,
        /// <remarks/>
        RoleObjectId,
    }
}
