/*
 * Defines the risk-impact field names serialized as text in the WSExport V2 namespace. The members
 * follow the same layout as the response-action impact enum except for the three Risk entries, so
 * equal numbers in the two enums do not mean equal names.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values run from CreateDate 0 through ProjectObjectId 8 and RiskId 9, up to
    /// RiskThresholdObjectId 16.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskImpactFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        IsBaseline,
        /// <remarks/>
        IsTemplate,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        ProjectId,
        /// <remarks/>
        ProjectName,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        RiskId,
        /// <remarks/>
        RiskName,
        /// <remarks/>
        RiskObjectId,
        /// <remarks/>
        RiskThresholdLevelCode,
        /// <remarks/>
        RiskThresholdLevelName,
        /// <remarks/>
        RiskThresholdLevelObjectId,
        /// <remarks/>
        RiskThresholdName,
        /// <remarks/>
        RiskThresholdObjectId,
    }
}
