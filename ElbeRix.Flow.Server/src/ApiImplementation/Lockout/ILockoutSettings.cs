/*
 * Supplies the failure count that triggers a lockout and how long the lockout lasts.
 */
using System;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public interface ILockoutSettings
    {
        int MaxFailedLoginAttempts { get; }
        TimeSpan LockOutTime { get; }
    }
}
