/*
 * Decides lockout from the failed login attempts stored in the user source, and keeps no state of
 * its own. A user counts as locked once the stored failures reach the configured maximum. Each
 * failure is appended as a record. The list is cleared on a successful login, or when the newest
 * failure lies further back than the lockout time before the current login.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.Util;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class DataSourceBasedLockoutReferee : ILockoutReferee
    {
        private readonly ILockoutSettings _lockingSettings;
        private readonly IUserSource _userSource;

        public DataSourceBasedLockoutReferee(ILockoutSettings lockingSettings, IUserSource userSource)
        {
            _lockingSettings = lockingSettings ?? throw new ArgumentNullException(nameof(lockingSettings));
            _userSource = userSource ?? throw new ArgumentNullException(nameof(userSource));
        }

        public bool IsLockedOut(string userName)
        {
            var failedAttempts = _userSource.GetFailedLoginAttemptsForUser(userName);
            // With MaxFailedLoginAttempts 3, two stored failures give false and the third gives
            // true.
            return failedAttempts.Count() >= _lockingSettings.MaxFailedLoginAttempts;
        }


        public void ReleaseLockIfExpired(string userName, UtcDateTime momentOfLogin)
        {
            var loginAttempts = _userSource.GetFailedLoginAttemptsForUser(userName);
            if (loginAttempts.Any())
            {
                // Example with a 15-minute lockout time and the last failure at 10:00. A login at
                // 10:20 gives a release point of 10:05, which is later, so the failures are
                // cleared. A login at 10:10 gives 09:55, and nothing changes. Because the
                // comparison is strict, a login at exactly 10:15 keeps the lock.
                var timeOfLastAttempt = new DateTime(loginAttempts.Max(a => a.TimeOfAttemptUTC.Ticks), DateTimeKind.Utc);
                var timeOfLockOutRelease = momentOfLogin.ToDateTimeUniversal().Subtract(_lockingSettings.LockOutTime);
                if (timeOfLockOutRelease > timeOfLastAttempt)
                {
                    _userSource.ClearFailedLoginAttemptsForUser(userName);
                }
            }
        }        

        public void RegisterFailedLogin(string userName, string requester, UtcDateTime timeOfLoginAttempt)
        {
            var failureRecord = new DC.ServerLoginFailureRecord(userName, requester, timeOfLoginAttempt.ToDateTimeUniversal());
            _userSource.AddFailedLoginAttemptForUser(failureRecord);             
        }

        public void RegisterSuccessfulLogin(string userName)
        {
            _userSource.ClearFailedLoginAttemptsForUser(userName);
        }
    }
}
