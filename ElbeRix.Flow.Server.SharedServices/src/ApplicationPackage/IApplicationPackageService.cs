using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Read access to application packages, their role trees and flow server folders.
    /// </summary>
    public interface IApplicationPackageService
    {
        /// <summary>
        /// Gets the application packages.
        /// </summary>
        /// <returns></returns>
        List<ServerApplicationPackage> GetApplicationPackageBasics();

        /// <summary>
        /// Gets the application package configuration.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <param name="appPackageId">The application package identifier.</param>
        /// <returns></returns>
        SharedApplicationPackageConfiguration GetApplicationPackageConfigurationOrNull(ServerSitting sitting, System.Guid appPackageId);

        /// <summary>
        /// Gets the application packages role trees.
        /// </summary>
        /// <param name="applicationPackages">The application packages.</param>
        /// <returns></returns>
        List<SharedApplicationPackageRoleTrees> GetApplicationPackagesRoleTrees(List<ServerApplicationPackage> applicationPackages);

        /// <summary>
        /// Gets flow server folders.
        /// </summary>
        /// <returns></returns>
        List<SharedFlowServerFolder> GetFlowServerFolders();
    }
}
