using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Exports and imports the flow server objects of an application package.
    /// </summary>
    public interface IApplicationPackageWorkflowService
    {
        /// <summary>
        /// Exports the flow server objects.
        /// </summary>
        /// <param name="applicationPackageFile">The application package file.</param>
        /// <param name="portalTabsVersionsIds">The portal tabs versions ids.</param>
        void ExportFlowServerObjects(ServerApplicationPackageFile applicationPackageFile, List<Guid> portalTabsVersionsIds);

        /// <summary>
        /// Imports the flow server objects.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageFile">The application package file.</param>
        /// <param name="importFolderPath">The import folder path.</param>
        /// <returns></returns>
        bool ImportFlowServerObjects(Server.DC.ServerSitting sitting, ServerApplicationPackageFile applicationPackageFile, string importFolderPath);
    }
}
