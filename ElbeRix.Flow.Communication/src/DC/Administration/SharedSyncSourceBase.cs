/*
 * Holds whether a sync runs on a schedule, with its hour and minute as doubles.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedSyncSourceBase
    {
        public bool ScheduleSync { get; set; }
        public double SyncHour { get; set; }
        public double SyncMinute { get; set; }
    }
}
