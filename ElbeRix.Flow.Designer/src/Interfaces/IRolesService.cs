/*
 * Loads role domains and role trees for menus, application packages and server objects,
 * asynchronously. It holds a settable package service and presenter. The general domain query can
 * include environment and package roles and can limit packages to a list, which is null by
 * default. It also supplies a predicate over role tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;

namespace ElbeRix.Flow.Designer.Interfaces
{
    public interface IRolesService
    {
        IApplicationPackageService ApplicationPackageService { get; set; }
        IBasicAdminPresenter Presenter { get; set; }
        Func<TreeNode, bool> GetInheritChildrenFromRoleTreeFunction();
        Task<List<SharedRoleDomain>> GetSharedRoleDomainsForMenu(Guid applicationPackageId);
        Task<List<SharedRoleDomain>> GetSharedRoleDomains(bool includeEnvironmentRoles, bool includePackageRoles, List<Guid> includedPackages = null);
        Task AppendPackageUserDetails(List<SharedRole> rolesForUser, List<string> groups, string login);
        Task<List<SharedRoleTree>> GetSharedRoleTreesByApplicationPackage(Guid applicationPackageId);
        Task<List<SharedRoleDomain>> GetSharedRoleDomainsForFlowServerObject(Guid flowServerObjectId);
    }

}
