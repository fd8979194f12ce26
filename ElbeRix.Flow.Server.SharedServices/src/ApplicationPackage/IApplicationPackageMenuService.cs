using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Exports and imports the menus of an application package.
    /// </summary>
    public interface IApplicationPackageMenuService
    {
        /// <summary>
        /// Exports the menus.
        /// </summary>
        /// <param name="applicationPackageFile">The application package file.</param>
        /// <param name="appPackage">The application package.</param>
        void ExportMenus(ServerApplicationPackageFile applicationPackageFile, ServerApplicationPackage appPackage);

        /// <summary>
        /// Imports the menus.
        /// </summary>
        /// <param name="sharedApplicationPackageFile">The shared application package file.</param>
        void ImportMenus(ServerApplicationPackageFile sharedApplicationPackageFile);
    }
}
