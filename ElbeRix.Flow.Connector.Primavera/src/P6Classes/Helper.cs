using System;
using System.Linq;
using System.Reflection;

using P6WSStubs.Ws.P6.ActivityStep;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Contains helper metodhs helps to assign source objects to destination objects.
    /// </summary>
    internal class Helper
    {
        /// <summary>
        /// Assigns source object to destination object based on it's properties.
        /// </summary>
        /// <param name="destination">distnation object</param>
        /// <param name="source">source object</param>
        /// <returns>Returns destination object</returns>
        internal static object Assign(object destination, object source)
        {
            // Properties are matched by name only. A destination property with no same-named
            // source property keeps its current value, and any extra source properties are
            // ignored.
            PropertyInfo[] destinationProperties = destination.GetType().GetProperties();
            foreach (PropertyInfo destProperty in destinationProperties)
            {
                // The source's properties are fetched again for each destination property. The
                // name match is ordinal and case-sensitive.
                PropertyInfo sourceProperty =
                    source.GetType().GetProperties().FirstOrDefault(p => p.Name == destProperty.Name);

                if (sourceProperty == null)
                    continue;

                // An enum value is copied as its name, so the destination property must be a
                // string. For example, an enum source Status ends up as the text "Completed".
                if (sourceProperty.PropertyType.IsEnum)
                    // During the assignement Enum type properties messes up, that's why we need to convert it to string.
                    destProperty.SetValue(destination, sourceProperty.GetValue(source, null).ToString(), null);
                else
                    destProperty.SetValue(destination, sourceProperty.GetValue(source, null), null);
            }

            // This is the same instance that was passed in, which is why the constructors here can
            // ignore the return value.
            return destination;
        }

        /// <summary>
        /// Escapes html spacial characters.
        /// </summary>
        /// <param name="str">a string</param>
        /// <returns>Returns escaped string</returns>
        internal static string EscapeSpecialCharacters(string str)
        {
            // Only Environment.NewLine is removed, which is "\r\n" on Windows, so a lone "\n"
            // stays in the text. Removing line breaks first lets the tag pattern below match tags
            // that were split across lines, because "." does not match a newline.
            str = str.Replace("ï»¿", string.Empty).Replace(Environment.NewLine, string.Empty);
            // The lazy pattern removes each tag on its own, so "<b>x</b>" becomes "x" rather than
            // an empty string.
            return System.Text.RegularExpressions.Regex.Replace(str, @"<.*?>", string.Empty).Trim();
        }

        /// <summary>
        /// Gets business days between two dates by excluding saturdays and sundays from the range.
        /// </summary>
        /// <param name="startD">From date</param>
        /// <param name="endD">Tho date</param>
        /// <returns>Returns number of business days</returns>
        internal static double GetBusinessDays(DateTime startD, DateTime endD)
        {
            // Example: Monday to Friday of the same week gives 4*5 = 20, then 20 - (1-5)*2 = 28,
            // then 28/7 = 4, plus 1 = 5. Both ends are counted. Because TotalDays is a double, any
            // time-of-day difference gives a fractional result.
            double calcBusinessDays =
                1 + ((endD - startD).TotalDays * 5 -
                    (((int)startD.DayOfWeek - (int)endD.DayOfWeek) * 2)) / 7;

            // if endD is saturday, then there will be an addtional day, we need to remove that day.
            if (endD.DayOfWeek == DayOfWeek.Saturday)
                calcBusinessDays--;

            // if startD is sunday, then there will be an addtional day, we need to remove that day.
            if (startD.DayOfWeek == DayOfWeek.Sunday)
                calcBusinessDays--;

            return calcBusinessDays;
        }

        /// <summary>
        /// Adds business days to date by excluding saturdays and sundays from the range.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="days">Number of business days</param>
        /// <returns>Returns new date</returns>
        internal static DateTime AddBusinessDays(DateTime date, int days)
        {
            // Zero returns the input unchanged, even if it falls on a weekend. A negative count
            // also returns it unchanged, because the loop never runs.
            if (days == 0)
                return date;

            int iterationDays = 0;

            // The start day counts if it is a weekday, and the result is the day after the last
            // counted weekday, moved on to Monday when that is a Saturday. So Monday + 1 gives
            // Tuesday, and Friday + 1 gives Monday.
            while (iterationDays < days)
            {
                if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                    iterationDays++;

                date = date.AddDays(1);
            }

            if (date.DayOfWeek == DayOfWeek.Saturday)
                date = date.AddDays(2);

            return date;
        }

        /// <summary>
        /// Substracts business days from a date by excluding saturdays and sundays from the range.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="days">Number of business days</param>
        /// <returns>Returns new date</returns>
        internal static DateTime SubstractBusinessDays(DateTime date, int days)
        {
            if (days == 0)
                return date;

            int iterationDays = 0;

            // The 17 hours are added before stepping back, so a midnight input comes out at 17:00.
            date = date.AddHours(17.00);

            // Example: Friday 00:00 minus 1 gives Thursday 17:00. The start day counts if it is a
            // weekday, and a result on a Sunday moves back to Friday, so Monday 00:00 minus 1
            // gives Friday 17:00.
            while (iterationDays < days)
            {
                if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                    iterationDays++;

                date = date.AddDays(-1);
            }

            if (date.DayOfWeek == DayOfWeek.Sunday)
                date = date.AddDays(-2);

            return date;
        }

        /// <summary>
        /// Gets working days between from date and to date.
        /// </summary>
        /// <param name="from">From</param>
        /// <param name="to">To</param>
        /// <returns>Returns number of working days</returns>
        internal static int GetWorkingDays(DateTime from, DateTime to)
        {
            // The span is truncated to whole days. The "from" day is excluded and the "to" day is
            // included. Example: Friday to Monday gives 1. If "to" is earlier than "from", the
            // count is negative and Enumerable.Range throws ArgumentOutOfRangeException.
            int totalDays = (int)to.Subtract(from).TotalDays;

            return Enumerable.Range(1, totalDays)
                .Select(x => from.AddDays(x))
                .Count(x => x.DayOfWeek != DayOfWeek.Saturday && x.DayOfWeek != DayOfWeek.Sunday);
        }

        /// <summary>
        /// Check whether two can be are different by ignoring the time component.
        /// </summary>
        /// <param name="oldDate">nullable old date</param>
        /// <param name="newDate">nullable new date</param>
        /// <returns>returns true if both dates are different.</returns>
        internal static bool IsValueChanged(DateTime? oldDate, DateTime? newDate)
        {
            // If the old date has a value and the new one is null, this reports no change. Only a
            // new non-null date, or a different calendar day, counts as a change.
            bool isChanged = false;

            if (!oldDate.HasValue && !newDate.HasValue)
                isChanged = false; // both are null
            else if (!oldDate.HasValue && newDate.HasValue)
                isChanged = true;  // olddate is null but newdate has value
            else if (oldDate.HasValue && !newDate.HasValue)
                isChanged = false; // olddate has value but newdate is null
            else if (oldDate.HasValue && newDate.HasValue)
                isChanged = DateTime.Compare(oldDate.Value.Date, newDate.Value.Date) != 0; // both has value so compare their dates.

            return isChanged;
        }
    }
}
