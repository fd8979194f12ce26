/*
 * Defines the period names that XmlSerializer exchanges as text in the WSExport V2 namespace. The
 * members are declared in the order shown rather than by name.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Declaration order fixes the numbers: Hour 0, Day 1, Week 2, Month 3, Quarter 4, Year 5 and
    /// FinancialPeriod 6. An unset field therefore serializes as Hour.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum SpreadPeriodType
    {
        /// <remarks/>
        Hour,
        /// <remarks/>
        Day,
        /// <remarks/>
        Week,
        /// <remarks/>
        Month,
        /// <remarks/>
        Quarter,
        /// <remarks/>
        Year,
        /// <remarks/>
        FinancialPeriod,
    }
}
