/*
 * Defines the risk-matrix threshold field names that XmlSerializer exchanges as text in the
 * WSExport V2 namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values run from CreateDate 0 and RiskMatrixName 4 to RiskThresholdObjectId 7. An unset field
    /// serializes as CreateDate.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixThresholdFieldType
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
        RiskMatrixName,
        /// <remarks/>
        RiskMatrixObjectId,
        /// <remarks/>
        RiskThresholdName,
        /// <remarks/>
        RiskThresholdObjectId,
    }
}
