/*
 * Pairs a value read from the database with the CLR type reported for it, so callers can convert
 * empty values by column type.
 */
using System;

namespace ElbeRix.Flow.Connector.Database
{
    internal class DatabaseValue
    {
        public DatabaseValue(object value, Type fieldType)
        {
            Value = value;
            FieldType = fieldType;
        }

        public object Value { get; private set; }
        public Type FieldType { get; private set; }
    }
}
