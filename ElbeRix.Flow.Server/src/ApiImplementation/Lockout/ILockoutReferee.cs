/*
 * Records per-user login outcomes, decides whether a user is locked out, and lifts a lock once its
 * time has passed.
 */
using ElbeRix.Flow.Server.Util;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public interface ILockoutReferee
    {
        bool IsLockedOut(string userName);
        void ReleaseLockIfExpired(string userName, UtcDateTime momentOfLogin);
        void RegisterSuccessfulLogin(string userName);
        void RegisterFailedLogin(string userName, string requester, UtcDateTime timeOfLoginAttempt);
    }
}
