/*
 * Finds the users that belong to an Active Directory group through LDAP searches under a given
 * search root. The sync option picks one of three ways: a single transitive query, a single
 * direct-membership query, or a depth-first walk that searches each nested group separately and
 * drops repeated users. Every path converts each search result into an AdSyncUserBase through
 * UserSearchResult and escapes the group name before placing it into a filter. Each path disposes
 * the search root it is given, so callers must not use that entry afterwards.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class DirectorySearcherWrapper : IDirectorySearcherWrapper
    {
        /// <summary>
        /// Used with memberOf, this matching rule makes the filter match users who are members
        /// through any chain of nested groups, not just direct members.
        /// </summary>
        private const string LDAP_MATCHING_RULE_IN_CHAIN = "1.2.840.113556.1.4.1941";
        //Contains all the active users,the ones not disabled
        private const string ActiveUser = "(!(userAccountControl:1.2.840.113556.1.4.803:=2))";
        //Normal accounts
        private const string NormalUser = "(userAccountControl:1.2.840.113556.1.4.803:=512)";
        /// <summary>
        /// Both clauses together, AND-ed by the enclosing (&amp;...), select normal accounts that
        /// are not disabled.
        /// </summary>
        private const string NormalAndActiveUser = "(userAccountControl:1.2.840.113556.1.4.803:=512)(!(userAccountControl:1.2.840.113556.1.4.803:=2))";
        /// <summary>
        /// Adds no clause, so disabled and enabled users both match.
        /// </summary>
        private const string AnyUser = "";
        public IEnumerable<AdSyncUserBase> FilterUsersOnGroup(DirectoryEntry searchRoot, string groupDistinguishedName,
            bool excludeDisabledUsers, SharedAdSyncOptions syncOptions)
        {
            switch (syncOptions)
            {
                case SharedAdSyncOptions.AllLayeredGroupsWithUsers:
                    return LdapMatchingRuleInChainResult(searchRoot, groupDistinguishedName, excludeDisabledUsers);
                case SharedAdSyncOptions.AllSubGroupsWithUsers:
                    return RecursiveMemberSearchResult(searchRoot, groupDistinguishedName, excludeDisabledUsers);
                case SharedAdSyncOptions.OnlyDirectMembers:
                    return OnlyDirectMembersResult(searchRoot, groupDistinguishedName, excludeDisabledUsers);
                // Any option not listed falls back to the transitive query.
                default:
                    return LdapMatchingRuleInChainResult(searchRoot, groupDistinguishedName, excludeDisabledUsers);
            }

        }

        private IEnumerable<AdSyncUserBase> LdapMatchingRuleInChainResult(DirectoryEntry searchRoot,
            string groupDistinguishedName,
            bool excludeDisabledUsers)
        {
            List<AdSyncUserBase> resultUsers = new List<AdSyncUserBase>();
            // This path never adds the normal-account clause, unlike the direct-members query.
            var filterNormalAndActiveUsers = excludeDisabledUsers ? ActiveUser : AnyUser;
            //The default filter for Active Directory users in Flow
            var filter =
                $"(&(objectClass=user){filterNormalAndActiveUsers}(memberOf:{LDAP_MATCHING_RULE_IN_CHAIN}:={EscapeLdapFilterValue(groupDistinguishedName)}))";
            // Disposing here closes the caller's entry once the search is done.
            using (searchRoot)
            using (var searcher = new DirectorySearcher(searchRoot)
                   {
                       Filter = filter, SizeLimit = 0, PageSize = 250,
                   }
                  ) //Pagesize 250 is security wall, can always increase if there are complaints
            {
                using (var results = searcher.FindAll())
                foreach (SearchResult result in results)
                {
                    resultUsers.Add(new UserSearchResult(new SearchResultWrapper(result)).ToAdSyncUser());
                }
            }

            return resultUsers;
        }

        private IEnumerable<AdSyncUserBase> OnlyDirectMembersResult(DirectoryEntry searchRoot,
            string groupDistinguishedName,
            bool excludeDisabledUsers)
        {
            List<AdSyncUserBase> resultUsers = new List<AdSyncUserBase>();
            // The normal-account clause is added in both branches, so only accounts with that flag
            // can be returned here.
            var filterNormalAndActiveUsers = excludeDisabledUsers ? NormalAndActiveUser : NormalUser;
            //The default filter for Active Directory users in Flow
            var filter =
                $"(&(objectClass=user){filterNormalAndActiveUsers}(memberOf={EscapeLdapFilterValue(groupDistinguishedName)}))";

            using (searchRoot)
            using (var searcher = new DirectorySearcher(searchRoot)
                   {
                       Filter = filter, SizeLimit = 0, PageSize = 250,
                   }
                  ) //Pagesize 250 is security wall, can always increase if there are complaints
            {
                using (var results = searcher.FindAll())
                foreach (SearchResult result in results)
                {
                    resultUsers.Add(new UserSearchResult(new SearchResultWrapper(result)).ToAdSyncUser());
                }
            }

            return resultUsers;
        }

        private IEnumerable<AdSyncUserBase> RecursiveMemberSearchResult(DirectoryEntry searchRoot,
            string groupDistinguishedName,
            bool excludeDisabledUsers)
        {
            List<AdSyncUserBase> resultUsers = new List<AdSyncUserBase>();
            using (searchRoot)
            {
                // GetUsersRecursively yields lazily, so every LDAP query runs during this loop,
                // while the search root is still open.
                foreach (SearchResult result in GetUsersRecursively(searchRoot, groupDistinguishedName, excludeDisabledUsers))
                {
                    resultUsers.Add(new UserSearchResult(new SearchResultWrapper(result)).ToAdSyncUser());
                }
            }

            return resultUsers;
        }

        /// <summary>
        /// This is a lazy iterator: the searcher and its results stay open until the caller
        /// finishes or abandons enumeration. The active-user clause applies only when objectClass
        /// is user, so group queries ignore excludeDisabledUsers.
        /// </summary>
        private static IEnumerable<SearchResult> GetMembers(DirectoryEntry searchRoot, string groupDn, string objectClass, bool excludeDisabledUsers)
        {
            using (var searcher = new DirectorySearcher(searchRoot))
            {
                var filterActiveUsers = string.Empty;
                if(objectClass.ToLower() == "user")
                {
                    filterActiveUsers = excludeDisabledUsers ? ActiveUser : AnyUser;
                }

                searcher.Filter = $"(&(objectClass={objectClass}){filterActiveUsers}(memberOf={EscapeLdapFilterValue(groupDn)}))";
                // An empty PropertiesToLoad makes the search return all attributes. That includes
                // the sAMAccountName and distinguishedName read by the recursive walk.
                searcher.PropertiesToLoad.Clear();
                searcher.Sort = new SortOption("sAMAccountName", SortDirection.Ascending);
                searcher.PageSize = 1000;
                searcher.SizeLimit = 0;

                using (var results = searcher.FindAll())
                foreach (SearchResult result in results)
                {
                    yield return result;
                }
            }
        }

        private static IEnumerable<SearchResult> GetUsersRecursively(DirectoryEntry searchRoot, string groupDn, bool excludeDisabledUsers)
        {
            // Each top-level call starts with fresh tracking lists, shared by every recursion
            // level beneath it.
            var searchedGroups = new List<string>();
            var searchedUsers = new List<string>();
            return GetUsersRecursively(searchRoot, groupDn, searchedGroups, searchedUsers, excludeDisabledUsers);
        }

        /// <summary>
        /// Sub-groups are walked depth first before the group's own users are read, so users of
        /// nested groups are yielded first. Groups and users are tracked by upper-cased
        /// sAMAccountName, so a user who is a direct member of both A and its sub-group B is
        /// yielded once, from B. The starting group is not added to searchedGroups, so a cycle
        /// leading back to it searches it once more.
        /// </summary>
        private static IEnumerable<SearchResult> GetUsersRecursively(DirectoryEntry searchRoot, string groupDn, ICollection<string> searchedGroups, ICollection<string> searchedUsers, bool excludeDisabledUsers)
        {
            foreach (SearchResult searchResult in GetMembers(searchRoot, groupDn, "group", excludeDisabledUsers))
            {
                var subGroupLogin = ((string)searchResult.Properties["sAMAccountName"][0]).ToUpperInvariant();
                if (!searchedGroups.Contains(subGroupLogin))
                {
                    searchedGroups.Add(subGroupLogin);
                    // The nested search uses the sub-group's distinguished name, since memberOf
                    // holds distinguished names.
                    var subGroupDn = (string)searchResult.Properties["distinguishedName"][0];
                    foreach (SearchResult nestedResult in GetUsersRecursively(searchRoot, subGroupDn, searchedGroups, searchedUsers, excludeDisabledUsers))
                    {
                        yield return nestedResult;
                    }
                }
            }

            foreach (SearchResult searchResult in GetMembers(searchRoot, groupDn, "user", excludeDisabledUsers))
            {
                var userLogin = ((string)searchResult.Properties["sAMAccountName"][0]).ToUpperInvariant();
                if (!searchedUsers.Contains(userLogin))
                {
                    searchedUsers.Add(userLogin);
                    yield return searchResult;
                }
            }
        }

        /// <summary>
        /// Escapes the characters that are special in LDAP filter values as a backslash and two hex
        /// digits. For example, "Sales (EU)" becomes "Sales \28EU\29", and a DN containing "\,"
        /// becomes "\5c,". Other characters are copied as they are, and null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = new StringBuilder();
            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(character);
                        break;
                }
            }

            return escaped.ToString();
        }
    }
}
