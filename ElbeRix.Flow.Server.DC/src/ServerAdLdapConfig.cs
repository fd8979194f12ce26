/*
 * Server-side LDAP settings with a configured check, a server-only default-domain flag and
 * conversions to and from the shared type.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>The LDAP directory the server synchronizes users from.</summary>
    public class ServerAdLdapConfig : SharedAdLdapConfig
    {
        public ServerAdLdapConfig()
        {
        }

        /// <summary>
        /// Schedule values go to the base constructor; domain and credentials are assigned
        /// afterwards.
        /// </summary>
        public ServerAdLdapConfig(string domain, string user, string password, bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
            : base(scheduleSync, syncHour, syncMinute, lastSynchronization)
        {
            Domain = domain;
            User = user;
            Password = password;
        }

        /// <summary>
        /// Only Domain decides this; an empty user or password still counts as configured.
        /// </summary>
        public bool IsConfigured => !string.IsNullOrEmpty(Domain);
        public bool IsDefaultDomain { get; set; }

        /// <summary>
        /// IsDefaultDomain is in neither conversion, so it is false after ToServer and absent from
        /// the result of ToShared.
        /// </summary>
        public static ServerAdLdapConfig ToServer(SharedAdLdapConfig shared) =>
            new ServerAdLdapConfig(shared.Domain, shared.User, shared.Password, shared.ScheduleSync, shared.SyncHour, shared.SyncMinute, shared.LastSynchronization);
        public SharedAdLdapConfig ToShared() =>
            new SharedAdLdapConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization) { Domain = Domain, User = User, Password = Password };
    }
}
