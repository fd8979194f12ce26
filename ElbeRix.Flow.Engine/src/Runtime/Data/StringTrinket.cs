/*
 * Text trinket. Create maps null and empty strings to the shared Empty instance, so Value is never
 * null.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    [Serializable]
    public sealed class StringTrinket : SimpleTrinket
    {
        public static readonly StringTrinket Empty = new StringTrinket(string.Empty);

        private StringTrinket(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public static StringTrinket Create(string value) => string.IsNullOrEmpty(value) ? Empty : new StringTrinket(value);

        public override object ToNativeType() => Value;

        public override string ToString() => Value;

        public override int CompareTo(SimpleTrinket other)
        {
            // Text that parses as a decimal compares by value against a number that is not NaN:
            // "10" against 9 gives 1, where ordinal text would give -1. Dates work the same way,
            // and anything else falls back to ordinal text.
            if (other is NumericTrinket n && !n.IsNaN && TrinketConvert.TryParseDecimal(Value, out var mine))
            {
                return mine.CompareTo(n.Value.Value);
            }
            if (other is DateTimeTrinket d && TrinketConvert.TryParseDateTime(Value, out var date))
            {
                return date.CompareTo(d.Value);
            }
            return base.CompareTo(other);
        }
    }
}
