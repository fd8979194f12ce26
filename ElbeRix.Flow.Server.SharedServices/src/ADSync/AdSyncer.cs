/*
 * Serves Active Directory groups and users over LDAP by delegating to a resource context from the
 * injected creator, wrapping each synchronous result in an already completed task. When group
 * lookup fails, the caller gets an empty list if the LDAP configuration is empty, and an
 * ActiveDirectoryOperationException otherwise.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AdSyncer : IAdSyncer
    {
        private readonly IAdResourceContextCreator adResourceContextCreator;
        public AdSyncer(IAdResourceContextCreator adResourceContextCreator)
        {
            this.adResourceContextCreator = adResourceContextCreator;
        }

        public Task<List<SharedActiveDirectoryGroups>> GetDirectoryGroups()
        {
            try
            {
                // The context is created on each call, and the work runs synchronously, so
                // exceptions are caught here and thrown from the method itself rather than stored
                // in a faulted task.
                return Task.FromResult(adResourceContextCreator.GetAdResourceContext().GetAllGroups()
                    .Select(groupName => new SharedActiveDirectoryGroups()
                    {
                        DistinguishedName = groupName
                    }).ToList());
            }
            catch (Exception e)
            {
                // An empty configuration counts as nothing to sync, so callers get no groups
                // instead of an error.
                if (adResourceContextCreator.HasEmptyConfig())
                {
                    return Task.FromResult(new List<SharedActiveDirectoryGroups>());
                }
                else
                {
                    throw new ActiveDirectoryOperationException(
                        $"No groups were found for the current domain or the LDAP server is unavailable. Please contact your domain administrator. ",
                        e);
                }
            }
        }

        public Task<IEnumerable<AdSyncUserBase>> GetUsers(string groupName, bool excludeDisabledUsers, SharedAdSyncOptions adSyncOptions)
        {
            // Unlike group lookup, failures here are not caught and reach the caller directly.
            return Task.FromResult(adResourceContextCreator.GetAdResourceContext().GetGroupUsers(groupName, excludeDisabledUsers, adSyncOptions));
        }

        public SharedSyncSource GetSyncSource()
        {
            return SharedSyncSource.Active_Directory;
        }

        public bool OkConfig()
        {
            return adResourceContextCreator.OkConfig();
        }
    }
}
