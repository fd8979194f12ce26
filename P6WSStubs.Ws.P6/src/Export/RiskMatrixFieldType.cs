/*
 * Defines the risk-matrix field names that XmlSerializer writes and reads as text in the WSExport
 * V2 namespace. Member names are the XML values, so they must stay spelled as declared.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Declaration order sets the numbers: CreateDate 0, ImpactThresholdLevel 3,
    /// ProbabilityThresholdLevel 8 and RiskScoringMethod 9.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        Description,
        /// <remarks/>
        ImpactThresholdLevel,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        Name,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ProbabilityThresholdLevel,
        /// <remarks/>
        RiskScoringMethod,
    }
}
