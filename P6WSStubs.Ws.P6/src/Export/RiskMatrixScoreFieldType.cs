/*
 * Defines the risk-matrix score field names serialized as text in the WSExport V2 namespace. These
 * include nine numbered severity entries, each followed by its label entry. Because XmlSerializer
 * uses the names, the digits exist only in the strings and carry no meaning for the serializer.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// With eight members before the severities, SeverityN has value 6 + 2N and SeverityNLabel has
    /// 7 + 2N. For example, Severity1 is 8, Severity1Label is 9 and Severity9Label is 25. Adding a
    /// tenth pair at the end keeps these numbers, but inserting anywhere earlier shifts them.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixScoreFieldType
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
        ProbabilityThresholdLevel,
        /// <remarks/>
        RiskMatrixName,
        /// <remarks/>
        RiskMatrixObjectId,
        /// <remarks/>
        Severity1,
        /// <remarks/>
        Severity1Label,
        /// <remarks/>
        Severity2,
        /// <remarks/>
        Severity2Label,
        /// <remarks/>
        Severity3,
        /// <remarks/>
        Severity3Label,
        /// <remarks/>
        Severity4,
        /// <remarks/>
        Severity4Label,
        /// <remarks/>
        Severity5,
        /// <remarks/>
        Severity5Label,
        /// <remarks/>
        Severity6,
        /// <remarks/>
        Severity6Label,
        /// <remarks/>
        Severity7,
        /// <remarks/>
        Severity7Label,
        /// <remarks/>
        Severity8,
        /// <remarks/>
        Severity8Label,
        /// <remarks/>
        Severity9,
        /// <remarks/>
        Severity9Label,
    }
}
