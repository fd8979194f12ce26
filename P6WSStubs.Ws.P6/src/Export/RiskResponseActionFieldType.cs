/*
 * Defines the risk response action field names that XmlSerializer maps to and from text in the
 * WSExport V2 namespace. Each member name is the literal XML value. Text that matches no member
 * makes deserialization throw.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// ActivityId is first, so it is value 0 and the default for an unset field of this type.
    /// Further along, CreateDate is 4, Id is 7, Name is 12 and ObjectId is 13. Appending keeps
    /// existing numbers, while inserting renumbers every member after the insertion point.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionFieldType
    {
        /// <remarks/>
        ActivityId,
        /// <remarks/>
        ActivityName,
        /// <remarks/>
        ActivityObjectId,
        /// <remarks/>
        ActualCost,
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        FinishDate,
        /// <remarks/>
        Id,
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
        ObjectId,
        /// <remarks/>
        PlannedCost,
        /// <remarks/>
        PlannedFinishDate,
        /// <remarks/>
        PlannedStartDate,
        /// <remarks/>
        ProjectId,
        /// <remarks/>
        ProjectName,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        RemainingCost,
        /// <remarks/>
        ResourceId,
        /// <remarks/>
        ResourceName,
        /// <remarks/>
        ResourceObjectId,
        /// <remarks/>
        RiskResponsePlanId,
        /// <remarks/>
        RiskResponsePlanName,
        /// <remarks/>
        RiskResponsePlanObjectId,
        /// <remarks/>
        Score,
        /// <remarks/>
        ScoreColor,
        /// <remarks/>
        ScoreText,
        /// <remarks/>
        StartDate,
        /// <remarks/>
        Status,
    }
}
