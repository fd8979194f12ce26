/*
 * Wraps the admin session's application package, workflow and menu services for designer
 * presenters; most methods forward one call to AdminSession.ApplicationPackageConfigurationSession
 * or WorkflowAdminSession and return its task unchanged. The session is state supplied from
 * outside: ProvideSession sets AdminSession and SessionEnded clears it. Before a session is
 * provided or after it ends, AdminSession is null; members that use ?. then return null, while the
 * others dereference it directly. Locking and unlocking a package also invalidate cached latest
 * workflow versions for the tree node identifiers in the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.Presenter.ApplicationPackage
{
    public class ApplicationPackageConfigurationPresenter : ISessionDependentObject, IApplicationPackageConfigurationPresenter
    {
        public const string DEFAULT_APPLICATION_PACKAGE_NAME = "Package Settings";

        public ApplicationPackageConfigurationPresenter()
        {
            // Registers this object as session dependent; AdminSession is set only through
            // ProvideSession and cleared through SessionEnded.
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        public IAdminSession AdminSession { get; private set; }

        /// <summary>
        /// Reads through AdminSession and WorkflowAdminSession without null checks, so a provided
        /// session is required.
        /// </summary>
        public virtual IConnectorProvider EnvironmentConnectorProvider => AdminSession.WorkflowAdminSession.ConnectorProvider;

        public IEnumerable<string> GetLanguageCodes()
        {
            return AdminSession.FlowSession.FlowServerContact.LanguageCodes;
        }

        /// <summary>
        /// The save forwarders below pass their lists straight through and return the session's
        /// bool? task, null result included; unlike the ?. getters further down, they need a
        /// provided session.
        /// </summary>
        public Task<bool?> SaveApplicationPackageRoleGroups(Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups)
        {
            return AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageRoleGroups(applicationPackageIdentifier, roleGroups);
        }

        public Task<bool?> SaveApplicationPackageProperties(Guid applicationPackageIdentifier, List<SharedCustomProperty> properties)
        {
            return AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageProperties(applicationPackageIdentifier, properties);
        }

        public Task<bool?> SaveApplicationPackagePortalTabs(Guid applicationPackageIdentifier, List<Guid> portalTabsCodes)
        {
            return AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackagePortalTabs(applicationPackageIdentifier, portalTabsCodes);
        }

        public Task<bool?> SaveApplicationPackageConnectors(Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors)
        {
            return AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageConnectors(applicationPackageIdentifier, connectors);
        }

        /// <summary>
        /// Renames in two steps and returns an error text, or null on success: first the server
        /// folder whose Identifier matches the package's FolderIdentifier is renamed and saved,
        /// then the basic configuration's Name is set and saved. Each object is renamed in memory
        /// before its save, so a failed save leaves it renamed locally, and a failure in the second
        /// step leaves the folder already saved under the new name.
        /// </summary>
        public async Task<string> SaveApplicationPackageName(SharedApplicationPackageBasic applicationPackageBasic, string applicationPackageName)
        {
            var package = AdminSession.WorkflowAdminSession.ServerFolders.FirstOrDefault(f => f.Identifier== applicationPackageBasic.FolderIdentifier);

            if (package == null)
            {
                return "Unable to find application package folder";
            }

            package.Name = applicationPackageName;
            if (!await AdminSession.WorkflowAdminSession.SaveServerFolder(package))
            {
                return "Unable to save application package folder";
            }

            applicationPackageBasic.Name = applicationPackageName;
            if (!await AdminSession.ApplicationPackageConfigurationSession.SaveConfiguration(applicationPackageBasic))
            {
                return "Unable to save application package name";
            }

            return null;
        }

        public Task<bool> SaveApplicationPackageBasicConfiguration(SharedApplicationPackageBasic applicationPackageBasic)
        {
            return AdminSession.ApplicationPackageConfigurationSession.SaveConfiguration(applicationPackageBasic);
        }

        public bool ApplicationPackageExistInSession(Guid applicationPackageId)
        {
            return GetBasicApplicationPackageFromSessionOrNull(applicationPackageId) != null;
        }

        /// <summary>
        /// Searches the session's ApplicationPackageBasicConfigurations list; returns null when
        /// there is no session, no package session, no list or no matching Identifier.
        /// </summary>
        public SharedApplicationPackageBasic GetBasicApplicationPackageFromSessionOrNull(Guid applicationPackageId)
        {
            return AdminSession?.ApplicationPackageConfigurationSession?.ApplicationPackageBasicConfigurations?
                                .FirstOrDefault(x => x.Identifier == applicationPackageId);
        }

        /// <summary>
        /// Returns null itself, not a completed task, when the session or its package session is
        /// missing, so callers must check the task before awaiting it.
        /// </summary>
        public Task<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(Guid applicationPackageId)
        {
            return AdminSession?.ApplicationPackageConfigurationSession?.GetApplicationPackageConfiguration(applicationPackageId);
        }

        public Task<IEnumerable<TabBaseViewModel>> GetPortalTabs()
        {
            return AdminSession?.ApplicationPackageConfigurationSession?.GetPortalTabs(false);
        }

        public Task<bool?> ExportPackage(Guid applicationPackageFolderId, Action<Stream> applicationPackageStream)
        {
            return AdminSession?.ApplicationPackageConfigurationSession?.ExportPackage(applicationPackageFolderId, applicationPackageStream);
        }

        public Task<bool?> ImportPackage(Func<Stream, ValueTask> streamFunc, bool createNewPackage)
        {
            return AdminSession?.ApplicationPackageConfigurationSession?.ImportPackage(streamFunc, createNewPackage);
        }

        public Task<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(string userLogin)
        {
            return AdminSession?.ApplicationPackageConfigurationSession.GetApplicationPackageUserDetails(userLogin);
        }

        public Task<bool?> SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails)
        {
            return AdminSession?.ApplicationPackageConfigurationSession.SaveApplicationPackageUserDetails(packageUserDetails);
        }

        public Task<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackagesRoleTrees()
        {
            return AdminSession?.ApplicationPackageConfigurationSession.GetApplicationPackageRoleTrees();
        }

        public Task<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId)
        {
            return AdminSession.ApplicationPackageConfigurationSession.GetApplicationPackageByFolderId(targetFolderId);
        }

        public Task<SharedApplicationPackageBasic> GetApplicationPackageBasicByFolderId(Guid targetFolderId)
        {
            return AdminSession.ApplicationPackageConfigurationSession.GetApplicationPackageBasicById(targetFolderId);
        }

        /// <summary>
        /// Returns false when the menu can't be loaded, and true when the menu's folder is not an
        /// application package folder. For a menu inside a package folder, it collects the server
        /// objects behind root items that link a workflow and allows the move only if none of them
        /// lies in that same folder. Example: a menu in package folder P whose root items link
        /// workflows stored in P and Q gives false; with both workflows in Q it gives true.
        /// </summary>
        public async Task<bool> CanMoveMenuFromApplicationPackage(Guid menuIdentifier)
        {
            var menu = await AdminSession.MenuConfigurationSession.GetMenuConfiguration(menuIdentifier);
            if (menu != null)
            {
                List<SharedFlowServerObject> sharedFSOs = new List<SharedFlowServerObject>();
                foreach (var menuItem in menu.RootItems.Where(x =>x.WorkflowItemOrNull != null).Select(x =>x.WorkflowItemOrNull))
                {
                    // GetServerObjectOrNull may add null entries; the check below tolerates them.
                    sharedFSOs.Add(AdminSession.WorkflowAdminSession.GetServerObjectOrNull(menuItem.ServerObjectIdentifier));
                }
                if (AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageFolders.FirstOrDefault(f => f.FolderIdentifier == menu.FolderIdentifier) != null)
                {
                    // Null objects and objects without metadata never equal the folder id, so they
                    // never block the move.
                    return !sharedFSOs.Any(fso => fso?.MetaData?.FolderIdentifier == menu.FolderIdentifier);                    
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other ?. forwarders, returns a completed task of false instead of null when
        /// no package session exists.
        /// </summary>
        public Task<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder appPackFolder)
        {
            return AdminSession?.ApplicationPackageConfigurationSession != null ?
                AdminSession?.ApplicationPackageConfigurationSession?.SaveApplicationPackageFolder(appPackFolder) :
                Task.FromResult(new bool?(false));
        }

        /// <summary>
        /// For each tree node, invalidates the workflow cache entry of its latest version; nodes
        /// with no latest version are skipped. Expects a non-null list.
        /// </summary>
        private void ClearWorkflowVersions(List<Guid> identifiableTreeNodeGuids)
        {
            foreach (var identifiabletreeNodeguid in identifiableTreeNodeGuids)
            {
                var latestVersion = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(identifiabletreeNodeguid);
                if (latestVersion != null)
                {
                    AdminSession.WorkflowAdminSession.InvalidateWorkflowCache(latestVersion.VersionIdentifier);
                }
            }
        }

        public SharedFlowServerObject GetServerObjectOrNull(Guid flowServerObjectId)
        {
            return AdminSession?.WorkflowAdminSession?.GetServerObjectOrNull(flowServerObjectId);
        }

        public Task UpdateFlowServerObjectAndWorkflowHeader(Guid applicationPackageId, SharedFlowServerObject fso)
        {
            return AdminSession.WorkflowAdminSession.UpdateFlowServerObjectAndWorkflowHeader(applicationPackageId, fso);
        }

        #region ISessionDependentObject

        public void ProvideSession(IAdminSession adminSession)
        {
            AdminSession = adminSession;
        }

        /// <summary>
        /// The session is cleared the same way whether or not the end is hard.
        /// </summary>
        public void SessionEnded(bool hard)
        {
            AdminSession = null;
        }

        /// <summary>
        /// Always reports that dependencies can be unloaded, since nothing beyond AdminSession is
        /// held.
        /// </summary>
        public bool TryUnloadSessionDependencies()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Locks only when Key equals ConfirmKey; otherwise it returns false without a server call.
        /// A null result from the server counts as failure, and the workflow caches are cleared
        /// only after a successful lock.
        /// </summary>
        public async Task<bool> UserLockPackage(DesignerLockPackageRequest designerUserLockPackage)
        {
            var success = false;
            if (designerUserLockPackage.Key.Equals(designerUserLockPackage.ConfirmKey))
            {
                var data = new SharedApplicationPackageLockDetails()
                {
                    LockStatus = true,
                    MasterKey = false,
                    Key = designerUserLockPackage.Key
                };

                var returnSuccess = await AdminSession.ApplicationPackageConfigurationSession.SetApplicationPackageLockStatus(designerUserLockPackage.ApplicationPackageId, data);
                if (returnSuccess != null)
                {
                    success = returnSuccess.Value;
                }

                if (success)
                {
                    // Clear a cache if lock succesfull
                    ClearWorkflowVersions(designerUserLockPackage.IdentifiableTreeNodeGuids);
                }
                
            }

            return success;
        }

        /// <summary>
        /// Shared by user and master unlock: sends the lock details, treats a null result as false,
        /// and clears the workflow caches whether or not the unlock succeeded, unlike the lock
        /// path, which clears only on success.
        /// </summary>
        private async Task<bool> UnlockPackage(Guid applicationPackageId, SharedApplicationPackageLockDetails sharedApplicationPackageLockDetails, List<Guid> identifiableTreeNodeGuids)
        {
            var success = false;
            var returnSuccess = await AdminSession.ApplicationPackageConfigurationSession.SetApplicationPackageLockStatus(applicationPackageId, sharedApplicationPackageLockDetails);
            if (returnSuccess != null)
            {
                success = returnSuccess.Value;
            }

            // Clear a cache after unlock
            ClearWorkflowVersions(identifiableTreeNodeGuids);

            return success;
        }

        /// <summary>
        /// User unlock sends the caller's key with MasterKey false; the master variant below
        /// differs only in setting MasterKey to true.
        /// </summary>
        public Task<bool> UserUnlockPackage(DesignerLockStatusApplicationPackage designerUserUnLockPackage)
        {
            var data = new SharedApplicationPackageLockDetails()
            {
                LockStatus = false,
                MasterKey = false,
                Key = designerUserUnLockPackage.Key
            };
            return UnlockPackage(designerUserUnLockPackage.ApplicationPackageId, data, designerUserUnLockPackage.IdentifiableTreeNodeGuids);
        }

        public Task<bool> MasterUnlockPackage(DesignerLockStatusApplicationPackage designerMasterUnlockPackage)
        {
            var data = new SharedApplicationPackageLockDetails()
            {
                LockStatus = false,
                MasterKey = true,
                Key = designerMasterUnlockPackage.Key
            };
            return UnlockPackage(designerMasterUnlockPackage.ApplicationPackageId, data, designerMasterUnlockPackage.IdentifiableTreeNodeGuids);
        }
    }
}
