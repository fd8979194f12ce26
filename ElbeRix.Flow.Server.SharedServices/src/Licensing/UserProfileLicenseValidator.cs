/*
 * Checks a created or edited user profile against license limits, using UsageRightsGateChecker
 * with the licensed and current usage rights.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class UserProfileLicenseValidator : IUserProfileLicenseValidator
    {
        private readonly FlowServerUsageRights licenseUsage;
        private readonly FlowServerUsageRights currentUsage;

        public UserProfileLicenseValidator(FlowServerUsageRights licenseUsageRights, FlowServerUsageRights currentUsage)
        {
            this.licenseUsage = licenseUsageRights;
            this.currentUsage = currentUsage;
        }
        /// <summary>
        /// Signals a violation by throwing a user-facing FlowClientUserMessageException rather than
        /// returning true; when both checks pass it returns false.
        /// </summary>
        public bool ViolatesLicense(SharedUserProfile newUser, ServerUser oldUserOrNull)
        {
            bool isNewUser = oldUserOrNull == null;
            bool activatingUser = oldUserOrNull != null && !oldUserOrNull.Active && newUser.Active;
            var usageRightsGateChecker = new UsageRightsGateChecker(licenseUsage, currentUsage);
            // Limits apply only to an active user who is new, is being activated, or is changing
            // access level, so inactive users are never blocked. isNewUser short-circuits before
            // oldUserOrNull is read.
            if ((isNewUser || oldUserOrNull.AccessLevel != newUser.AccessLevel || activatingUser)
                && !usageRightsGateChecker.CanAddAccessLevel(newUser.AccessLevel) && newUser.Active)
            {
                throw new FlowClientUserMessageException($"The number of active users with access level {newUser.AccessLevel} has been exceeded.") { IsUserError = true };
            }

            // This runs after the access level check, so a profile failing both gets the access
            // level message.
            if ((isNewUser || oldUserOrNull.Type != newUser.Type || activatingUser)
                && !usageRightsGateChecker.CanAddUserType(newUser.Type) && newUser.Active)
            {
                throw new FlowClientUserMessageException($"The number of active users of type {newUser.Type} has been exceeded.") { IsUserError = true };
            }
            
            return false;
        }
    }
}
