using ElbeRix.Flow.Server.DataSource.Sources;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Supplies the current UTC time to the timeout checks, so callers pass only the session
    /// timestamp.
    /// </summary>
    public static class SessionTimeoutServiceExtensions
    {
        /// <summary>
        /// Determines whether [is session too old] [the specified session timestamp UTC].
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="sessionTimestampUtc">The session timestamp UTC.</param>
        /// <returns><c>true</c> if [is session too old] [the specified session timestamp UTC]; otherwise, <c>false</c>.</returns>
        public static bool IsSessionTooOld(this ISessionTimeoutService service, DateTime sessionTimestampUtc)
        {
            // The timestamp must be in UTC, as it is compared with DateTime.UtcNow.
            return service.IsSessionTooOld(sessionTimestampUtc, DateTime.UtcNow);
        }

        /// <summary>
        /// Determines whether [is session due for timestamp update] [the specified session timestamp UTC].
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="sessionTimestampUtc">The session timestamp UTC.</param>
        /// <returns><c>true</c> if [is session due for timestamp update] [the specified session timestamp UTC]; otherwise, <c>false</c>.</returns>
        public static bool IsSessionDueForTimestampUpdate(this ISessionTimeoutService service, DateTime sessionTimestampUtc)
        {
            // Uses the same UTC clock as IsSessionTooOld.
            return service.IsSessionDueForTimestampUpdate(sessionTimestampUtc, DateTime.UtcNow);
        }

    }
}
