/*
 * Lists the role trees of one application package, given by id and name.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRoleTrees
    {
        public Guid ApplicationPackageId { get; set; }
        public string ApplicationPackageName { get; set; }
        public List<SharedRoleTree> SharedRoleTrees { get; set; }
    }
}
