using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Exports, imports and queries portal tabs for application packages.
    /// </summary>
    public interface IApplicationPackagePortalTabsService
    {
        /// <summary>
        /// Exports the portal tabs for defined application package or without one.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <param name="appPackageOrNull">Application package or without one to filter by.</param>
        /// <returns></returns>
        ExportViewModel ExportPortalTabs(ServerSitting sitting, ServerApplicationPackage appPackageOrNull);

        /// <summary>
        /// Gets the portal state.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <param name="tabsCodes">The tabs codes.</param>
        /// <returns></returns>
        SharedApplicationPackagePortalState GetPortalState(ServerSitting sitting, List<Guid> tabsCodes);

        /// <summary>
        /// Gets the portal tabs.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <returns></returns>
        IEnumerable<TabBaseViewModel> GetPortalTabs(ServerSitting sitting);

        /// <summary>
        /// Gets the portal tabs.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <param name="tabsCodes">List of tab codes to filter by.</param>
        /// <returns></returns>
        IEnumerable<TabBaseViewModel> GetPortalTabs(ServerSitting sitting, List<Guid> tabsCodes);

        /// <summary>
        /// Gets the versions identifiers for exported portal tabs.
        /// </summary>
        /// <param name="exportedPortalTabs">The exported portal tabs.</param>
        /// <returns></returns>
        List<Guid> GetVersionsIdentifiersForExportedPortalTabs(ExportViewModel exportedPortalTabs);

        /// <summary>
        /// Imports the portal tabs.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <param name="sharedApplicationPackageFile">The shared application package file.</param>
        void ImportPortalTabs(ServerSitting sitting, ServerApplicationPackageFile sharedApplicationPackageFile);

        /// <summary>
        /// Reports whether the portal is reachable for the given sitting.
        /// </summary>
        bool IsAlive(ServerSitting sitting);
    }
}
