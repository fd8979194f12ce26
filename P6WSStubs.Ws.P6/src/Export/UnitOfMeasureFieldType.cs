/*
 * Defines the unit-of-measure field names exchanged as text through XmlSerializer in the WSExport
 * V2 namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Abbreviation is first at 0, so an unset field serializes as Abbreviation. Name is 5 and
    /// SequenceNumber is 7.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum UnitOfMeasureFieldType
    {
        /// <remarks/>
        Abbreviation,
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
        SequenceNumber,
    }
}
