/*
 * Collects the role groups a workflow, menu or user can pick from and turns them into a checkable
 * tree. Environment roles come from Presenter, which exists only between ProvideSession and
 * SessionEnded; package roles come from packagePresenter. Each source becomes one
 * SharedRoleDomain: at most one for the environment, added first, then one per included package.
 * The object registers with the session handler on construction, and only Dispose undoes that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using Elberix.Flow.Studio.Common;
using TreeNode = ElbeRix.Flow.Designer.Model.TreeNode;

using TreeModel = ElbeRix.Flow.Designer.Model.TreeModel;
namespace ElbeRix.Flow.Designer.Services
{
    /// <summary>
    /// The roles a workflow, menu or user can use: the environment's role groups and those of the
    /// application packages, as lists and as a tree to pick roles from.
    /// </summary>
    public class RolesService : IRolesService, ISessionDependentObject, IDisposable
    {
        private readonly IProgressService progressService;
        private readonly ApplicationPackageConfigurationPresenter packagePresenter;

        public RolesService(IProgressService progressService, ApplicationPackageConfigurationPresenter packagePresenter)
        {
            this.progressService = progressService;
            this.packagePresenter = packagePresenter;
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        public IApplicationPackageService ApplicationPackageService { get; set; }

        public IBasicAdminPresenter Presenter { get; set; }

        public void ProvideSession(IAdminSession adminSession) => Presenter = new BasicAdminPresenter(adminSession);

        /// <summary>
        /// Presenter is cleared on both soft and hard ends, so later calls to GetSharedRoleDomains
        /// return no environment domain rather than failing.
        /// </summary>
        public void SessionEnded(bool hard) => Presenter = null;

        public bool TryUnloadSessionDependencies() => true;

        public void Dispose() => SessionHandler.Current.UnregisterSessionDependentObject(this);

        /// <summary>A role's children are checked with it when its role group inherits to children.</summary>
        public Func<TreeNode, bool> GetInheritChildrenFromRoleTreeFunction() => node =>
        {
            // Starts at the node itself and walks up through its parents; the first SharedRoleTree
            // found decides, and a node with no such ancestor inherits nothing.
            for (Node current = node; current != null; current = current.Parent)
            {
                if (current is TreeNode treeNode && treeNode.Model is SharedRoleTree tree)
                    return tree.InheritChildren;
            }
            return false;
        };

        /// <summary>The role groups (top level) with their roles below them; the given roles start checked.</summary>
        public ITreeModel GetTreeModel(List<SharedRoleDomain> roleDomains, IEnumerable<SharedRole> checkedRoles)
        {
            // Checks match on Path only, so any role sharing a path with a checked role starts
            // checked; a null checkedRoles leaves everything unchecked.
            var checkedPaths = new HashSet<string>((checkedRoles ?? Enumerable.Empty<SharedRole>()).Select(r => r.Path));
            CheckState Check(TreeNode n) => n.Model is SharedRole role && checkedPaths.Contains(role.Path) ? CheckState.Checked : CheckState.Unchecked;
            // TreeNode wraps each child model with the parent's delegates, so one text and one
            // children function serve both role trees and roles.
            string Text(TreeNode n) => n.Model is SharedRoleTree t ? t.DisplayName ?? t.Name : n.Model is SharedRole r ? r.DisplayName ?? r.Path : n.Model?.ToString();
            // Null Roles or Children become empty lists, so such a node shows as a leaf; a model
            // that is neither a role tree nor a role returns null.
            IEnumerable Children(TreeNode n) => n.Model is SharedRoleTree t ? t.Roles ?? new List<SharedRole>() : n.Model is SharedRole r ? r.Children ?? new List<SharedRole>() : null;
            // Every role group of every domain becomes a root, in domain order; a domain with null
            // RoleTrees adds none.
            var roots = (roleDomains ?? new List<SharedRoleDomain>())
                .SelectMany(d => d.RoleTrees ?? new List<SharedRoleTree>())
                .Select(tree => new TreeNode(tree, Text, Children, Check));
            return new TreeModel(roots);
        }

        /// <summary>The environment's roles and those of the package (none for an empty package identifier).</summary>
        public Task<List<SharedRoleDomain>> GetSharedRoleDomainsForMenu(Guid applicationPackageId) =>
            GetSharedRoleDomains(true, applicationPackageId != Guid.Empty, applicationPackageId == Guid.Empty ? new List<Guid>() : new List<Guid> { applicationPackageId });

        /// <summary>
        /// includedPackages null means every package, while an empty list means none. For example,
        /// GetSharedRoleDomainsForMenu(Guid.Empty) passes includePackageRoles false, so only the
        /// environment domain can come back.
        /// </summary>
        public async Task<List<SharedRoleDomain>> GetSharedRoleDomains(bool includeEnvironmentRoles, bool includePackageRoles, List<Guid> includedPackages = null)
        {
            var domains = new List<SharedRoleDomain>();
            // Without a session the environment roles are skipped silently instead of raising an
            // error.
            if (includeEnvironmentRoles && Presenter != null)
            {
                var environmentTrees = await progressService.ExecuteWithProgress(Presenter.GetEnvironmentRoleTrees());
                domains.Add(new SharedRoleDomain { RoleTrees = (environmentTrees ?? Enumerable.Empty<SharedRoleTree>()).ToList() });
            }
            if (includePackageRoles)
            {
                var packages = await progressService.ExecuteWithProgress(packagePresenter.GetApplicationPackagesRoleTrees());
                foreach (var package in packages ?? Enumerable.Empty<ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageRoleTrees>())
                {
                    // A package identifier that the package presenter does not return simply adds
                    // no domain.
                    if (includedPackages == null || includedPackages.Contains(package.ApplicationPackageId))
                        domains.Add(new SharedRoleDomain { RoleTrees = package.SharedRoleTrees ?? new List<SharedRoleTree>() });
                }
            }
            return domains;
        }

        /// <summary>The roles of the package the workflow belongs to, with the environment's.</summary>
        public Task<List<SharedRoleDomain>> GetSharedRoleDomainsForFlowServerObject(Guid flowServerObjectId) =>
            GetSharedRoleDomainsForMenu(packagePresenter.GetServerObjectOrNull(flowServerObjectId)?.ApplicationPackageId ?? Guid.Empty);

        /// <summary>
        /// The first argument is false, so only the package's role groups are returned, without the
        /// environment's; the RoleTrees lists here are never null because GetSharedRoleDomains
        /// replaces null with an empty list.
        /// </summary>
        public async Task<List<SharedRoleTree>> GetSharedRoleTreesByApplicationPackage(Guid applicationPackageId) =>
            (await GetSharedRoleDomains(false, true, new List<Guid> { applicationPackageId })).SelectMany(d => d.RoleTrees).ToList();

        /// <summary>Adds the user's roles in the application packages (and the package role groups as groups).</summary>
        public async Task AppendPackageUserDetails(List<SharedRole> rolesForUser, List<string> groups, string login)
        {
            var details = await progressService.ExecuteWithProgress(packagePresenter.GetApplicationPackageUserDetails(login));
            foreach (var package in details?.ApplicationPackagesRoleGroups ?? Enumerable.Empty<ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageRoleTrees>())
            {
                foreach (var tree in package.SharedRoleTrees ?? new List<SharedRoleTree>())
                {
                    // Group names are compared exactly, so a name repeated across packages is
                    // added once.
                    if (!groups.Contains(tree.Name))
                        groups.Add(tree.Name);
                    // A role whose path is already in rolesForUser is skipped, so roles the caller
                    // already holds, or that appear in several packages, are not added twice.
                    rolesForUser.AddRange((tree.Roles ?? new List<SharedRole>()).Where(r => rolesForUser.All(existing => existing.Path != r.Path)));
                }
            }
        }
    }
}
