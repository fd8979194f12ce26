/*
 * Lets an administrator check whether a user is locked out and unlock that user.
 */
namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public interface ILockoutKeyHolder
    {
        void UnlockUser(string userName, string adminUserId);
        bool IsLockedOut(string userId);
    }
}
