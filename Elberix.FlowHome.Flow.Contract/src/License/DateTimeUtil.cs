/*
 * Both values are recomputed from local time on each read; in January, the previous month gives
 * December 1 of the prior year.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>Month boundaries used by the usage files.</summary>
    public static class DateTimeUtil
    {
        public static DateTime FirstDayOfCurrentMonth => new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        public static DateTime FirstDayOfPreviousMonth => FirstDayOfCurrentMonth.AddMonths(-1);
    }
}
