/*
 * Decorates another key holder so that each unlock is logged as a user event under the
 * administrator's id, naming the unlocked user, before the inner holder runs it. Lockout checks
 * pass straight through.
 */
using System;
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class LoggingLockoutKeyHolder : ILockoutKeyHolder
    {
        public ISystemEventService EventService { get; }
        public ILockoutKeyHolder Inner { get; }

        public LoggingLockoutKeyHolder(ISystemEventService eventService, ILockoutKeyHolder inner)
        {
            EventService = eventService ?? throw new ArgumentNullException(nameof(eventService));
            Inner = inner ?? throw new ArgumentNullException(nameof(inner));
        }

        public bool IsLockedOut(string userId)
        {
            return Inner.IsLockedOut(userId);
        }

        public void UnlockUser(string userName, string adminUserId)
        {
            // Logging comes before the inner call, so the event is written even if the unlock
            // itself then throws.
            EventService.LogUserEvent(adminUserId, SystemEventService.AccountUnlocked, userName);
            Inner.UnlockUser(userName, adminUserId);
        }
    }
}
