/*
 * Answers lockout queries through the referee. It unlocks a user by clearing that user's failed
 * attempts directly in the user source; the administrator id is not used.
 */
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class LockoutKeyHolder : ILockoutKeyHolder
    {
        private readonly ILockoutReferee lockoutRefereee;
        private readonly IUserSource userSource;

        public LockoutKeyHolder(ILockoutReferee lockoutRefereee, IUserSource userSource)
        {
            this.lockoutRefereee = lockoutRefereee;
            this.userSource = userSource;
        }

        public bool IsLockedOut(string userId)
        {
            return lockoutRefereee.IsLockedOut(userId);
        }

        public void UnlockUser(string userName, string adminUserId)
        {
            // With the stored failures gone, the count is zero, so the referee's next check
            // reports the user as not locked.
            userSource.ClearFailedLoginAttemptsForUser(userName);
        }
    }
}
