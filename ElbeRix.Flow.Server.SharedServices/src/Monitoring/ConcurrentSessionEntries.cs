/*
 * Tracks logins in a sliding time window to enforce the license's concurrent session limit. Each
 * check runs under a lock and first drops entries older than the window. It then lets an already
 * known session key pass, and admits a new key only if the count stays within the limit.
 * GetConcurrentSessionEntries prunes the list the same way and returns it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using System.Linq;

namespace ElbeRix.Flow.Server.SharedServices.Monitoring
{
    public class ConcurrentSessionEntries : IConcurrentSessionEntries
    {
        public List<SharedConcurrentSession> ConcurrentSessions { get; set; } = new List<SharedConcurrentSession>();
        private IServerLicense ServerLicense { get; }

        private readonly object lockObject = new object();
        public ConcurrentSessionEntries(IServerLicense serverLicense)
        {
            ServerLicense = serverLicense;
        }

        public bool IsConcurrentSessionLimitReached(Guid sessionKey, string user)
        {
            // Without usage rights, every check reports the limit as reached, so all sessions are
            // refused.
            if (ServerLicense.ServerUsageRights == null)
            {
                return true;
            }

            var allowedNumberOfUsers = ServerLicense.ServerUsageRights.MaxNumberOfConcurrentSessions;
            var timePeriodMinutes = ServerLicense.ServerUsageRights.TimePeriodMinutesConcurrentSessions;

            // A zero limit or a zero window disables the check entirely, and nothing is recorded.
            if (allowedNumberOfUsers == 0 || timePeriodMinutes == 0)
            {
                return false;
            }

            lock (lockObject)
            {
                // With a 60-minute window, an entry logged in at 10:00 is removed once the current
                // time passes 11:00.
                ConcurrentSessions.RemoveAll(e => e.LoginTimestamp.AddMinutes(timePeriodMinutes) < DateTime.Now);
                // A known key passes without refreshing its timestamp, so it expires one window
                // after its first login.
                if (ConcurrentSessions.Count(e => e.SessionKey == sessionKey) == 1)
                {
                    return false;
                }
                // With a limit of 5 and 5 live entries, 5 + 1 > 5, so the new session is refused
                // and not added.
                if (ConcurrentSessions.Count + 1 > allowedNumberOfUsers)
                {
                    return true;
                }

                ConcurrentSessions.Add(new SharedConcurrentSession { SessionKey = sessionKey, LoginTimestamp = DateTime.Now, LoggedUser = user });
                return false;
            }                                   
        }

        public List<SharedConcurrentSession> GetConcurrentSessionEntries()
        {
            var timePeriodMinutes = ServerLicense.ServerUsageRights.TimePeriodMinutesConcurrentSessions;
            lock (lockObject)
            {
                ConcurrentSessions.RemoveAll(e => e.LoginTimestamp.AddMinutes(timePeriodMinutes) < DateTime.Now);
                // The returned list is the same instance that later calls modify under the lock.
                return ConcurrentSessions;
            }
        }
    }
}
