/*
 * Provides the complete set of role trees by taking those held by the user source and appending
 * the role groups of every application package. Both sources are read on each call, and the
 * combined list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.Services
{
    /// <summary>
    /// A service abstraction for working with RoleTree
    /// </summary>
    public class RoleTreeService : IRoleTreeService
    {
        private readonly IUserSource userSource;
        private readonly IApplicationPackageSource applicationPackageSource;

        public RoleTreeService(IUserSource userSource, IApplicationPackageSource applicationPackageSource)
        {
            this.userSource = userSource;
            this.applicationPackageSource = applicationPackageSource;
        }

        public IEnumerable<SharedRoleTree> GetAllRoleTrees()
        {
            var roleTrees = userSource.GetRoleTrees();
            GetRoleTreesForApplicationPackages(roleTrees);
            return roleTrees;
        }

        /// <summary>
        /// Appends to the list it is given in place. A null package collection adds nothing, and
        /// packages whose RoleGroups is null are skipped.
        /// </summary>
        private void GetRoleTreesForApplicationPackages(List<SharedRoleTree> roleTrees)
        {
            if (roleTrees == null)
            {
                roleTrees = new List<SharedRoleTree>();
            }

            var serverApplicationPackages = applicationPackageSource.GetApplicationPackages();

            if (serverApplicationPackages != null)
            {
                // SelectMany flattens each package's groups into the list, ordered by package and
                // then by group within it.
                roleTrees.AddRange(serverApplicationPackages.Where(app => app.RoleGroups != null).SelectMany(app => app?.RoleGroups));
            }
        }
    }
}
