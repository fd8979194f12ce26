using System;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Class to decide whether a session should be updated or is timed out
    /// using the session timestamp.
    /// </summary>
    public class SessionTimeoutService : ISessionTimeoutService
    {
        /// <summary>
        /// Neither period is checked, so a zero or negative value makes the matching test true for
        /// any timestamp older than now. For example, with a 5 minute update period and a 20 minute
        /// timeout, a session last seen 10 minutes ago is due for an update but not timed out.
        /// </summary>
        public SessionTimeoutService(TimeSpan timestampUpdatePeriod, TimeSpan timeoutPeriod)
        {
            // The two periods are independent: a session can be timed out without ever being due
            // for an update, or due for an update long before it times out.
            TimestampUpdatePeriod = timestampUpdatePeriod;
            // Both checks use a strict "<", so a timestamp exactly one period before now still
            // counts as fresh.
            TimeoutPeriod = timeoutPeriod;
        }

        /// <summary>
        /// The amount of time that needs to be spent where no session activity 
        /// was seen in order to do a timestamp update.
        /// </summary>
        /// <remarks>
        /// In short: the less often a session gets updated, the less load we put
        /// on the database.
        /// </remarks>
        public TimeSpan TimestampUpdatePeriod { get; }

        /// <summary>
        /// The amount of time that needs to be spent with no session activity before
        /// the session is being timed out.
        /// </summary>
        public TimeSpan TimeoutPeriod { get; }

        /// <summary>
        /// Does <paramref name="sessionTimestampUtc"/> + <see cref="TimestampUpdatePeriod"/>
        /// lie before <paramref name="nowUtc"/>?
        /// </summary>
        /// <param name="sessionTimestampUtc">The timestamp of the session to check.</param>
        /// <param name="nowUtc">The timestamp used as "current time".</param>
        /// <returns>If the session is the subject of a timestamp update: <c>true</c>;
        /// <c>false</c>, otherwise.</returns>
        public bool IsSessionDueForTimestampUpdate(DateTime sessionTimestampUtc, DateTime nowUtc) =>
            (sessionTimestampUtc + TimestampUpdatePeriod) < nowUtc;

        /// <summary>
        /// Does <paramref name="sessionTimestampUtc"/> + <see cref="TimeoutPeriod"/>
        /// lie before <paramref name="nowUtc"/>?
        /// </summary>
        /// <param name="sessionTimestampUtc">The timestamp of the session to check.</param>
        /// <param name="nowUtc">The timestamp used as "current time".</param>
        /// <returns>If the session timestamp is so old that the session is to be treated as invalid: <c>true</c>;
        /// <c>false</c>, otherwise.</returns>
        public bool IsSessionTooOld(DateTime sessionTimestampUtc, DateTime nowUtc) =>
            (sessionTimestampUtc + TimeoutPeriod) < nowUtc;
    }
}
