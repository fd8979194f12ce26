/*
 * Holds a date and time that prints as round-trip text and can be ordered against other dates or
 * against date text.
 */
using System;
using System.Globalization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    [Serializable]
    public sealed class DateTimeTrinket : SimpleTrinket
    {
        public DateTimeTrinket(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; }

        public override object ToNativeType() => Value;

        /// <summary>ISO 8601 (round trip) text, which every reader of dates in the engine parses back.</summary>
        public override string ToString() => Value.ToString("o", CultureInfo.InvariantCulture);

        public override int CompareTo(SimpleTrinket other)
        {
            switch (other)
            {
                case DateTimeTrinket d:
                    return Value.CompareTo(d.Value);
                // Text that TrinketConvert.TryParseDateTime accepts is compared as a date; text it
                // rejects, and every other kind of value, falls to the base comparison.
                case StringTrinket s when TrinketConvert.TryParseDateTime(s.Value, out var parsed):
                    return Value.CompareTo(parsed);
                default:
                    return base.CompareTo(other);
            }
        }
    }
}
