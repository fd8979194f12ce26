/*
 * Declares the user store contract: reads and writes of ServerUser records, role grants, role
 * trees, custom property definitions and per-login values, connector user settings, per-login
 * options and failed log-in records. CrudDataSource exposes it as UserSource, backed by
 * CrudUserSource over the shared document store. Its migration uses GetUserProfiles to detect an
 * empty store and StoreOrUpdateUser to write the first administrator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Users and profiles (by login, case-insensitive), their roles, role trees, custom properties,
    /// connector user settings, options and failed log-in attempts.
    /// </summary>
    public interface IUserSource
    {
        ServerUser GetUserOrNull(string login);
        List<string> GetExplicitRoles(string login);
        /// <summary>
        /// The write CrudDataSource uses for the initial administrator; there the user arrives with
        /// a computed password hash, never a plain password.
        /// </summary>
        void StoreOrUpdateUser(ServerUser user);
        void Grant(ServerUser user, IEnumerable<string> roles);
        List<ServerUser> GetUsersByRoles(IEnumerable<string> roles);
        /// <summary>
        /// CrudDataSource treats any non-empty result as an existing user base and then skips
        /// creating the initial administrator.
        /// </summary>
        List<ServerUser> GetUserProfiles();
        List<string> GetUserGroups();

        /// <summary>Saves a profile; false when another profile holds the login and conflicts are not ignored.</summary>
        bool SaveUserProfile(ServerUser profile, bool ignoreConflicts = false);
        /// <summary>
        /// Batch form of SaveUserProfile, taking the same ignoreConflicts flag.
        /// </summary>
        bool SaveUserProfiles(IEnumerable<ServerUser> profiles, bool ignoreConflicts = false);
        List<SharedRoleTree> GetRoleTrees();
        void SaveRoleTree(SharedRoleTree tree);
        void DeleteRoleTree(SharedRoleTree sharedRoleTree);
        void DeleteUserProfile(ServerUser sharedUserProfile);
        /// <summary>
        /// Sets the roles of one profile, given as a string.
        /// </summary>
        void SetRoles(string profile, IEnumerable<SharedRole> roles);
        /// <summary>
        /// Sets roles for many users in one call, each string key carrying its own role list.
        /// </summary>
        void SetRoles(Dictionary<string, List<SharedRole>> userAndRoles);
        List<SharedCustomProperty> GetCustomProperties();
        List<SharedCustomUserProperty> GetCustomUserProperties(string login);
        void SaveCustomProperty(SharedCustomProperty prop);
        void SaveCustomUserProperties(IReadOnlyCollection<SharedCustomUserProperty> props);
        void DeleteCustomProperty(string name);
        void DeleteCustomUserProperty(string name, string login);
        IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login);
        /// <summary>
        /// Batch form of GetConnectorUserSettings: takes many logins at once and returns the lists
        /// grouped in a dictionary.
        /// </summary>
        Dictionary<string, List<SharedConnectorUserSettings>> GetConnectorUsersSettings(IEnumerable<string> logins);
        void SaveConnectorUserSettings(IReadOnlyCollection<SharedConnectorUserSettings> settings);
        SharedUserOptions GetUserOptions(string login);
        void SaveUserOptions(string login, SharedUserOptions options);

        /// <summary>Removes the directory-synced users among these logins.</summary>
        void ClearAdUsers(IEnumerable<string> logins);
        List<ServerUser> GetUserProfilesByType(SharedUserType type);
        /// <summary>
        /// Failed log-in records are read and cleared per login, and added one record at a time.
        /// </summary>
        IEnumerable<ServerLoginFailureRecord> GetFailedLoginAttemptsForUser(string login);
        void AddFailedLoginAttemptForUser(ServerLoginFailureRecord loginFailureRecord);
        void ClearFailedLoginAttemptsForUser(string login);
        /// <summary>
        /// Batch form of GetCustomUserProperties for many logins, grouped in a dictionary.
        /// </summary>
        Dictionary<string, List<SharedCustomUserProperty>> GetCustomUsersProperties(IEnumerable<string> logins);
    }
}
