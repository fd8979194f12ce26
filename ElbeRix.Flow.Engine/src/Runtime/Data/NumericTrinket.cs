/*
 * Holds a decimal number or "not a number", which every failed conversion shares as one instance.
 * It prints with up to 28 decimals and can be ordered against numbers and number text.
 */
using System;
using System.Globalization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A number; a value that is no number (an empty database number, a failed division) has no <see cref="Value"/>.</summary>
    [Serializable]
    public sealed class NumericTrinket : SimpleTrinket
    {
        private static readonly NumericTrinket NaN = new NumericTrinket(null);

        private NumericTrinket(decimal? value)
        {
            Value = value;
        }

        /// <summary>The number, or null when this is not a number.</summary>
        public decimal? Value { get; }

        public bool IsNaN => Value == null;

        public static NumericTrinket NotANumber() => NaN;

        public static NumericTrinket Create(decimal value) => new NumericTrinket(value);

        public static NumericTrinket Create(int value) => new NumericTrinket(value);

        public static NumericTrinket Create(long value) => new NumericTrinket(value);

        public static NumericTrinket Create(double value)
        {
            // Values a decimal cannot hold become NaN rather than overflowing the cast: 1e30
            // exceeds decimal.MaxValue (about 7.9e28) and gives NaN.
            if (double.IsNaN(value) || double.IsInfinity(value) || Math.Abs(value) > (double)decimal.MaxValue)
            {
                return NaN;
            }
            return new NumericTrinket((decimal)value);
        }

        public override object ToNativeType() => Value ?? (object)double.NaN;

        /// <summary>
        /// Invariant culture, no trailing zeros: 2.50 prints "2.5", 1000 prints "1000".
        /// </summary>
        public override string ToString() => Value?.ToString("0.############################", CultureInfo.InvariantCulture) ?? "NaN";

        public override int CompareTo(SimpleTrinket other)
        {
            switch (other)
            {
                case NumericTrinket n:
                    // NaN sorts after every number, because true compares greater than false, and
                    // two NaNs compare equal.
                    return IsNaN || n.IsNaN ? IsNaN.CompareTo(n.IsNaN) : Value.Value.CompareTo(n.Value.Value);
                // Text is compared as a number only when it parses and this value is a number.
                case StringTrinket s when !IsNaN && TrinketConvert.TryParseDecimal(s.Value, out var d):
                    return Value.Value.CompareTo(d);
                default:
                    return base.CompareTo(other);
            }
        }
    }
}
