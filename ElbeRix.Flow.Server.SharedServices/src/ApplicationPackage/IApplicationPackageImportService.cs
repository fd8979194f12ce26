/*
 * Supports package import by building a new package file from an existing one and an import
 * folder, then remapping identifiers for objects, their versions, folders and menus.
 * GuidsDictionary exposes one Guid-to-Guid mapping that these steps can share.
 */
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public interface IApplicationPackageImportService
    {
        IFileManager FileManager { get; }        

        Dictionary<Guid, Guid> GuidsDictionary { get; }        
        
        void CreateNewServerAppPackageFile(ServerApplicationPackageFile serverApplicationPackageFile, ServerApplicationPackageFile newServerApplicationPackageFile, string importFolderPath);
        /// <summary>
        /// Takes a string-keyed mapping rather than Guids, so the replacement works on the file's
        /// text; the result comes back as a string.
        /// </summary>
        string ReplaceAllGuidsInFileToMatchMappings(Dictionary<string, string> shortGuidsDictionary, string filePath);

        void UpdateGuidsForFlowServerObjects(ServerApplicationPackageFile newServerApplicationPackageFile, Guid newAppPackageId);

        void UpdateGuidsForFlowServerObjectsVersions(ServerApplicationPackageFile newServerApplicationPackageFile, Guid newAppPackageId);

        void UpdateGuidsForFolders(ServerApplicationPackageFile newServerApplicationPackageFile);

        void UpdateGuidsForMenus(ServerApplicationPackageFile newServerApplicationPackageFile);
    }
}
