/*
 * Reads groups and their members from Microsoft Graph for Azure AD sync. Both lookups return empty
 * results without contacting Graph when the authentication provider's configuration is not OK, and
 * both follow Graph paging until no next page is offered. User lookup resolves group names by
 * display-name prefix search. It walks nested groups breadth first through a queue and collects
 * users as AzureAdSyncUser objects that carry the IncludeDomain setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Graph;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AzureAdSyncer : IAdSyncer
    {
        private readonly IGraphServiceClient GraphServiceClient;
        private readonly string _additionalAzureAdSyncKeys;
        private readonly IAzureAuthenticationProvider AzureAuthenticationProvider;
        private readonly bool IncludeDomain;
        public AzureAdSyncer(string additionalAzureAdSyncKeys, IAzureAuthenticationProvider azureAuthenticationProvider, IGraphServiceClient graphServiceClient, bool includeDomain)
        {
            // Null becomes empty so GetUsers appends extra select fields only when some are
            // configured.
            _additionalAzureAdSyncKeys = additionalAzureAdSyncKeys ?? string.Empty;
            AzureAuthenticationProvider = azureAuthenticationProvider;
            GraphServiceClient = graphServiceClient;
            IncludeDomain = includeDomain;
        }
        public async Task<List<SharedActiveDirectoryGroups>> GetDirectoryGroups()
        {
            List<SharedActiveDirectoryGroups> directoryGroups = new List<SharedActiveDirectoryGroups>();

            if (AzureAuthenticationProvider.HasOkConfig())
            {
                var request = GraphServiceClient.Groups.Request();
                try
                {
                    var directoryGroupsPage = await request.GetAsync();

                    bool hasNext = true;
                    while (hasNext)
                    {
                        foreach (var group in directoryGroupsPage.CurrentPage)
                        {
                            // Display names are stored in the DistinguishedName field, so
                            // downstream code receives Graph names where LDAP would supply
                            // distinguished names.
                            directoryGroups.Add(new SharedActiveDirectoryGroups()
                            {
                                DistinguishedName = group.DisplayName
                            });
                        }
                        // Each page is processed before the next is requested; the loop ends when
                        // Graph returns no NextPageRequest.
                        if (directoryGroupsPage.NextPageRequest != null)
                        {
                            directoryGroupsPage = await directoryGroupsPage.NextPageRequest.GetAsync();
                        }
                        else
                        {
                            hasNext = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An AggregateException is flattened into an ArgumentException whose message
                    // lists each inner message after a newline, so inner errors A and B give
                    // "\nA\nB". Any other exception is rethrown with its stack intact.
                    if (e is AggregateException)
                    {
                        string encounteredErrors = "";
                        ((AggregateException)e).InnerExceptions.ToList().ForEach(innerException => encounteredErrors += "\n" + innerException.Message);
                        throw new ArgumentException(encounteredErrors);
                    }
                    throw;
                }
            }

            return directoryGroups;
        }

        public async Task<IEnumerable<AdSyncUserBase>> GetUsers(string groupName, bool excludeDisabledUsers, SharedAdSyncOptions adSyncOptions)
        {
            List<AdSyncUserBase> directoryUsers = new List<AdSyncUserBase>();

            if (!AzureAuthenticationProvider.HasOkConfig())
            {
                return directoryUsers;
            }

            Queue<string> groupsQueue = new Queue<string>();
            // Group names already processed are kept here, so cycles between groups are searched
            // once, as are groups reached by several paths. Names compare case-sensitively.
            HashSet<string> visitedGroups = new HashSet<string>();
            groupsQueue.Enqueue(groupName);
            // Extra keys are appended after a comma, so a setting of "department" requests
            // "...,accountEnabled,department" and those values reach the returned user objects.
            string selectQuery = "displayName,givenName,id,mail,surname,userPrincipalName,accountEnabled";
            if (!string.IsNullOrEmpty(_additionalAzureAdSyncKeys))
            {
                selectQuery += "," + _additionalAzureAdSyncKeys;
            }

            while (groupsQueue.Any())
            {
                var currentGroupName = groupsQueue.Dequeue();
                if (!visitedGroups.Add(currentGroupName))
                {
                    continue;
                }
                // Single quotes are doubled to keep the name inside the OData string literal of
                // the filter, and the result is URL-encoded, so "Sales Team" is sent as
                // "Sales+Team".
                var graphGroup = System.Web.HttpUtility.UrlEncode(currentGroupName?.Replace("'", "''"));
                var groups = await GraphServiceClient.Groups.Request().Filter($"startswith(displayName, '{graphGroup}')").GetAsync();
                // Finding no group with that prefix aborts the whole lookup, even when the name
                // came from a nested group.
                if (!groups.Any())
                {
                    throw new Exception($"Query for group {graphGroup} returned no results");
                }

                // startswith matches any group whose display name begins with the name, and only
                // the first returned group is used.
                var groupId = groups.First().Id;
                var members = await GraphServiceClient.Groups[groupId].Members.Request().Select(selectQuery).GetAsync();
                bool hasNext = true;
                while (hasNext)
                {
                    // If Graph returned no page, members?.Count is null, the comparison is false
                    // and the loop is skipped.
                    for (int i = 0; i < members?.Count; ++i)
                    {
                        var directoryObject = members[i];
                        if (directoryObject is Microsoft.Graph.Group group)
                        {
                            // Nested groups are followed for every option except
                            // direct-members-only. Visited groups are recorded, so a group
                            // reached twice is read once.
                            if (adSyncOptions != SharedAdSyncOptions.OnlyDirectMembers)
                            {
                                groupsQueue.Enqueue(group.DisplayName);
                            }
                        }
                        else if (directoryObject is User user && (!excludeDisabledUsers || user.AccountEnabled == true))
                        {
                            // A user is kept when disabled users are allowed, or when
                            // AccountEnabled is exactly true, so a null AccountEnabled counts as
                            // disabled when excluding. A user found in several groups is added
                            // once per group.
                            directoryUsers.Add(new AzureAdSyncUser(user, IncludeDomain));
                        }
                    }

                    if (members != null && members.NextPageRequest != null)
                    {
                        members = await members.NextPageRequest.GetAsync();
                    }
                    else
                    {
                        hasNext = false;
                    }
                }
            }

            return directoryUsers;
        }

        public SharedSyncSource GetSyncSource()
        {
            return SharedSyncSource.Azure_AD;
        }

        public bool OkConfig()
        {
            return AzureAuthenticationProvider != null && AzureAuthenticationProvider.HasOkConfig();
        }
    }
}
