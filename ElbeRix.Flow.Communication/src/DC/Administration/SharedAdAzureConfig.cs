/*
 * Settings for synchronizing users from an Azure directory: application and client identifiers,
 * tenant, a domain flag and a sync schedule. The schedule is given as an hour and a minute, and
 * the last synchronization time is kept as text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdAzureConfig
    {
        public string ApplicationId { get; set; }
        public string ApplicationSecret { get; set; }
        public string ClientId { get; set; }
        public bool IncludeDomain { get; set; }
        public string LastSynchronization { get; set; }
        public bool ScheduleSync { get; set; }
        public int SyncHour { get; set; }
        public int SyncMinute { get; set; }
        public string Tenant { get; set; }
        public SharedAdAzureConfig()
        {
        }

        /// <summary>
        /// Builds only the schedule part; identifiers, secret and tenant stay null and
        /// IncludeDomain stays false.
        /// </summary>
        public SharedAdAzureConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
        {
            ScheduleSync = scheduleSync;
            SyncHour = syncHour;
            SyncMinute = syncMinute;
            LastSynchronization = lastSynchronization;
        }
    }
}
