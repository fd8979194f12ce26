/*
 * Holds the role domains and the set of checked role strings for a swimlane configuration.
 * ReloadServerRoles stores domains only while the admin session's server bus is online.
 * ReloadCheckedRoles adds names without clearing the set. SetSelectedRoles clears the set and
 * refills it with the paths of explicit roles found in the domain trees.
 */
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Model
{
    public class SwimlaneConfigModel
    {
        private readonly IAdminSession adminSession;

        public SwimlaneConfigModel(IAdminSession adminSession)
        {
            this.adminSession = adminSession;
        }

        public IEnumerable<SharedRoleDomain>? RoleDomains { get; private set; }
        public HashSet<String> CheckedNames { get; } = new HashSet<String>();

        public void ReloadServerRoles(List<SharedRoleDomain> sharedRoleDomains)
        {
            // When offline, any previously loaded domains are kept unchanged.
            if (adminSession.ServerBusState.Offline == false)
            {
                RoleDomains = sharedRoleDomains;
            }
        }

        public void ReloadCheckedRoles(IEnumerable<String> roles)
        {
            foreach (String role in roles)
            {
                CheckedNames.Add(role);
            }
        }

        public void SetSelectedRoles(IEnumerable<SharedRole> roles)
        {
            CheckedNames.Clear();
            // RoleDomains must be set first. If ReloadServerRoles never ran while online, it is
            // null and SelectMany throws ArgumentNullException.
            IEnumerable<SharedRole> flattenRoles = RoleDomains.SelectMany(x => x.RoleTrees).SelectMany(t => t.GetExplicitRoles(roles));

            foreach (SharedRole role in flattenRoles)
            {
                // Role paths go into the set here, while ReloadCheckedRoles adds whatever strings
                // it is given.
                CheckedNames.Add(role.Path);
            }
        }

    }
}
