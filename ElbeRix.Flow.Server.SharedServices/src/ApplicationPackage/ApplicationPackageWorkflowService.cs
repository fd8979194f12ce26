/*
 * Moves flow server objects and their versions into and out of application package files. Export
 * selects the non-deleted objects that sit directly in the package folders, all their versions,
 * the given portal tab versions and those versions' direct dependencies. It then fills the package
 * file with the matching versions and objects. Import walks the file's objects, importing each
 * object's versions before the object itself. It keeps going after failures, so the result reports
 * whether all of them succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageWorkflowService : IApplicationPackageWorkflowService
    {
        private readonly INcLogger _ncLogger;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IServerObjectVersionService _versionService;
        private readonly IUserService _userService;

        public ApplicationPackageWorkflowService(INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource,
            IServerObjectVersionService serverObjectVersion, IUserService userService)
        {
            _ncLogger = ncLogger;
            _flowServerObjectSource = flowServerObjectSource;
            _versionService = serverObjectVersion;
            _userService = userService;
        }

        public void ExportFlowServerObjects(ServerApplicationPackageFile applicationPackageFile,
            List<Guid> portalTabsVersionsIds)
        {
            // Both lists include archived entries, so archived versions of package objects and
            // dependencies are exported too.
            var allServerObjects = _flowServerObjectSource.GetFlowServerObjects(withArchive: true);
            var allServerObjectsVersions = _flowServerObjectSource.GetFlowServerObjectVersions(withArchive: true);
            // select application folders ids
            var appFoldersIds = applicationPackageFile.ServerFolders.Select(f => f.Identifier).ToList();
            // select all server objects that are either objects (direct) in application folders
            var appServerObjectsIds = allServerObjects
                .Where(o => appFoldersIds.Contains(o.Metadata?.FolderIdentifier ?? Guid.Empty) && o.Metadata.Deleted == false)
                .Select(o => o.Identifier).ToList();
            // select all versions of all server objects
            var appVersionsIds = allServerObjectsVersions
                .Where(v => appServerObjectsIds.Contains(v.ServerObjectIdentifier)).Select(v => v.VersionIdentifier)
                .ToList();
            // join version ids with their dependencies versions
            var appAndPortalVersionsIds = appVersionsIds.Union(portalTabsVersionsIds).ToList();
            // Only direct dependencies of package and portal versions are added; dependencies of
            // those dependencies are not followed.
            var dependenciesOfFolderVersions =
                allServerObjectsVersions.Where(v => appAndPortalVersionsIds.Contains(v.VersionIdentifier))
                    .SelectMany(v => v.VersionDependencies);
            var exportedVersionIds = appAndPortalVersionsIds.Union(dependenciesOfFolderVersions).Distinct().ToList();
            // select all server objects and their versions to export
            var exportedVersionsObjects = allServerObjectsVersions
                .Where(v => exportedVersionIds.Contains(v.VersionIdentifier)).ToList();
            // Objects are picked through their exported versions, so a package-folder object that
            // has no versions at all is not exported.
            var exportedServerObjectsIds = exportedVersionsObjects.Select(v => v.ServerObjectIdentifier).Distinct().ToList();
            var exportedFlowServerObjects = allServerObjects
                .Where(o => exportedServerObjectsIds.Contains(o.Identifier)).ToList();
            // rewrite folders to root folder
            foreach (var exportedObject in exportedFlowServerObjects)
            {
                // Objects pulled in only through portal tabs or dependencies lie outside the
                // package folders, so their folder is cleared to Guid.Empty. Objects with null
                // metadata are left unchanged.
                if (!appServerObjectsIds.Contains(exportedObject.Identifier) && exportedObject.Metadata != null)
                {
                    exportedObject.Metadata.FolderIdentifier = Guid.Empty;
                }
            }
            applicationPackageFile.FlowServerObjectsVersions = exportedVersionsObjects;
            applicationPackageFile.FlowServerObjects = exportedFlowServerObjects;
            // Lists every exported version id that is not among the package folders' own versions.
            // Example: package versions {v1}, portal {p1}, and v1 depends on d1. Exported is {v1,
            // p1, d1} and out of package is {p1, d1}. A dependency id with no matching version
            // record still appears here, though no version for it is exported.
            applicationPackageFile.VersionsOutOfApplicationPackage =
                exportedVersionIds.Where(v => !appVersionsIds.Contains(v)).ToList();
        }

        public bool ImportFlowServerObjects(ServerSitting sitting,
            ServerApplicationPackageFile applicationPackageFile,
            string importFolderPath)
        {
            var exportSucceeded = true;
            foreach (var serverObject in applicationPackageFile.FlowServerObjects)
            {
                // The import call comes first in the condition so that it runs for every object.
                // With the flag first, short-circuiting would skip all objects after the first
                // failure.
                exportSucceeded =
                    ImportFlowServerObjectAndVersions(sitting, serverObject, applicationPackageFile, importFolderPath) && exportSucceeded;
            }
            return exportSucceeded;
        }

        private bool ImportFlowServerObjectAndVersions(ServerSitting sitting, ServerFlowObject flowServerObject,
            ServerApplicationPackageFile applicationPackageFile, string importFolderPath)
        {
            // import all versions for object
            foreach (var serverObjectVersion in applicationPackageFile.FlowServerObjectsVersions.Where(v =>
                v.ServerObjectIdentifier.Equals(flowServerObject.Identifier)))
            {
                // The first version that fails to import stops this object, so its remaining
                // versions and the object record are not imported.
                if (!_versionService.ImportServerObjectVersion(sitting, serverObjectVersion, importFolderPath))
                {
                    return false;
                }
            }
            return ImportFlowServerObject(sitting, flowServerObject);
        }

        private bool ImportFlowServerObject(ServerSitting sitting, ServerFlowObject flowServerObject)
        {
            try
            {
                // Imported objects are always stored as not deleted. Metadata is created when
                // missing, and a default application short name is set when none is present.
                flowServerObject.Metadata ??= new SharedFlowServerObjectMetaData();
                flowServerObject.Metadata.Deleted = false;
                if (string.IsNullOrEmpty(flowServerObject.Metadata.GetApplicationShortNameOrNull()))
                {
                    flowServerObject.Metadata.SetApplicationShortName(flowServerObject.Metadata.GetDefaultApplicationShortName());
                }
                // New objects get the importing session user's full name and a created date;
                // existing ones are updated without setting those fields here.
                if (_flowServerObjectSource.GetFlowServerObjectOrNull(flowServerObject.Identifier) == null)
                {
                    flowServerObject.Metadata.SetApplicationCreatedBy(_userService.Get(sitting.Session.Login).FullName);
                    flowServerObject.Metadata.SetApplicationCreatedDate();
                    _flowServerObjectSource.CreateFlowServerObject(flowServerObject);
                }
                else
                {
                    _flowServerObjectSource.UpdateServerObject(flowServerObject);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the block, including one from the user lookup, is logged with
                // the object id and turned into a false result.
                _ncLogger.LogError(
                    $"Application package flow server object import exception. Id: {flowServerObject?.Identifier}", ex);
                return false;
            }
            return true;
        }
    }
}
