/*
 * Reads one column from a data reader and returns null for a database null. For Oracle readers
 * reporting a Decimal column, it reads a decimal and, if that cast fails, parses the column's
 * double value instead. Other readers and types use GetValue.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace ElbeRix.Flow.Connector.Database
{
    internal static class OracleReaderEx
    {
        public static object GetDecimalSafeValue(this IDataReader reader, int index)
        {
            if (reader is OracleDataReader && reader.GetFieldType(index).Name == "Decimal" &&
                !reader.IsDBNull(index))
            {
                decimal value = default(decimal);
                try
                {
                    value = reader.GetDecimal(index);
                }
                catch (InvalidCastException)
                {
                    // If cast does not succeed use a different technique with higher risk of precission errors
                    value = decimal.Parse(reader.GetDouble(index).ToString());
                }

                return value;
            }
            else if (!reader.IsDBNull(index))
            {
                return reader.GetValue(index);
            }

            return null;
        }
    }
}
