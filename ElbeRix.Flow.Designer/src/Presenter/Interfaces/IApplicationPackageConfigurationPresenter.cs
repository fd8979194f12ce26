/*
 * Declares the presenter contract for application packages. It reads package configuration by id
 * or by folder and saves each part of a package separately: basic settings, name, connectors,
 * portal tabs, properties, role groups, user details and folder. It also imports and exports
 * packages as streams and handles user and master locking. A session is supplied through
 * ProvideSession and exposed through AdminSession. Members such as
 * ApplicationPackageExistInSession and GetBasicApplicationPackageFromSessionOrNull are
 * synchronous.
 */
#region

using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Designer;

#endregion

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    public interface IApplicationPackageConfigurationPresenter
    {
        IAdminSession AdminSession { get; }
        IConnectorProvider EnvironmentConnectorProvider { get; }

        Task<bool> CanMoveMenuFromApplicationPackage(Guid identifier);

        /// <summary>
        /// Package content is handed to the callback as a Stream rather than returned; the result
        /// is a nullable bool.
        /// </summary>
        Task<bool?> ExportPackage(Guid applicationPackageFolderId, Action<Stream> applicationPackageStream);

        Task<SharedApplicationPackageBasic> GetApplicationPackageBasicByFolderId(Guid targetFolderId);

        Task<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId);

        Task<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(Guid id);

        Task<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackagesRoleTrees();

        Task<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(
            string userLogin);

        bool ApplicationPackageExistInSession(Guid applicationPackageId);

        SharedApplicationPackageBasic GetBasicApplicationPackageFromSessionOrNull(Guid applicationPackageId);

        IEnumerable<string> GetLanguageCodes();

        Task<IEnumerable<TabBaseViewModel>> GetPortalTabs();

        /// <summary>
        /// The caller supplies a function that receives a Stream and returns a ValueTask.
        /// createNewPackage is passed as a flag.
        /// </summary>
        Task<bool?> ImportPackage(Func<Stream, ValueTask> streamFunc, bool createNewPackage);

        void ProvideSession(IAdminSession adminSession);

        Task<bool> SaveApplicationPackageBasicConfiguration(SharedApplicationPackageBasic applicationPackageBasic);

        Task<bool?> SaveApplicationPackageConnectors(Guid applicationPackageIdentifier,
            List<SharedApplicationPackageConnector> connectors);

        /// <summary>
        /// Returns a string rather than a success flag.
        /// </summary>
        Task<string> SaveApplicationPackageName(SharedApplicationPackageBasic applicationPackageBasic,
            string applicationPackageName);

        Task<bool?> SaveApplicationPackagePortalTabs(Guid applicationPackageIdentifier, List<Guid> portalTabsCodes);

        Task<bool?> SaveApplicationPackageProperties(Guid applicationPackageIdentifier,
            List<SharedCustomProperty> properties);

        Task<bool?> SaveApplicationPackageRoleGroups(Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups);

        Task<bool?> SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails);

        Task<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder appPackFolder);


        void SessionEnded(bool hard);

        /// <summary>
        /// Locking takes a lock request, while both unlock forms take a lock status object.
        /// </summary>
        Task<bool> UserLockPackage(DesignerLockPackageRequest designerUserLockPackage);

        Task<bool> UserUnlockPackage(DesignerLockStatusApplicationPackage designerUserUnLockPackage);

        Task<bool> MasterUnlockPackage(DesignerLockStatusApplicationPackage designerMasterUnlockPackage);

        bool TryUnloadSessionDependencies();

        SharedFlowServerObject GetServerObjectOrNull(Guid flowServerObjectId);

        /// <summary>
        /// Returns a bare Task with no success value.
        /// </summary>
        Task UpdateFlowServerObjectAndWorkflowHeader(
            Guid applicationPackageId, SharedFlowServerObject fso);
    }
}
