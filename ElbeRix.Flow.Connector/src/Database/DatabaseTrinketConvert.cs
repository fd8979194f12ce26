/*
 * Turns a raw value read from a database column into a Trinket, using the column's reported CLR
 * type to decide how an empty value looks: a DBNull-typed column becomes an empty string, a DBNull
 * in a numeric column becomes NaN, and anything else goes to the general converter.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Database
{
    internal static class DatabaseTrinketConvert
    {
        public static Trinket GetTrinket(object source, Type type)
        {
            if (type == typeof(DBNull))
            {
                return StringTrinket.Create("");
            }

            // If a numeric types is DBNull, we need to translate this to NaN
            if (IsNumericType(type) && source is DBNull)
            {
                return NumericTrinket.NotANumber();
            }

            return SimpleTrinket.ConvertToTrinket(source);
        }

        private static bool IsNumericType(Type t)
        {
            var tc = Type.GetTypeCode(t);
            // Char, Boolean, DateTime and String are not in this set, so a DBNull in such a column
            // falls through to SimpleTrinket.ConvertToTrinket.
            return tc == TypeCode.Byte || tc == TypeCode.SByte || tc == TypeCode.UInt16 || tc == TypeCode.UInt32 || tc == TypeCode.UInt64
                || tc == TypeCode.Int16 || tc == TypeCode.Int32 || tc == TypeCode.Int64 || tc == TypeCode.Decimal || tc == TypeCode.Double
                || tc == TypeCode.Single;
        }
    }
}
