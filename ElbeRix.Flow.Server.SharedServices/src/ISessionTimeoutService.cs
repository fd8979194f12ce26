using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Session age rules. Both timestamps must be in UTC so they can be compared.
  /// </summary>
  public interface ISessionTimeoutService
  {
    /// <summary>
    /// Determines if session is too old.
    /// </summary>
    /// <param name="sessionTimestampUtc">Timestamp of sesssion.</param>
    /// <param name="nowUtc">The current time.</param>
    /// <returns>True if Session is too old.</returns>
    bool IsSessionTooOld(DateTime sessionTimestampUtc, DateTime nowUtc);

    /// <summary>
    /// Determines if a sessions timestamp should be updated, because it is due.
    /// </summary>
    /// <param name="sessionTimestampUtc">Timestamp of session.</param>
    /// <param name="nowUtc">The current time.</param>
    /// <returns>True if the sessions timestamp is due to be updated.</returns>
    bool IsSessionDueForTimestampUpdate(DateTime sessionTimestampUtc, DateTime nowUtc);
  }
}
