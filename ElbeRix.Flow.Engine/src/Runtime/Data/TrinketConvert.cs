/*
 * Converts trinket values between text, number, boolean, date and binary kinds, the way scripts
 * and connectors read them. The parse helpers read text in the invariant culture after trimming
 * it. Each Convert method switches on the runtime type of the value and returns the same instance
 * when it already has the target kind. Otherwise it builds a new value or throws
 * InvalidCastException. CanConvert runs the matching conversion only as a test and turns that
 * exception into false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Converts trinkets between the simple kinds, as scripts and connectors read them.</summary>
    public static class TrinketConvert
    {
        /// <summary>
        /// Exact formats tried before the general parse: "o" is the round-trip pattern and "s" the
        /// sortable pattern, so "2020-01-31 08:15" matches "yyyy-MM-dd HH:mm".
        /// </summary>
        private static readonly string[] DateFormats = { "o", "s", "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssZ" };

        /// <summary>
        /// Number allows a sign, surrounding spaces, thousands separators and a decimal point, and
        /// AllowExponent adds exponents. In the invariant culture "1,234.5" gives 1234.5 and
        /// "2.5e1" gives 25. Null text fails.
        /// </summary>
        public static bool TryParseDecimal(string text, out decimal value) =>
            decimal.TryParse(text?.Trim(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out value);

        /// <summary>
        /// Falls back to the general invariant parse only when no listed format matches.
        /// RoundtripKind keeps the kind the text carries instead of turning it into local time.
        /// </summary>
        public static bool TryParseDateTime(string text, out DateTime value) =>
            DateTime.TryParseExact(text?.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value)
            || DateTime.TryParse(text?.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value);

        public static bool TryParseBoolean(string text, out bool value)
        {
            // Null text reaches the default case and fails. Matching ignores case and surrounding
            // spaces, so " YES " is true and "2" is not a boolean.
            switch (text?.Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                case "yes":
                    value = true;
                    return true;
                case "false":
                case "0":
                case "no":
                // Empty or whitespace-only text counts as a valid false.
                case "":
                    value = false;
                    return true;
                default:
                    value = false;
                    return false;
            }
        }

        /// <summary>The value as text; records and tables have no text and throw.</summary>
        public static StringTrinket ConvertToStringTrinket(this Trinket trinket)
        {
            // A null trinket and an empty record both give empty text rather than an error.
            switch (trinket)
            {
                case null:
                    return StringTrinket.Empty;
                // Tested before the general simple case so that text comes back as the same
                // instance.
                case StringTrinket s:
                    return s;
                case SimpleTrinket simple:
                    return StringTrinket.Create(simple.ToString());
                case NilRecordTrinket _:
                    return StringTrinket.Empty;
                default:
                    // Records, tables and any other kind end here, and the message names the kind
                    // taken from VariableType.
                    throw new InvalidCastException("A " + ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.KindName(trinket.VariableType) + " value cannot be used as text");
            }
        }

        public static NumericTrinket ConvertToNumericTrinket(this Trinket trinket)
        {
            // Booleans map to 1 and 0. A null trinket throws, with "''" in the message.
            switch (trinket)
            {
                case NumericTrinket n:
                    return n;
                case BooleanTrinket b:
                    return NumericTrinket.Create(b.Value ? 1 : 0);
                // Only truly empty text is 0. "  " has length 2, trims to nothing in
                // TryParseDecimal, fails and throws.
                case StringTrinket s when s.Value.Length == 0:
                    return NumericTrinket.Create(0);
                case StringTrinket s when TryParseDecimal(s.Value, out var d):
                    return NumericTrinket.Create(d);
                default:
                    throw new InvalidCastException("'" + trinket + "' is not a number");
            }
        }

        public static BooleanTrinket ConvertToBooleanTrinket(this Trinket trinket)
        {
            switch (trinket)
            {
                case BooleanTrinket b:
                    return b;
                case NumericTrinket n:
                    // A numeric value without a value counts as false. 0.0 gives false and -3
                    // gives true.
                    return BooleanTrinket.Get(n.Value.HasValue && n.Value != 0);
                // Text goes through TryParseBoolean, so "" is false and "maybe" throws.
                case StringTrinket s when TryParseBoolean(s.Value, out var value):
                    return BooleanTrinket.Get(value);
                default:
                    throw new InvalidCastException("'" + trinket + "' is not a boolean");
            }
        }

        public static DateTimeTrinket ConvertToDateTimeTrinket(this Trinket trinket)
        {
            switch (trinket)
            {
                case DateTimeTrinket d:
                    return d;
                // Only date values and parsable text convert; numbers and booleans throw.
                case StringTrinket s when TryParseDateTime(s.Value, out var value):
                    return new DateTimeTrinket(value);
                default:
                    throw new InvalidCastException("'" + trinket + "' is not a date");
            }
        }

        /// <summary>Binary data as it is; text is stored as UTF-8 in a new treasure of <paramref name="treasurerOrNull"/>.</summary>
        public static BinaryStreamTrinket ConvertToBinaryStreamTrinket(this Trinket trinket, ITreasurer treasurerOrNull = null)
        {
            switch (trinket)
            {
                case BinaryStreamTrinket b:
                    return b;
                // Text becomes binary only when a treasurer is given; without one it throws like
                // any other kind.
                case StringTrinket s when treasurerOrNull != null:
                    var bytes = Encoding.UTF8.GetBytes(s.Value);
                    // The text is stored as UTF-8, so "é" takes two bytes. The async store runs on
                    // the thread pool and the call blocks until it finishes, which keeps the
                    // method synchronous.
                    return Task.Run(async () => await BinaryStreamTrinket.FromStream(new MemoryStream(bytes), treasurerOrNull).ConfigureAwait(false)).GetAwaiter().GetResult();
                default:
                    throw new InvalidCastException("'" + trinket + "' is not binary data");
            }
        }

        /// <summary>True when <paramref name="trinket"/> converts to <typeparamref name="T"/> without an error.</summary>
        public static bool CanConvert<T>(Trinket trinket) where T : Trinket
        {
            // Only InvalidCastException counts as not convertible; any other exception from a
            // conversion propagates.
            try
            {
                if (trinket is T)
                {
                    return true;
                }
                if (typeof(T) == typeof(StringTrinket))
                {
                    // A null trinket converts to text (empty), so CanConvert<StringTrinket>(null)
                    // is true.
                    ConvertToStringTrinket(trinket);
                }
                else if (typeof(T) == typeof(NumericTrinket))
                {
                    ConvertToNumericTrinket(trinket);
                }
                else if (typeof(T) == typeof(BooleanTrinket))
                {
                    ConvertToBooleanTrinket(trinket);
                }
                else if (typeof(T) == typeof(DateTimeTrinket))
                {
                    ConvertToDateTimeTrinket(trinket);
                }
                else
                {
                    // Any other target, binary data included, counts as not convertible unless the
                    // value already has that type.
                    return false;
                }
                return true;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }
    }
}
