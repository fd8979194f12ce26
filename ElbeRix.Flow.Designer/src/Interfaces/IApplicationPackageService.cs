/*
 * Application package operations for the designer. It supplies a connector provider per package
 * and says when an existing provider needs replacing. It checks folder membership of tree nodes
 * and server objects, and whether nodes may be moved to a drop position. It also resolves package
 * folders and loads package roles and role trees, the tree loaders being asynchronous. The package
 * configuration presenter and a progress service are exposed for callers to share.
 */
using Aga.Controls.Tree;
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Interfaces
{
    public interface IApplicationPackageService
    {
        IApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }
        bool IsApplicationPackage { get; }
        IProgressService ProgressService { get; }
        IConnectorProvider GetConnectorProvider(Guid applicationPackageId);
        bool NeedNewConnectorProvider(IConnectorProvider connectorProvider, Guid applicationPackageId);
        bool NodeIsAlreadyMemberApplicationPackageFolder(Node node, Node targetNode);
        bool FlowServerObjectIsInApplicationPackage(Guid flowServerObjectId, Guid targetFolderId);
        List<SharedRole> GetApplicationPackagesRolesForUser(SharedApplicationPackageUserDetails packageUserDetails);
        SharedApplicationPackageFolder GetCurrentAppPackageFolder(Guid folderId);
        Task<List<SharedRoleTree>> GetRoleTreesForApplicationPackage(Guid applicationPackageId);
        bool CanMoveAppPackageOrItsChild(Node[] nodes, Node dropPositionNode);
        bool IsObjectExternalToPackageMenu(Guid applicationPackageId, Guid itemId);
        Task<List<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees();
    }
}
