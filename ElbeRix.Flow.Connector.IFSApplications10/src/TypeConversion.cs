/*
 * Turns an Oracle type name into a DbType, and from that into a .NET type or a new IFS Fnd
 * attribute of matching kind. DecodeType reads an IFS column data type text into an Oracle type
 * name and a maximum length. CreateFndAttributeFromOracleDbType goes through
 * OracleDbTypeAsStringToDbType, so both use one mapping, and any name not listed ends up as string
 * or text.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Ifs.Fnd.Data;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    /// <summary>
    /// Maps Oracle type names (as the dictionary gives them) and IFS column data types to database types, .NET types
    /// and access-provider attributes.
    /// </summary>
    internal static class TypeConversion
    {
        public static DbType OracleDbTypeAsStringToDbType(string oracleDbType)
        {
            // Null becomes empty, and the name is trimmed and upper-cased, so " number " matches
            // NUMBER. Null, empty and unlisted names such as VARCHAR2 fall to String.
            switch ((oracleDbType ?? "").Trim().ToUpperInvariant())
            {
                // Only bare names match: a name with precision, such as NUMBER(10), is not listed
                // and becomes String.
                case "NUMBER":
                case "FLOAT":
                case "DECIMAL":
                    return DbType.Decimal;
                case "INTEGER":
                case "BINARY_INTEGER":
                case "PLS_INTEGER":
                    return DbType.Int32;
                // TIMESTAMP WITH TIME ZONE is not listed, so it becomes String.
                case "DATE":
                case "TIMESTAMP":
                    return DbType.DateTime;
                case "BOOLEAN":
                case "PL/SQL BOOLEAN":
                    return DbType.Boolean;
                default:
                    return DbType.String;
            }
        }

        /// <summary>
        /// Covers the five DbTypes the method above returns; any other DbType gives string.
        /// </summary>
        public static Type DbTypeToDotNetType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Decimal: return typeof(decimal);
                case DbType.Int32: return typeof(int);
                case DbType.DateTime: return typeof(DateTime);
                case DbType.Boolean: return typeof(bool);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// The attribute kind follows the same five-way choice as OracleDbTypeAsStringToDbType,
        /// e.g. "INTEGER" gives FndIntegerAttribute and "VARCHAR2" gives FndTextAttribute.
        /// </summary>
        public static FndAttribute CreateFndAttributeFromOracleDbType(string oracleDbType)
        {
            switch (OracleDbTypeAsStringToDbType(oracleDbType))
            {
                case DbType.Decimal: return new FndNumberAttribute();
                case DbType.Int32: return new FndIntegerAttribute();
                case DbType.DateTime: return new FndDateAttribute();
                case DbType.Boolean: return new FndBooleanAttribute();
                default: return new FndTextAttribute();
            }
        }

        public static object GetValueFromAttribute(FndAttribute attribute)
        {
            // A null attribute gives null instead of throwing.
            return attribute?.Value;
        }

        /// <summary>
        /// An IFS column data type from the column comments, e.g. "STRING(20)/UPPERCASE" gives VARCHAR2 with maximum
        /// length 20, "NUMBER" gives NUMBER, "DATE/DATE" gives DATE.
        /// </summary>
        public static LuStandardMethodParameterTypeInfo DecodeType(string ifsDataType)
        {
            // The length group needs only digits directly inside the parentheses, so "
            // number(5,2)" gives name NUMBER and MaxLength -1. Null or empty input fails the
            // match, leaving the name empty, which becomes VARCHAR2 with MaxLength -1.
            var match = Regex.Match(ifsDataType ?? "", @"^\s*(\w+)\s*(?:\((\d+)\))?");
            // Upper-casing lets "string" map the same as "STRING".
            var name = match.Groups[1].Value.ToUpperInvariant();
            return new LuStandardMethodParameterTypeInfo
            {
                OracleDbType = name == "STRING" || name == "" ? "VARCHAR2" : name,
                MaxLength = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : -1,
            };
        }
    }
}
