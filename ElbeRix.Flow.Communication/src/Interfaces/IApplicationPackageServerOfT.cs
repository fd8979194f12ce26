/*
 * Declares the asynchronous application package calls: packages, their configuration, role groups,
 * properties, portal tabs, connectors, lock status, user details, folders, and export and import.
 * Each call takes a sitting of the generic type and wraps its answer in FlowServerResponse, so a
 * failure arrives in Failure, and most saves and removals answer with a nullable bool. The sitting
 * comes first in most calls but last in the by-id, menu and folder calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the application package calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IApplicationPackageServer <TSitting>
    {
        Task<FlowServerResponse<List<SharedApplicationPackageBasic>>> GetApplicationPackageBasicCollection(TSitting sitting);
        /// <summary>
        /// Answers with a single package for one id, not with a collection.
        /// </summary>
        Task<FlowServerResponse<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollectionById(Guid appPackId, TSitting sitting);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageBasic(TSitting sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic);
        Task<FlowServerResponse<bool?>> RemoveApplicationPackage(TSitting sitting, Guid applicationPackageIdentifier);
        Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageConfiguration(TSitting sitting, Guid applicationPackageIdentifier);
        /// <summary>
        /// Role groups, properties, portal tabs and connectors are each saved through a separate
        /// call keyed by the package identifier, and tabs are passed only as Guid codes.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveApplicationPackageRoleGroups(TSitting sitting, Guid applicationPackageIdentifier, List<Communication.DC.Administration.SharedRoleTree> roleGroups);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageProperties(TSitting sitting, Guid applicationPackageIdentifier, List<Communication.DC.Administration.SharedCustomProperty> properties);
        Task<FlowServerResponse<bool?>> SaveApplicationPackagePortalTabs(TSitting sitting, Guid applicationPackageIdentifier, List<Guid> portalTabsCodes);
        Task<FlowServerResponse<IEnumerable<TabBaseViewModel>>> GetPortalTabs(TSitting sitting);
        Task<FlowServerResponse<bool?>> SetPackageLockStatus(TSitting sitting, Guid applicationPackageId, SharedApplicationPackageLockDetails sharedApplicationPackageLockDetails);
        /// <summary>
        /// No stream is returned; instead, the implementation is handed a callback that takes a
        /// Stream.
        /// </summary>
        Task<FlowServerResponse<bool?>> ExportPackage(TSitting sitting, Guid applicationPackageFolderId, Action<Stream> streamIoOperation);
        /// <summary>
        /// The import callback takes a Stream and returns a ValueTask, so the implementation can
        /// await it.
        /// </summary>
        Task<FlowServerResponse<bool?>> ImportPackage(TSitting sitting, Func<Stream, ValueTask> actionStream, bool createNewPackage);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageConnectors(TSitting sitting, Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors);
        Task<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>> GetApplicationPackageConnectors(TSitting sittingKey, Guid applicationPackageId);
        Task<FlowServerResponse<SharedApplicationPackageCustomProperty>> GetApplicationPackageProperties(TSitting sittingKey, Guid applicationPackageId);
        /// <summary>
        /// User details are looked up by a login string rather than by a package id.
        /// </summary>
        Task<FlowServerResponse<SharedApplicationPackageUserDetails>> GetApplicationPackageUserDetails(TSitting sittingKey, string userLogin);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageUserDetails(TSitting sittingKey, SharedApplicationPackageUserDetails packageUserDetails);
        Task<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>> GetApplicationPackageRoleTrees(TSitting sittingKey);
        Task<FlowServerResponse<bool?>> MenuIsApplicationPackage(Guid menuId, TSitting sittingKey);
        Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageByFolderId(Guid targetFolderId, TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageFolder(SharedApplicationPackageFolder applicationPackageFolder, TSitting sittingKey);
        Task<FlowServerResponse<List<SharedApplicationPackageFolder>>> GetApplicationPackageFolders(TSitting sittingKey);
    }
}
