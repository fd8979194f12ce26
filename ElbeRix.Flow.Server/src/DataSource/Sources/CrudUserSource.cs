/*
 * Stores users and what belongs to them in DocumentStore kinds, keyed by the upper-cased login so
 * lookups ignore case. Per-user documents pass the same key as owner, which lets
 * DeleteUserProfile, SetRoles and ClearFailedLoginAttemptsForUser clear them with DeleteByOwner.
 * Compound ids join the login key and a second name with "|". Profile saves use VersionIdentifier
 * as an optimistic concurrency check, and several queries load every user and filter in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Users keyed by upper-cased login; roles, custom user properties, connector settings, options and
    /// failed log-in attempts are documents owned by the same key.
    /// </summary>
    public class CrudUserSource : IUserSource
    {
        private const string User = "User", Role = "UserRole", RoleTree = "RoleTree", CustomProperty = "CustomProperty",
            CustomUserProperty = "CustomUserProperty", ConnectorSettings = "ConnectorUserSettings", Options = "UserOptions", LoginFailure = "LoginFailure";

        private readonly DocumentStore _store;

        public CrudUserSource(DocumentStore store)
        {
            _store = store;
        }

        /// <summary>
        /// "admin" and "Admin" both become "ADMIN"; a null login becomes an empty string instead of
        /// throwing.
        /// </summary>
        private static string Key(string login) => (login ?? "").ToUpperInvariant();

        /// <summary>
        /// The ! only silences the nullable warning; a missing user still comes back as null to
        /// callers.
        /// </summary>
        public ServerUser GetUserOrNull(string login) => _store.Get<ServerUser>(User, Key(login))!;

        public List<string> GetExplicitRoles(string login) => _store.ByOwner<string>(Role, Key(login));

        public void StoreOrUpdateUser(ServerUser user) => _store.Put(User, Key(user.Login), user);

        /// <summary>
        /// Grant adds roles without removing existing ones. The id login|role makes a repeated
        /// grant overwrite the same document rather than add a second.
        /// </summary>
        public void Grant(ServerUser user, IEnumerable<string> roles)
        {
            foreach (var role in roles)
                _store.Put(Role, Key(user.Login) + "|" + role, role, Key(user.Login));
        }

        public List<ServerUser> GetUsersByRoles(IEnumerable<string> roles)
        {
            // The set ignores case, so a user holding "Admins" matches a request for "admins".
            var wanted = new HashSet<string>(roles, StringComparer.OrdinalIgnoreCase);
            // Loads every user and runs one role query per user, so cost grows with the number of
            // users.
            return GetUserProfiles().Where(u => GetExplicitRoles(u.Login).Any(wanted.Contains)).ToList();
        }

        public List<ServerUser> GetUserProfiles() => _store.All<ServerUser>(User);

        /// <summary>
        /// Empty groups are skipped, and groups differing only in case collapse to the spelling met
        /// first before sorting.
        /// </summary>
        public List<string> GetUserGroups()
            => GetUserProfiles().Select(u => u.Group).Where(g => !string.IsNullOrEmpty(g)).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(g => g).ToList();

        /// <summary>
        /// A profile changed by someone else since it was read (another VersionIdentifier) is a conflict;
        /// every save gives the profile a new VersionIdentifier. What a profile does not carry (creation
        /// date, last log-in, sync source) is kept from the stored user.
        /// </summary>
        public bool SaveUserProfile(ServerUser profile, bool ignoreConflicts = false)
        {
            var stored = GetUserOrNull(profile.Login);
            // Only an existing user can conflict. For example, you read a profile with version V1,
            // someone else saves it and it becomes V2; your save still carries V1, so it returns
            // false and stores nothing.
            if (stored != null && !ignoreConflicts && stored.VersionIdentifier != profile.VersionIdentifier)
                return false;
            if (stored != null)
            {
                // Values the profile leaves at default are taken from the stored user, so a
                // partial profile does not wipe the creation date, last log-in or sync source.
                if (profile.CreationDate == default)
                    profile.CreationDate = stored.CreationDate;
                if (profile.LastLogin == default)
                    profile.LastLogin = stored.LastLogin;
                // The enum's default value counts as not set, so the stored sync source is kept
                // whenever the profile carries it.
                if (Equals(profile.SyncSource, default(SharedSyncSource)))
                    profile.SyncSource = stored.SyncSource;
            }
            else if (profile.CreationDate == default)
                profile.CreationDate = DateTime.Now;
            // Each save issues a new VersionIdentifier, so anyone holding the previous one gets a
            // conflict on their next save.
            profile.VersionIdentifier = Guid.NewGuid();
            StoreOrUpdateUser(profile);
            return true;
        }

        public bool SaveUserProfiles(IEnumerable<ServerUser> profiles, bool ignoreConflicts = false)
        {
            var all = profiles.ToList();
            // Every profile is checked before any is saved, so one conflict leaves all of them
            // unchanged. The saves below then pass true because the check is already done.
            if (!ignoreConflicts && all.Any(p => GetUserOrNull(p.Login) is ServerUser s && s.VersionIdentifier != p.VersionIdentifier))
                return false;
            foreach (var profile in all)
                SaveUserProfile(profile, true);
            return true;
        }

        public List<SharedRoleTree> GetRoleTrees() => _store.All<SharedRoleTree>(RoleTree);

        public void SaveRoleTree(SharedRoleTree tree) => _store.Put(RoleTree, tree.Name, tree);

        public void DeleteRoleTree(SharedRoleTree sharedRoleTree) => _store.Delete(RoleTree, sharedRoleTree.Name);

        public void DeleteUserProfile(ServerUser sharedUserProfile)
        {
            var key = Key(sharedUserProfile.Login);
            _store.Delete(User, key);
            // Only per-user kinds are cleared. Custom property definitions and role trees are
            // shared and stay.
            foreach (var kind in new[] { Role, CustomUserProperty, ConnectorSettings, Options, LoginFailure })
                _store.DeleteByOwner(kind, key);
        }

        public void SetRoles(string profile, IEnumerable<SharedRole> roles)
        {
            // SetRoles replaces rather than adds: all explicit roles go first, so an empty list
            // leaves the user with none. Each role is stored as its Path.
            _store.DeleteByOwner(Role, Key(profile));
            foreach (var role in roles)
                _store.Put(Role, Key(profile) + "|" + role.Path, role.Path, Key(profile));
        }

        public void SetRoles(Dictionary<string, List<SharedRole>> userAndRoles)
        {
            foreach (var pair in userAndRoles)
                SetRoles(pair.Key, pair.Value);
        }

        public List<SharedCustomProperty> GetCustomProperties() => _store.All<SharedCustomProperty>(CustomProperty);

        public List<SharedCustomUserProperty> GetCustomUserProperties(string login) => _store.ByOwner<SharedCustomUserProperty>(CustomUserProperty, Key(login));

        public void SaveCustomProperty(SharedCustomProperty prop) => _store.Put(CustomProperty, prop.Name, prop);

        public void SaveCustomUserProperties(IReadOnlyCollection<SharedCustomUserProperty> props)
        {
            foreach (var prop in props)
                _store.Put(CustomUserProperty, Key(prop.Login) + "|" + prop.Name, prop, Key(prop.Login));
        }

        public void DeleteCustomProperty(string name)
        {
            _store.Delete(CustomProperty, name);
            // Scans the custom user properties of every user and removes each entry carrying the
            // deleted property's name.
            foreach (var prop in _store.All<SharedCustomUserProperty>(CustomUserProperty).Where(p => p.Name == name))
                _store.Delete(CustomUserProperty, Key(prop.Login) + "|" + name);
        }

        public void DeleteCustomUserProperty(string name, string login) => _store.Delete(CustomUserProperty, Key(login) + "|" + name);

        public IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login)
            => _store.ByOwner<SharedConnectorUserSettings>(ConnectorSettings, Key(login));

        public Dictionary<string, List<SharedConnectorUserSettings>> GetConnectorUsersSettings(IEnumerable<string> logins)
            => logins.Distinct(StringComparer.OrdinalIgnoreCase).ToDictionary(l => l, l => GetConnectorUserSettings(l).ToList());

        public void SaveConnectorUserSettings(IReadOnlyCollection<SharedConnectorUserSettings> settings)
        {
            foreach (var setting in settings)
                _store.Put(ConnectorSettings, Key(setting.Login) + "|" + setting.ConnectorInstance, setting, Key(setting.Login));
        }

        /// <summary>
        /// A user with no stored options gets fresh default options, not null.
        /// </summary>
        public SharedUserOptions GetUserOptions(string login) => _store.Get<SharedUserOptions>(Options, Key(login)) ?? new SharedUserOptions();

        public void SaveUserOptions(string login, SharedUserOptions options) => _store.Put(Options, Key(login), options, Key(login));

        /// <summary>
        /// Only users marked AdSynced are deleted; unknown or locally created logins are skipped.
        /// </summary>
        public void ClearAdUsers(IEnumerable<string> logins)
        {
            foreach (var login in logins)
                if (GetUserOrNull(login) is ServerUser user && user.AdSynced)
                    DeleteUserProfile(user);
        }

        public List<ServerUser> GetUserProfilesByType(SharedUserType type) => GetUserProfiles().Where(u => u.Type == type).ToList();

        public IEnumerable<ServerLoginFailureRecord> GetFailedLoginAttemptsForUser(string login)
            => _store.ByOwner<ServerLoginFailureRecord>(LoginFailure, Key(login));

        /// <summary>
        /// Each attempt gets a new random id, so failures pile up as separate documents grouped
        /// under the login key.
        /// </summary>
        public void AddFailedLoginAttemptForUser(ServerLoginFailureRecord loginFailureRecord)
            => _store.Put(LoginFailure, Guid.NewGuid().ToString(), loginFailureRecord, Key(loginFailureRecord.Login));

        public void ClearFailedLoginAttemptsForUser(string login) => _store.DeleteByOwner(LoginFailure, Key(login));

        public Dictionary<string, List<SharedCustomUserProperty>> GetCustomUsersProperties(IEnumerable<string> logins)
            => logins.Distinct(StringComparer.OrdinalIgnoreCase).ToDictionary(l => l, GetCustomUserProperties);
    }
}
