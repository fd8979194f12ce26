/*
 * Reads Active Directory over LDAP with the credentials in a ServerAdLdapConfig, listing every
 * group or the users of one group. Each public call builds a new DirectoryEntry from the
 * configured domain, user and decrypted password, and binds with secure, encrypted authentication
 * when the SSL app setting is true. GetAllGroups runs its own paged group search and returns
 * distinguished names. GetGroupUsers hands a new connection and the group name to the injected
 * searcher wrapper.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Linq;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AdResourceContext : IAdResourceContext
    {
        /// <summary>
        /// Name of the app setting that UseSSL reads.
        /// </summary>
        private const string LDAPSSLKey = "UseSSLWithLDAP";
        private const string DistinguishgedName = "distinguishedname";
        private readonly IDirectorySearcherWrapper directorySearcherWrapper;
        private readonly ServerAdLdapConfig config;

        public AdResourceContext(ServerAdLdapConfig serverAdLdapConfig, IDirectorySearcherWrapper directorySearcherWrapper)
        {
            this.directorySearcherWrapper = directorySearcherWrapper;
            this.config = serverAdLdapConfig;
        }

        /// <summary>
        /// SSL is on only when the app setting exists and parses as a boolean true; a missing or
        /// malformed value means plain LDAP.
        /// </summary>
        private bool UseSSL()
        {
            if(ConfigurationManager.AppSettings.AllKeys.Any(x=>x.Equals(LDAPSSLKey)) && bool.TryParse(ConfigurationManager.AppSettings.Get(LDAPSSLKey), out bool useSsl ))
            {
                return useSsl;
            }

            return false;
        }

        private string AdPassword()
        {
            // An unconfigured connection uses an empty password.
            if (config.IsConfigured)
            {
                // The stored password is AES-encrypted and is decrypted again each time a
                // connection is built.
                return Crypto.DecryptStringAES(config.Password, Crypto.SharedSecret.ORS.ToString());
            }

            return string.Empty;
        }

        private DirectoryEntry GetDirectoryEntryConnection()
        {
            return UseSSL()
                ? new DirectoryEntry("LDAP://" + config.Domain, config.User, AdPassword(), AuthenticationTypes.Secure | AuthenticationTypes.Encryption)
                : new DirectoryEntry("LDAP://" + config.Domain, config.User, AdPassword());
        }

        public IEnumerable<string> GetAllGroups()
        {
            var groups = new List<string>();
            // A PageSize of 250 asks the server for results in pages of 250, and a SizeLimit of 0
            // sets no client-side cap on the number of results.
            using (var entry = GetDirectoryEntryConnection())
            using (var search = new DirectorySearcher(entry)
            {
                PageSize = 250,
                SizeLimit = 0,
                Filter = "(&(objectClass=group))"
            })
            {
                search.PropertiesToLoad.Clear();
                // Only the distinguished name is loaded, to keep each result small.
                search.PropertiesToLoad.Add(DistinguishgedName);

                // The result collection is disposed by the using block because it holds unmanaged
                // directory resources.
                using (var result = search.FindAll())
                foreach (var entryItem in result.OfType<System.DirectoryServices.SearchResult>())
                {
                    var wrapper = new SearchResultWrapper(entryItem);
                    var name = (string)wrapper.GetProperty(DistinguishgedName);
                    // Groups without a distinguished name are skipped.
                    if (!string.IsNullOrEmpty(name))
                        groups.Add(name);
                }

                // The list is fully built before the connection and searcher are disposed, so
                // callers can enumerate it after this method returns.
                return groups;
            }
        }

        public IEnumerable<AdSyncUserBase> GetGroupUsers(string groupDistinguishedName, bool excludeDisabledUsers, SharedAdSyncOptions adSyncOptions)
        {
            // The created entry is handed over and not disposed here.
            return directorySearcherWrapper.FilterUsersOnGroup(GetDirectoryEntryConnection(), groupDistinguishedName,
                excludeDisabledUsers, adSyncOptions);
        }
    }
}
