using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.Scripting;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    /// <summary>
    /// Checks users, menus and usage against the current licence.
    /// </summary>
    public interface ILicenseValidator
    {
        /// <summary>
        /// Collects every licence violation found, rather than stopping at the first one.
        /// </summary>
        List<LicenseViolationReason> FindLicenseViolations();
        CertificateUsageState<FlowServerUsageRights> GetCurrentCertificateUsageState();

        /// <summary>
        /// Builds licence app information from app and full users, matched against menus and role
        /// trees.
        /// </summary>
        List<LicenseAppInfo> GetLicenseAppInfos(
            IEnumerable<SharedUserProfile> appAndFullUsers,
            IEnumerable<SharedFlowMenuConfiguration> menus,
            IEnumerable<SharedRoleTree> roleTrees);
        /// <summary>
        /// The previous month's usage state is read apart from the current one, so both can be
        /// reported.
        /// </summary>
        CertificateUsageState<FlowServerUsageRights> GetPreviousMonthCertificateUsageState();

        /// <summary>
        /// Throw an exception if the first value in the provided enum is not allowed by the license,
        /// or if the user allowance in the license is exceeded.
        /// </summary>
        /// <param name="clientType">Client type to test</param>
        /// <param name="flowServerUsageRightsOrNull"></param>
        /// <returns>null-if ok, ortherwise error message</returns>
        string ValidateLicense(SharedClientType clientType, FlowServerUsageRights flowServerUsageRightsOrNull);

        /// <summary>
        /// Validates the user changes.
        /// </summary>
        /// <param name="newUser">The new user.</param>
        /// <param name="oldUserOrNull">The old user or null.</param>
        /// <exception cref="Exception">Cannot change type of synchronized user.
        /// Cannot decrease the access level of a synchronized user.
        /// Synchronization is not available using this license.
        /// Cannot increase access level because license restrictions have been reached.
        /// Cannot promote to Full user type - license restrictions have been reached.
        /// Not allowed to change other users than current user while in TRIAL.
        /// Not allowed to change type of other users than current user while in TRIAL.</exception>
        void ValidateUserChanges(SharedUserProfile newUser, ServerUser oldUserOrNull);

        /// <summary>
        /// Gets the logins to deactivate in order to comply with the license
        /// </summary>
        /// <param name="syncedUsers">The synchronized users.</param>
        /// <param name="unSyncedUsers">The un synchronized users.</param>
        /// <returns>All logins to deactivate. Empty collection (not null) if no logins need to be deactivated.</returns>
        IEnumerable<string> GetLoginsToDeactivateInOrderToComplyWithLicense(IReadOnlyList<AdSyncUserContext> syncedUsers, IReadOnlyList<ServerUser> unSyncedUsers);

        /// <summary>
        /// Determines whether [is user activation change valid] [the specified user].
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        /// <param name="currentUsers">The current users.</param>
        /// <returns>
        ///   <c>true</c> if [is user activation change valid] [the specified user]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUserActivationChangeValid(ServerUser user, bool newValue, IReadOnlyList<ServerUser> currentUsers);

        /// <summary>
        /// Determines whether [is user type change valid] [the specified user].
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="newType">The new type.</param>
        /// <param name="currentUsers">The current users.</param>
        /// <returns>
        ///   <c>true</c> if [is user type change valid] [the specified user]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUserTypeChangeValid(ServerUser user, SharedUserType newType, IReadOnlyList<ServerUser> currentUsers);

        /// <summary>
        /// Determines whether [is user access level change valid] [the specified user].
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="newAccessLevel">The new access level.</param>
        /// <param name="currentUsers">The current users.</param>
        /// <returns>
        ///   <c>true</c> if [is user access level change valid] [the specified user]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUserAccessLevelChangeValid(ServerUser user, SharedAccessLevel newAccessLevel, IReadOnlyList<ServerUser> currentUsers);

        /// <summary>
        /// Determines whether [should license be updated].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should license be updated]; otherwise, <c>false</c>.
        /// </returns>
        bool ShouldLicenseBeUpdated();
    }
}
