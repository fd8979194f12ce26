using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Exports, imports and stores application package folders.
    /// </summary>
    public interface IApplicationPackageFolderService
    {
        /// <summary>
        /// Exports the flow server folders.
        /// </summary>
        /// <param name="applicationPackageFile">The application package file.</param>
        /// <param name="applicationPackageFolderId">The application package folder identifier.</param>
        /// <returns></returns>
        FlowServerFailure ExportFlowServerFolders(ServerApplicationPackageFile applicationPackageFile, Guid applicationPackageFolderId);

        /// <summary>
        /// Saves the application package folder.
        /// </summary>
        /// <param name="appPackFolder">The application package folder.</param>
        /// <returns></returns>
        bool SaveApplicationPackageFolder(SharedApplicationPackageFolder appPackFolder);

        /// <summary>
        /// Gets the application package folders.
        /// </summary>
        /// <returns></returns>
        List<SharedApplicationPackageFolder> GetApplicationPackageFolders();

        /// <summary>
        /// Imports the flow server folders.
        /// </summary>
        /// <param name="sharedApplicationPackageFile">The shared application package file.</param>
        void ImportFlowServerFolders(ServerApplicationPackageFile sharedApplicationPackageFile);

        /// <summary>
        /// Gets the application package folder by identifier.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns></returns>
        SharedApplicationPackageFolder GetApplicationPackageFolderById(SharedFlowServerFolder folder);
    }
}
