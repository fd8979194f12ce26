/*
 * Pairs a user profile with the roles granted to it.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedUserProfileWithRoles
    {
        public IEnumerable<SharedRole> Roles { get; set; }
        public SharedUserProfile UserProfile { get; set; }
    }
}
