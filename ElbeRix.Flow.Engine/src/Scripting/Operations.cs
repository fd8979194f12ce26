/*
 * Gives the FlowScript operators their meaning on runtime values. Number, Truth and Text convert a
 * value and turn an InvalidCastException into a FlowScriptException that carries the script
 * position. Binary dispatches on the operator text and picks text, number, date or join behaviour
 * from the runtime types of the operands. Equality and ordering go through
 * SimpleTrinket.CompareTo, except that booleans are compared as truth values. & on records and
 * tables flattens both sides into rows and builds an in-memory table in the left operand's
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>The meaning of the FlowScript operators on trinkets.</summary>
    internal static class Operations
    {
        public static decimal Number(Trinket value, int position)
        {
            try
            {
                var number = value.ConvertToNumericTrinket();
                // A conversion that succeeds with a null Value is reported as not a number as
                // well.
                return number.Value ?? throw new FlowScriptException("The value is not a number", position);
            }
            catch (InvalidCastException ex)
            {
                throw new FlowScriptException(ex.Message, position);
            }
        }

        /// <summary>true/false, a number (0 is false) or a text that reads as one of them.</summary>
        public static bool Truth(Trinket value, int position)
        {
            try
            {
                return value.ConvertToBooleanTrinket().Value;
            }
            catch (InvalidCastException ex)
            {
                throw new FlowScriptException(ex.Message, position);
            }
        }

        public static string Text(Trinket value, int position)
        {
            try
            {
                return value.ConvertToStringTrinket().Value;
            }
            catch (InvalidCastException ex)
            {
                throw new FlowScriptException(ex.Message, position);
            }
        }

        /// <summary>
        /// Used while checking a script: records and tables are rejected for operators that need
        /// simple values, and the message names the kind and the variable.
        /// </summary>
        public static void RequireSimple(WorkflowVariable shape, string op, int position)
        {
            if (shape is ComplexVariable)
            {
                throw new FlowScriptException("Operator " + op + " cannot be used with the " + WorkflowVariable.KindName(shape.Type) + " '" + shape.Name + "'", position);
            }
        }

        /// <summary>
        /// A table passes through unchanged, and a record becomes a one-row table whose columns are
        /// its keys. Anything else is rejected.
        /// </summary>
        public static Trinket ToTable(Trinket value, int position)
        {
            switch (value)
            {
                case TableTrinket table:
                    return table;
                case RecordTrinket record:
                    return new TableTrinket(new MemoryTableTrinketDataProvider(record.Keys, new[] { record.Values }), record.Keys);
                default:
                    throw new FlowScriptException("Only a record can be made into a table with *", position);
            }
        }

        public static async ValueTask<Trinket> Binary(string op, Trinket left, Trinket right, int position)
        {
            switch (op)
            {
                case "&":
                    // Two simple values are joined as text, so 1 & 2 gives "12". Otherwise both
                    // sides go to Join, which accepts only records and tables.
                    if (left is SimpleTrinket && right is SimpleTrinket)
                    {
                        return StringTrinket.Create(Text(left, position) + Text(right, position));
                    }
                    return await Join(left, right, position).ConfigureAwait(false);
                case "+":
                    // Numeric addition is used when either side is already numeric, or when both
                    // are texts that parse as decimals. So "2" + "3" gives 5, while "2" + "a"
                    // gives "2a".
                    if (left is NumericTrinket || right is NumericTrinket || (IsNumber(left) && IsNumber(right)))
                    {
                        if (left is DateTimeTrinket date)
                        {
                            // A date on the left adds the right side as days, which may be
                            // fractional; 1.5 moves it forward one day and twelve hours.
                            return new DateTimeTrinket(date.Value.AddDays((double)Number(right, position)));
                        }
                        return NumericTrinket.Create(Number(left, position) + Number(right, position));
                    }
                    return StringTrinket.Create(Text(left, position) + Text(right, position));
                case "-":
                    if (left is DateTimeTrinket from && right is DateTimeTrinket to)
                    {
                        // The difference of two dates is a decimal count of days, so 36 hours
                        // apart gives 1.5.
                        return NumericTrinket.Create((decimal)(from.Value - to.Value).TotalDays);
                    }
                    if (left is DateTimeTrinket d)
                    {
                        return new DateTimeTrinket(d.Value.AddDays(-(double)Number(right, position)));
                    }
                    return NumericTrinket.Create(Number(left, position) - Number(right, position));
                case "*":
                    return NumericTrinket.Create(Number(left, position) * Number(right, position));
                case "/":
                    // The divisor is converted first, so a bad right operand is reported before
                    // the left one. A zero divisor yields NotANumber instead of a
                    // DivideByZeroException.
                    var divisor = Number(right, position);
                    return divisor == 0 ? NumericTrinket.NotANumber() : NumericTrinket.Create(Number(left, position) / divisor);
                case "%":
                    var modulus = Number(right, position);
                    return modulus == 0 ? NumericTrinket.NotANumber() : NumericTrinket.Create(Number(left, position) % modulus);
                case "==":
                    return BooleanTrinket.Get(AreEqual(left, right));
                case "!=":
                    return BooleanTrinket.Get(!AreEqual(left, right));
                default:
                    // Any operator not matched above is treated as an ordering, and the inner
                    // default treats any remaining text as >=.
                    var comparison = Compare(left, right, position);
                    switch (op)
                    {
                        case "<": return BooleanTrinket.Get(comparison < 0);
                        case "<=": return BooleanTrinket.Get(comparison <= 0);
                        case ">": return BooleanTrinket.Get(comparison > 0);
                        default: return BooleanTrinket.Get(comparison >= 0);
                    }
            }
        }

        /// <summary>
        /// Only texts that parse as decimals count here; other simple kinds return false.
        /// </summary>
        private static bool IsNumber(Trinket value) => value is StringTrinket s && TrinketConvert.TryParseDecimal(s.Value, out _);

        public static bool AreEqual(Trinket left, Trinket right)
        {
            if (left is SimpleTrinket l && right is SimpleTrinket r)
            {
                // When either side is boolean, both must convert to booleans and have the same
                // truth value. A side that cannot convert makes the values unequal instead of
                // throwing.
                if (l is BooleanTrinket || r is BooleanTrinket)
                {
                    return TrinketConvert.CanConvert<BooleanTrinket>(l) && TrinketConvert.CanConvert<BooleanTrinket>(r)
                        && l.ConvertToBooleanTrinket().Value == r.ConvertToBooleanTrinket().Value;
                }
                return l.CompareTo(r) == 0;
            }
            // Records and tables fall back to Equals, so their equality depends on how those types
            // define it.
            return Equals(left, right);
        }

        private static int Compare(Trinket left, Trinket right, int position)
        {
            if (left is SimpleTrinket l && right is SimpleTrinket r)
            {
                return l.CompareTo(r);
            }
            throw new FlowScriptException("Records and tables cannot be compared with < or >", position);
        }

        /// <summary>record/table &amp; record/table: a table with the rows of both, in the columns of the left one.</summary>
        private static async ValueTask<Trinket> Join(Trinket left, Trinket right, int position)
        {
            var leftRows = await Rows(left, position).ConfigureAwait(false);
            var rightRows = await Rows(right, position).ConfigureAwait(false);
            // Columns come only from the left operand. Right-side fields outside them are dropped,
            // and missing ones become empty text. The cast holds because Rows has already rejected
            // any left value that is neither a table nor a record.
            var columns = left is TableTrinket t ? t.FieldNames.ToList() : ((RecordTrinket)left).Keys.ToList();
            var rows = leftRows.Concat(rightRows)
                .Select(r => columns.Select(c => r.TryGetValue(c, out var v) ? v : StringTrinket.Empty).ToArray())
                .ToList();
            return new TableTrinket(new MemoryTableTrinketDataProvider(columns, rows), columns);
        }

        private static async ValueTask<List<RecordTrinket>> Rows(Trinket value, int position)
        {
            switch (value)
            {
                case RecordTrinket record:
                    return new List<RecordTrinket> { record };
                case TableTrinket table:
                    // The whole table is read into records before the rows are combined.
                    return await table.ToRecords().ConfigureAwait(false);
                default:
                    throw new FlowScriptException("& joins records and tables, or texts; not a record with a text", position);
            }
        }
    }
}
