/*
 * Defines the risk response plan field names that XmlSerializer writes and reads as text in the
 * WSExport V2 namespace. Any name change alters what is sent and what can be parsed back.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// ActualCost is value 0 and so the default for an unset field. Counting on from there gives
    /// IsActive 5, Name 10, ResponseType 19, RiskId 20 and StartDate 26, the last member.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskResponsePlanFieldType
    {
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
        IsActive,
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
        ResponseType,
        /// <remarks/>
        RiskId,
        /// <remarks/>
        RiskName,
        /// <remarks/>
        RiskObjectId,
        /// <remarks/>
        Score,
        /// <remarks/>
        ScoreColor,
        /// <remarks/>
        ScoreText,
        /// <remarks/>
        StartDate,
    }
}
