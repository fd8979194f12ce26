/*
 * Declares storage of application packages, reached through
 * IServerDataSource.ApplicationPackageSource. Packages are listed, looked up by Guid with a
 * nullable result, inserted or replaced as a whole, and deleted by Guid. A package's folder can be
 * found either from a SharedFlowServerFolder or from the package Guid. Per-user roles and per-user
 * properties are read back by login, but only the role save takes the login as a separate
 * argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Application packages, the folders they own, and per-user roles and properties inside each package.
    /// </summary>
    public interface IApplicationPackageSource
    {
        List<ServerApplicationPackage> GetApplicationPackages();
        ServerApplicationPackage? GetApplicationPackageOrNull(Guid applicationPackageIdentifier);
        void InsertOrReplaceApplicationPackage(ServerApplicationPackage applicationPackage);
        void DeleteApplicationPackage(Guid applicationPackageIdentifier);
        IEnumerable<SharedApplicationPackageFolder> GetApplicationPackageFolders();
        /// <summary>
        /// Takes the whole folder object rather than its Guid; the result is nullable.
        /// </summary>
        SharedApplicationPackageFolder? GetApplicationPackageFolderByFolderId(SharedFlowServerFolder folder);
        SharedApplicationPackageFolder? GetApplicationPackageFolderByApplicationPackageId(Guid applicationPackageIdentifier);

        /// <summary>Replaces every package role set of this user with the given ones.</summary>
        void SaveApplicationPackageUserRoles(IEnumerable<ServerApplicationPackageUserRoles> userRoles, string userLogin);
        /// <summary>
        /// Unlike SaveApplicationPackageUserRoles, no login is passed, so the user is known only
        /// from the records themselves.
        /// </summary>
        void SaveApplicationPackagesUserProperties(IEnumerable<ServerApplicationPackageUserProperties> userProperties);
        IEnumerable<ServerApplicationPackageUserProperties> GetApplicationPackagesUserPropertiesByUser(string userLogin);
        IEnumerable<ServerApplicationPackageUserRoles> GetApplicationPackageUserRolesByUser(string userLogin);
    }
}
