/*
 * Gathers, for one user login, the role trees and user property values of each application
 * package.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserDetails
    {
        public List<SharedApplicationPackageRoleTrees> ApplicationPackagesRoleGroups { get; set; }
        public List<SharedApplicationPackageUserProperties> ApplicationPackagesWithUserProperties { get; set; }
        public string UserLogin { get; set; }
    }
}
