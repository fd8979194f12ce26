/*
 * Associates one user login with that user's role trees within one application package identified
 * by Guid; the list starts null.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ServerApplicationPackageUserRoles
    {
        public Guid ApplicationPackageIdentifier { get; set; }
        public string UserLogin { get; set; }
        public List<SharedRoleTree> UserRoles { get; set; }
    }
}
