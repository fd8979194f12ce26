/*
 * Base for trinkets without members: it turns plain .NET values into the matching trinket kind and
 * gives all of them equality and ordering through CompareTo. Equals defers to CompareTo, so a
 * subclass that overrides CompareTo (as StringTrinket does for numbers and dates) changes equality
 * too, while GetHashCode here hashes the text form.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A value without members: text, number, boolean, date or binary stream.</summary>
    [Serializable]
    public abstract class SimpleTrinket : Trinket, IEquatable<SimpleTrinket>, IComparable<SimpleTrinket>
    {
        public override WorkflowVariable.VariableType VariableType => WorkflowVariable.VariableType.Simple;

        /// <summary>Makes a trinket from a .NET value: null and strings become text, numbers numeric, ...</summary>
        public static Trinket ConvertToTrinket(object value)
        {
            // The order of the cases matters: Enum is IConvertible and reports its underlying
            // integer type code, so without the earlier Enum case an enum would become a number.
            // Bool and char are caught before the numeric test and become a boolean and
            // one-character text.
            switch (value)
            {
                case null:
                case DBNull _:
                    return StringTrinket.Empty;
                case Trinket t:
                    return t;
                case string s:
                    return StringTrinket.Create(s);
                case bool b:
                    return BooleanTrinket.Get(b);
                case DateTime d:
                    return new DateTimeTrinket(d);
                case DateTimeOffset o:
                    // Only the clock time is kept and the offset is dropped, e.g. 10:00 at +02:00
                    // becomes 10:00.
                    return new DateTimeTrinket(o.DateTime);
                case char c:
                    return StringTrinket.Create(c.ToString());
                case Guid g:
                    return StringTrinket.Create(g.ToString());
                case Enum e:
                    return StringTrinket.Create(e.ToString());
                case float f:
                    return NumericTrinket.Create((double)f);
                case double dbl:
                    return NumericTrinket.Create(dbl);
                case decimal dec:
                    return NumericTrinket.Create(dec);
                // Type codes SByte through Decimal cover the integer types as well as Single and
                // Double. Float and double are matched earlier, so they reach the double overload
                // instead of ToDecimal.
                case IConvertible conv when IsNumber(conv.GetTypeCode()):
                    return NumericTrinket.Create(conv.ToDecimal(CultureInfo.InvariantCulture));
                default:
                    return StringTrinket.Create(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static bool IsNumber(TypeCode code) => code >= TypeCode.SByte && code <= TypeCode.Decimal;

        public bool Equals(SimpleTrinket other) => other != null && CompareTo(other) == 0;

        public override bool Equals(object obj) => obj is SimpleTrinket s && Equals(s);

        public override int GetHashCode() => ToString().GetHashCode();

        /// <summary>Orders numbers and dates by value when both sides are of that kind, otherwise by text.</summary>
        public virtual int CompareTo(SimpleTrinket other)
        {
            // Any trinket sorts after null. Otherwise text is compared ordinally, so "10" sorts
            // before "9".
            if (other == null)
            {
                return 1;
            }
            return string.Compare(ToString(), other.ToString(), StringComparison.Ordinal);
        }
    }
}
