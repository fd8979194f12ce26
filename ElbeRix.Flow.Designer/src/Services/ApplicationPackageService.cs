/*
 * Answers application-package questions for the designer's tree and editors: which roles a package
 * or user has, whether a drag-and-drop of tree nodes is allowed, whether an object or folder
 * belongs to a package, and which connector provider a package should use. Role data and package
 * folders come through the configuration presenter, and the slower presenter and session calls are
 * wrapped in the progress service. The instance registers itself with the current session handler
 * when it is built and unregisters on Dispose. Between ProvideSession and SessionEnded it caches
 * the workflow admin session, which the object update and the default connector check read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Client.Admin.Providers;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.Extensions;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Services
{
    public class ApplicationPackageService : IApplicationPackageService, ISessionDependentObject, IDisposable
    {
        public IProgressService ProgressService { get; private set; }
        public IApplicationPackageConfigurationPresenter
            ApplicationPackagePresenter { get; private set; }
        public IWorkflowAdminSession WorkflowAdminSession { get; private set; }
        /// <summary>
        /// Virtual, so a derived service can report false; when it is false, both connector methods
        /// fall back to the workflow admin session's provider.
        /// </summary>
        public virtual bool IsApplicationPackage => true;

        public ApplicationPackageService(
            IProgressService progressService,
            IApplicationPackageConfigurationPresenter
                applicationPackageConfigurationPresenter)
        {
            ProgressService = progressService;
            ApplicationPackagePresenter = applicationPackageConfigurationPresenter;
            // This registration is paired with the unregister call in Dispose(bool).
            SessionHandler.Current
                .RegisterSessionDependentObject(this);
        }

        /// <summary>
        /// Fetches the role trees of every package and keeps those of the first entry whose package
        /// id matches; an unknown id yields a new empty list rather than null.
        /// </summary>
        public async Task<List<SharedRoleTree>> 
            GetRoleTreesForApplicationPackage(Guid applicationPackageId)
        {
            var roleTreesForApplicationPackages = await
                ProgressService.ExecuteWithProgress(
                    ApplicationPackagePresenter.GetApplicationPackagesRoleTrees());

            var appPackageRoleTree = roleTreesForApplicationPackages
                .FirstOrDefault(r => r.ApplicationPackageId == applicationPackageId);
            return appPackageRoleTree == null ? 
                new List<SharedRoleTree>() : appPackageRoleTree.SharedRoleTrees;
        }

        /// <summary>
        /// Gathers roles across all packages a user belongs to. A null details object or a null
        /// group list gives an empty result. Each role tree's roles are converted with their owning
        /// package id and then passed through GetFlattenRoles; trees whose Roles is null are
        /// skipped.
        /// </summary>
        public List<SharedRole> GetApplicationPackagesRolesForUser(
            SharedApplicationPackageUserDetails packageUserDetails)
        {
            var roleTrees = packageUserDetails?
                    .ApplicationPackagesRoleGroups ??
                new List<SharedApplicationPackageRoleTrees>();

            List<SharedRole> applicationPackagesRoles = 
                new List<SharedRole>();
            foreach (var appPackageRoleTree in roleTrees)
            {
                foreach (var roleTree 
                         in appPackageRoleTree.SharedRoleTrees)
                {
                    if (roleTree.Roles != null)
                    {
                        applicationPackagesRoles.AddRange(
                            roleTree.Roles
                                .ToSharedApplicationPackageRoles(
                                    appPackageRoleTree.ApplicationPackageId)
                                .GetFlattenRoles());
                    }
                }
            }

            return applicationPackagesRoles;
        }

        /// <summary>
        /// Walks from the node itself up through each Parent to the root and returns true at the
        /// first package folder that passes SingleNodeIsApplicationPackage with the given locked
        /// flag.
        /// </summary>
        private bool NodeOrParentIsApplicationPackage(Node node, bool locked)
        {
            Node? parentNode = node;
            while (parentNode != null)
            {
                if (SingleNodeIsApplicationPackage(parentNode, locked))
                {
                    return true;
                }
                parentNode = parentNode.Parent;
            }
            return false;
        }
        
        /// <summary>
        /// Decides whether the dragged nodes may be dropped on dropPositionNode; nodes must hold at
        /// least one element, since nodes[0] is the reference for the "moved out" rule. Example:
        /// dragging an unlocked package folder onto a node whose parent is any package folder fails
        /// the nested-package rule, and dragging a plain folder that sits under a locked package
        /// folder fails the last rule.
        /// </summary>
        public bool CanMoveAppPackageOrItsChild(Node[] nodes, Node dropPositionNode)
        {
            var referenceNode = nodes[0];

            Queue<Node> nodesToCheck = new Queue<Node>();
            
            foreach (Node n in nodes)
            {
                nodesToCheck.Enqueue(n);    
            }
        
            nodesToCheck.Enqueue(referenceNode);
        
            // rule in spec: "Sub-folder of application or application itself cannot be moved"
            bool appPackageIsAnyChild = false;
            // Breadth-first walk over the dragged nodes and all their descendants.
            while (nodesToCheck.Count() > 0)
            {
                var node = nodesToCheck.Dequeue();
                // A locked package folder anywhere in the dragged subtrees blocks the move at
                // once; an unlocked one only records that a package folder is being moved, for the
                // nested-package rule below.
                if (SingleNodeIsApplicationPackage(node,true))
                {
                    return false;
                }
                if (SingleNodeIsApplicationPackage(node,false))
                {
                    appPackageIsAnyChild = true;
                }

                //child nodes
                foreach (Node childNode in node.Nodes)
                {
                    nodesToCheck.Enqueue(childNode);
                }
            }
            
            // rule in spec: "It is not allowed to move into application package settings node"
            if (NodeIsApplicationPackage(dropPositionNode))
            {
                if (nodes.Any(n => n.IsApplicationPackageSettings()))
                {
                    return false;
                }
            }
            
            // Settings nodes are refused wherever they are dropped, not only when the target is a
            // package folder.
            if (nodes.Any(n => n.IsApplicationPackageSettings()))
            {
                return false;
            }

            // rule in spec: "Application folder cannot be moved to another application folder.."
            if (NodeOrParentIsApplicationPackage(dropPositionNode, false) && appPackageIsAnyChild)
            {
                return false;
            }

            // rule in spec: "Server folders/objects cannot be moved into an application folder"
            if (NodeOrParentIsApplicationPackage(dropPositionNode, true))
            {
                return false;
            }

            // rule in spec: "Server folders/objects cannot be moved out of an application folder"
            if (NodeOrParentIsApplicationPackage(referenceNode, true))
            {
                return false;
            }

            return true;
        }
        
        private bool NodeIsApplicationPackage(Node node)
        {
            if (node is ServerApplicationPackageFolderTreeNode)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// With locked true, only package folders whose Locked flag is set count; with locked
        /// false, any package folder counts. Any other node type gives false.
        /// </summary>
        private bool SingleNodeIsApplicationPackage(Node node, bool locked)
        {
            if (node is ServerApplicationPackageFolderTreeNode appNode)
            {
                if ((locked && appNode.Locked) || !locked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when both nodes are package folder nodes with a non-empty Identifier and they
        /// share the same FolderIdentifier; any other node type yields false.
        /// </summary>
        public bool NodeIsAlreadyMemberApplicationPackageFolder(Node node, Node targetNode)
        {
            if (!(targetNode is ServerApplicationPackageFolderTreeNode targetAppFolderNode) ||
                targetAppFolderNode.Identifier == Guid.Empty)
            {
                return false;
            }

            if (!(node is ServerApplicationPackageFolderTreeNode appFolderNode) ||
                appFolderNode.Identifier == Guid.Empty)
            {
                return false;
            }

            return appFolderNode.FolderIdentifier == targetAppFolderNode.FolderIdentifier;
        }

        /// <summary>
        /// Looks up the object through the presenter's workflow session and the target among the
        /// configured package folders. It returns false when either is missing, which includes the
        /// case of a null workflow session; otherwise it compares the object's metadata folder id
        /// with the target folder's id.
        /// </summary>
        public bool FlowServerObjectIsInApplicationPackage(Guid flowServerObjectId,
            Guid targetFolderId)
        {
            SharedFlowServerObject? fso =
                ApplicationPackagePresenter.
                    AdminSession.WorkflowAdminSession?.
                    GetServerObjectOrNull(flowServerObjectId);
            SharedApplicationPackageFolder? targetSharedAppFolder =
                ApplicationPackagePresenter.AdminSession.ApplicationPackageConfigurationSession
                .ApplicationPackageFolders.FirstOrDefault(f =>
                f.FolderIdentifier == targetFolderId);
            if (targetSharedAppFolder == null || fso == null)
            {
                return false;
            }

            var equalAppFolder = fso.MetaData.FolderIdentifier == targetSharedAppFolder.FolderIdentifier;
            return equalAppFolder;
        }

        /// <summary>
        /// SingleOrDefault returns null when no folder matches and throws if several folders share
        /// the id.
        /// </summary>
        public SharedApplicationPackageFolder? GetCurrentAppPackageFolder(Guid folderId)
        {
            return ApplicationPackagePresenter.AdminSession.ApplicationPackageConfigurationSession
                .ApplicationPackageFolders.SingleOrDefault(f => f.FolderIdentifier == folderId);
        }

        /// <summary>
        /// Runs three awaited steps in order, each shown with progress: read the object from the
        /// cached workflow session on a worker thread, have the presenter update the object and
        /// workflow header with the package id, then reload the session's server objects. The
        /// object passed on may be null when the id is not found.
        /// </summary>
        public async Task UpdateApplicationPackageIdForFsoOrWorkflowHeader(Guid applicationPackageId, Guid fsoId)
        {
            SharedFlowServerObject? fso = await ProgressService.ExecuteWithProgress(Task.Run(() =>
                WorkflowAdminSession.GetServerObjectOrNull(fsoId)));
            await ProgressService.ExecuteWithProgress(ApplicationPackagePresenter.
                UpdateFlowServerObjectAndWorkflowHeader(applicationPackageId, fso));
            await ProgressService.ExecuteWithProgress(Task.Run(() =>
                WorkflowAdminSession.ReloadServerObjects(true)));
        }

        /// <summary>
        /// The null-conditional chain yields null when no session is cached; SingleOrDefault throws
        /// if two folders share the id.
        /// </summary>
        private SharedFlowServerFolder? GetFolderById(Guid folderId)
        {
            return WorkflowAdminSession
                ?.ServerFolders
                ?.Where(f => f.Identifier == folderId)
                ?.SingleOrDefault();
        }

        /// <summary>
        /// Unlike GetRoleTreesForApplicationPackage, this guards against a null presenter result by
        /// returning an empty list; otherwise the sequence is copied into a new list.
        /// </summary>
        public async Task<List<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees()
        {
            var roleTreesForApplicationPackages = await
                ProgressService.ExecuteWithProgress(
                    ApplicationPackagePresenter.GetApplicationPackagesRoleTrees());

            if (roleTreesForApplicationPackages == null)
            {
                return new List<SharedApplicationPackageRoleTrees>();
            }

            var roleTrees = roleTreesForApplicationPackages.ToList();

            return !roleTrees.Any() ? new List<SharedApplicationPackageRoleTrees>() : roleTrees;
        }
        
        /// <summary>
        /// Starts as external and clears that only when the object is found and its package id
        /// equals the menu's; an unknown object, or a null workflow session, counts as external.
        /// </summary>
        public bool IsObjectExternalToPackageMenu(Guid menuApplicationPackageId, Guid objectId)
        {
            bool isObjectExternal = true;
            SharedFlowServerObject? fso =
                ApplicationPackagePresenter.
                    AdminSession.WorkflowAdminSession?.
                    GetServerObjectOrNull(objectId);
            if (fso != null)
            {
                if (fso.ApplicationPackageId.Equals(menuApplicationPackageId))
                {
                    isObjectExternal = false;
                }
            }

            return isObjectExternal;
        }
        
        public void ProvideSession(IAdminSession adminSession)
        {
            // The session is cached here and cleared in SessionEnded, so members that read
            // WorkflowAdminSession see null between sessions.
            WorkflowAdminSession = adminSession.WorkflowAdminSession;
        }

        public void SessionEnded(bool hard)
        {
            WorkflowAdminSession = null;
        }

        /// <summary>
        /// Nothing is held that needs releasing, so unloading is never refused.
        /// </summary>
        public bool TryUnloadSessionDependencies()
        {
            return true;
        }
        
        /// <summary>
        /// Pairs with GetConnectorProvider and returns true when the given provider is not the kind
        /// that method would choose. Example: for a non-empty package id A, a package provider
        /// built for A returns false, one built for B returns true, and the shared workflow
        /// provider returns true. With an empty id, only the workflow admin session's own provider
        /// instance returns false.
        /// </summary>
        public bool NeedNewConnectorProvider(IConnectorProvider connectorProvider, Guid applicationPackageId)
        {
            if (IsApplicationPackage && applicationPackageId != Guid.Empty)
            {
                return connectorProvider is not ApplicationPackageSessionConnectorProvider
                       || ((ApplicationPackageSessionConnectorProvider)connectorProvider).ApplicationPackageId !=
                       applicationPackageId;
            }
            else
            {
                return connectorProvider != WorkflowAdminSession.ConnectorProvider;
            }
        }
        
        /// <summary>
        /// A non-empty package id gets a new package-scoped provider over the configuration session
        /// on every call; otherwise the workflow admin session's shared provider is returned.
        /// </summary>
        public IConnectorProvider GetConnectorProvider(Guid applicationPackageId)
        {
            if (IsApplicationPackage && applicationPackageId != Guid.Empty)
            {
                return new ApplicationPackageSessionConnectorProvider(ApplicationPackagePresenter.AdminSession.ApplicationPackageConfigurationSession, applicationPackageId);
            }
            else
            {
                return ApplicationPackagePresenter.AdminSession.WorkflowAdminSession.ConnectorProvider;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Only the disposing path unregisters from the session handler, undoing the registration
        /// made in the constructor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            SessionHandler.Current.UnregisterSessionDependentObject(this);
        }
    }
}
