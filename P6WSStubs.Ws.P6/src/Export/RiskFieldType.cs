/*
 * Defines the risk field names that XmlSerializer maps to and from text in the WSExport V2 XML
 * namespace. The serializer matches member names exactly and case-sensitively, so any rename or
 * respelling changes the wire format. Reading XML whose text matches no member makes
 * deserialization throw instead of yielding a default.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Cause comes first, so it is both value 0 and the value of any unset field of this type.
    /// CreateDate is 1 and Id is 8. Inserting a member shifts the number of every member after it,
    /// but not the name written to XML.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskFieldType
    {
        /// <remarks/>
        Cause,
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        Description,
        /// <remarks/>
        Effect,
        /// <remarks/>
        Exposure,
        /// <remarks/>
        ExposureFinishDate,
        /// <remarks/>
        ExposureStartDate,
        /// <remarks/>
        Id,
        /// <remarks/>
        IdentifiedByResourceId,
        /// <remarks/>
        IdentifiedByResourceName,
        /// <remarks/>
        IdentifiedByResourceObjectId,
        /// <remarks/>
        IdentifiedDate,
        /// <remarks/>
        IsBaseline,
        /// <remarks/>
        IsTemplate,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        Name,
        /// <remarks/>
        Note,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ProjectId,
        /// <remarks/>
        ProjectName,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        ResourceId,
        /// <remarks/>
        ResourceName,
        /// <remarks/>
        ResourceObjectId,
        /// <remarks/>
        ResponseTotalCost,
        /// <remarks/>
        RiskCategoryName,
        /// <remarks/>
        RiskCategoryObjectId,
        /// <remarks/>
        Score,
        /// <remarks/>
        ScoreColor,
        /// <remarks/>
        ScoreText,
        /// <remarks/>
        Status,
        /// <remarks/>
        Type,
    }
}
