/*
 * Caches users and role trees as JSON strings in front of an IUserSource and adds an async
 * get-or-add helper for string caches. User entries are keyed by the login upper-cased, so logins
 * that differ only in case share one entry. Writes go to the source first and then replace or
 * evict the user entry. Role trees are cached as one list under a fixed key, and any role tree
 * change clears that cache. Most other calls pass straight through without caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CacheManager.Core;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using Elberix.Framework.Caching.Extensions;

namespace ElbeRix.Flow.Server.DataSource.Caches
{
    public static class CacheManagerExtensions
    {
        /// <summary>
        /// Reads the key's string form and treats null as a miss. On a miss, it awaits the factory
        /// and stores the result only when it is not null, so a missing value is fetched again on
        /// every call rather than cached.
        /// </summary>
        public static async ValueTask<T> GetOrAddOrNullAsync<T>(this ICacheManager<T> manager, Guid key, Func<Guid, ValueTask<T>> valueFactory)
        {
            var value = manager[key.ToString()];

            if (value is null)
            {
                value = await valueFactory(key);
                if (value is not null)
                {
                    manager.Put(key.ToString(), value);
                }
            }
            return value;
        }
    }
}

namespace ElbeRix.Flow.Server.Caches
{
    public class UserSourceCache : IUserSource
    {
        /// <summary>
        /// Users as JSON, keyed by login upper-cased.
        /// </summary>
        private readonly ICacheManager<string> userCache;
        /// <summary>
        /// Holds at most one entry: the whole role tree list under ROLE_TREE_CACHE_KEY.
        /// </summary>
        private readonly ICacheManager<string> roleTreeCache;

        private readonly IUserSource userSource;

        private readonly ISerializer _serializer;

        private const string ROLE_TREE_CACHE_KEY = "ROLE_TREE_CACHE_KEY";


        public UserSourceCache(ICacheSettings cacheSettings, IUserSource userSource)
        {
            this.userSource = userSource;

            userCache = new CacheManagerFactory<string>(cacheSettings).Create();
            roleTreeCache = new CacheManagerFactory<string>(cacheSettings).Create();

            _serializer = new JsonDotNetSerializer();
        }

        public ServerUser GetUserOrNull(string login)
        {
            // Upper-casing first means "anna" and "ANNA" read and fill the same entry.
            login = login.ToUpperInvariant();
            return _serializer.Deserialize<ServerUser>(userCache.GetOrAddOrNull(login, l => _serializer.Serialize(userSource.GetUserOrNull(l))));
        }

        public List<string> GetExplicitRoles(string login)
        {
            return userSource.GetExplicitRoles(login);
        }

        public void StoreOrUpdateUser(ServerUser user)
        {
            userSource.StoreOrUpdateUser(user);
            // Uses the same upper-cased key as GetUserOrNull, so the next read sees this copy.
            userCache.Put(user.Login.ToUpperInvariant(), _serializer.Serialize(user));
        }

        public void Grant(ServerUser user, IEnumerable<string> roles)
        {
            userSource.Grant(user, roles);
        }

        public List<ServerUser> GetUsersByRoles(IEnumerable<string> roles)
        {
            return userSource.GetUsersByRoles(roles);
        }


        public List<ServerUser> GetUserProfiles()
        {
            return userSource.GetUserProfiles();
        }

        public List<string> GetUserGroups()
        {
            return userSource.GetUserGroups();
        }

        public bool SaveUserProfile(ServerUser profile, bool ignoreConflicts = false)
        {
            // When the store refuses the save, the cached entry is kept and false is returned; it
            // is evicted only after a successful save.
            if (!userSource.SaveUserProfile(profile, ignoreConflicts))
            {
                return false;
            }

            userCache.Remove(profile.Login.ToUpperInvariant());
            return true;
        }

        public bool SaveUserProfiles(IEnumerable<ServerUser> profiles, bool ignoreConflicts = false)
        {
            if (!userSource.SaveUserProfiles(profiles, ignoreConflicts))
            {
                return false;
            }

            // Enumerates profiles a second time after the store call, evicting each login's entry
            // so the next read reloads it.
            foreach (var profile in profiles)
            {
                userCache.Remove(profile.Login.ToUpperInvariant());
            }

            return true;
        }

        public List<SharedRoleTree> GetRoleTrees()
        {
            // Loads and serializes the whole list on the first call and reuses the JSON on later
            // calls.
            var roleTreeJson = roleTreeCache.GetOrAdd(ROLE_TREE_CACHE_KEY, _ => _serializer.Serialize(userSource.GetRoleTrees()));
            var roleTrees = _serializer.Deserialize<List<SharedRoleTree>>(roleTreeJson);
            // An empty result is not kept: the cache is cleared and the list is loaded once more,
            // so an empty list cached earlier does not hide trees saved in the store since. If the
            // store still returns none, the second empty list stays cached until the next call
            // repeats this step.
            if (!roleTrees.Any())
            {
                roleTreeCache.Clear();
                roleTrees = _serializer.Deserialize<List<SharedRoleTree>>(roleTreeCache.GetOrAdd(ROLE_TREE_CACHE_KEY, _ => _serializer.Serialize(userSource.GetRoleTrees())));
            }
            return roleTrees;
        }

        public void SaveRoleTree(SharedRoleTree tree)
        {
            userSource.SaveRoleTree(tree);
            // The whole list is cached under one key, so any saved tree invalidates all of it.
            roleTreeCache.Clear();
        }

        public void DeleteRoleTree(SharedRoleTree sharedRoleTree)
        {
            userSource.DeleteRoleTree(sharedRoleTree);
            roleTreeCache.Clear();
        }

        public void DeleteUserProfile(ServerUser sharedUserProfile)
        {
            userSource.DeleteUserProfile(sharedUserProfile);
            // Evicts with the same upper-cased key the reads use.
            userCache.Remove(sharedUserProfile.Login.ToUpperInvariant());
        }

        public void SetRoles(string profile, IEnumerable<SharedRole> roles)
        {
            userSource.SetRoles(profile, roles);
        }

        public void SetRoles(Dictionary<string, List<SharedRole>> userAndRoles)
        {
            userSource.SetRoles(userAndRoles);
        }

        public List<SharedCustomProperty> GetCustomProperties()
        {
            return userSource.GetCustomProperties();
        }

        public List<SharedCustomUserProperty> GetCustomUserProperties(string login)
        {
            return userSource.GetCustomUserProperties(login);
        }

        public void SaveCustomProperty(SharedCustomProperty prop)
        {
            userSource.SaveCustomProperty(prop);
        }

        public void SaveCustomUserProperties(IReadOnlyCollection<SharedCustomUserProperty> props)
        {
            userSource.SaveCustomUserProperties(props);
        }

        public void DeleteCustomProperty(string name)
        {
            userSource.DeleteCustomProperty(name);
        }

        public void DeleteCustomUserProperty(string name, string login)
        {
            userSource.DeleteCustomUserProperty(name, login);
        }

        public IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login)
        {
            return userSource.GetConnectorUserSettings(login);
        }

        public Dictionary<string, List<SharedConnectorUserSettings>> GetConnectorUsersSettings(IEnumerable<string> logins)
        {
            return userSource.GetConnectorUsersSettings(logins);
        }

        public void SaveConnectorUserSettings(IReadOnlyCollection<SharedConnectorUserSettings> settings)
        {
            userSource.SaveConnectorUserSettings(settings);
        }

        public SharedUserOptions GetUserOptions(string login)
        {
            return userSource.GetUserOptions(login);
        }

        public void SaveUserOptions(string login, SharedUserOptions options)
        {
            userSource.SaveUserOptions(login, options);
            // Options are saved through the store; the user entry is then evicted so the next
            // GetUserOrNull reloads it from the store.
            userCache.Remove(login.ToUpperInvariant());
        }

        public void ClearAdUsers(IEnumerable<string> logins)
        {
            userSource.ClearAdUsers(logins);
        }

        public void Reset()
        {
            // Clears both caches only; the store is not changed.
            userCache.Clear();
            roleTreeCache.Clear();
        }

        public List<ServerUser> GetUserProfilesByType(SharedUserType type)
        {
            return userSource.GetUserProfilesByType(type);
        }

        public IEnumerable<ServerLoginFailureRecord> GetFailedLoginAttemptsForUser(string login)
        {
            return userSource.GetFailedLoginAttemptsForUser(login);
        }

        public void AddFailedLoginAttemptForUser(ServerLoginFailureRecord loginFailureRecord)
        {
            userSource.AddFailedLoginAttemptForUser(loginFailureRecord);
        }

        public void ClearFailedLoginAttemptsForUser(string login)
        {
            userSource.ClearFailedLoginAttemptsForUser(login);
        }

        public Dictionary<string, List<SharedCustomUserProperty>> GetCustomUsersProperties(IEnumerable<string> logins)
        {
            return userSource.GetCustomUsersProperties(logins);
        }
    }
}
