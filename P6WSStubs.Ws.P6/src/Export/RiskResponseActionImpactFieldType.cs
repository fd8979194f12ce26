/*
 * Defines the risk response action impact field names serialized as text in the WSExport V2
 * namespace. The members mirror the risk-impact enum except for the three RiskResponseAction
 * entries, which sit where that enum has its Risk entries.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values run from CreateDate 0, with RiskResponseActionId 9, RiskResponseActionObjectId 11 and
    /// RiskThresholdObjectId 16. Keeping the order matters only to code that uses the numbers; XML
    /// uses the names.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionImpactFieldType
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
        RiskResponseActionId,
        /// <remarks/>
        RiskResponseActionName,
        /// <remarks/>
        RiskResponseActionObjectId,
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
