/*
 * Settings for LDAP directory synchronization: domain, account user and password, and a schedule
 * given as an hour and a minute, with the last run kept as text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdLdapConfig
    {
        public string Domain { get; set; }
        public string LastSynchronization { get; set; }
        public string Password { get; set; }
        public bool ScheduleSync { get; set; }
        public int SyncHour { get; set; }
        public int SyncMinute { get; set; }
        public string User { get; set; }
        public SharedAdLdapConfig()
        {
        }

        /// <summary>
        /// Schedule-only constructor; domain, user and password remain null.
        /// </summary>
        public SharedAdLdapConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
        {
            ScheduleSync = scheduleSync;
            SyncHour = syncHour;
            SyncMinute = syncMinute;
            LastSynchronization = lastSynchronization;
        }
    }
}
