/*
 * Turns an imported application package file into a copy with fresh identifiers, so it can live
 * next to the package it came from. CreateNewServerAppPackageFile gives new Guids to the package,
 * folders, flow server objects and versions, and records each old→new pair in GuidsDictionary.
 * Menus are then updated from that map. Finally, the .fso files in the import folder are rewritten
 * under new names with every mapped Guid replaced. The steps must run in a fixed order: each one
 * looks up identifiers that an earlier step put into the map.
 */
using System;
using System.Linq;
using ElbeRix.Framework.DotNet.Storage;
using System.Collections.Generic;
using System.Text;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageImportService : IApplicationPackageImportService
    {

        public ApplicationPackageImportService()
        {
            GuidsDictionary = new Dictionary<Guid, Guid>();
            FileManager = new FileManager();
        }

        /// <summary>
        /// Maps old identifiers to new ones for one CreateNewServerAppPackageFile run. It is
        /// cleared at the start of each run, and duplicate old keys make Add throw.
        /// </summary>
        public virtual Dictionary<Guid, Guid> GuidsDictionary { get; }
        /// <summary>
        /// Virtual, like GuidsDictionary, so a derived type can supply its own file access.
        /// </summary>
        public virtual IFileManager FileManager { get; }
        
        /// <summary>
        /// The file's ServerFolders must contain the package's folder; otherwise folderToMove is
        /// null and the next line throws NullReferenceException.
        /// </summary>
        public void CreateNewServerAppPackageFile(ServerApplicationPackageFile serverApplicationPackageFile, ServerApplicationPackageFile newServerApplicationPackageFile, string importFolderPath)
        {
            GuidsDictionary.Clear();
            var newAppPackageId = Guid.NewGuid();
            
            SharedFlowServerFolder folderToMove = serverApplicationPackageFile.ServerFolders.FirstOrDefault(x => x.Identifier == serverApplicationPackageFile.ServerApplicationPackage.FolderIdentifier);
            Guid oldParentIdentifier = folderToMove.ParentIdentifierOrEmptyGuid;
            // With the root's parent set to Empty, the parent remapping in UpdateGuidsForFolders
            // leaves it Empty. Without this, it would look up a parent outside the package and
            // MapKeyOrThrow would throw.
            folderToMove.ParentIdentifierOrEmptyGuid = Guid.Empty;
            
            // Mapping the package id lets the .fso text rewrite replace it as well.
            GuidsDictionary.Add(serverApplicationPackageFile.ServerApplicationPackage.Identifier, newAppPackageId);
            
            // This points the parameter at the source object, so every update below changes
            // serverApplicationPackageFile in place. The caller's second argument is not replaced,
            // because it is not passed by ref.
            newServerApplicationPackageFile = serverApplicationPackageFile;
            newServerApplicationPackageFile.ServerApplicationPackage.Identifier = newAppPackageId;

            // Order matters: folder ids first, then the package's folder id, then objects (which
            // need folder ids), then versions (which need object ids), then menus and files (which
            // use the complete map).
            UpdateGuidsForFolders(newServerApplicationPackageFile);
            UpdateServerApplicationPackageFolder(newServerApplicationPackageFile);
            UpdateGuidsForFlowServerObjects(newServerApplicationPackageFile, newAppPackageId);
            UpdateGuidsForFlowServerObjectsVersions(newServerApplicationPackageFile, newAppPackageId);
            UpdateGuidsForMenus(newServerApplicationPackageFile);
            SaveNewFsoFiles(importFolderPath);

            // The root is found again by its new identifier, and its original parent is restored
            // after the other remapping has finished.
            var folderToApplyParentDirectoryId = newServerApplicationPackageFile.ServerFolders.FirstOrDefault(x => x.Identifier == newServerApplicationPackageFile.ServerApplicationPackage.FolderIdentifier);
            folderToApplyParentDirectoryId.ParentIdentifierOrEmptyGuid = oldParentIdentifier;
        }

        /// <summary>
        /// Throws if the package's folder was not among the renamed ServerFolders.
        /// </summary>
        private void UpdateServerApplicationPackageFolder(ServerApplicationPackageFile serverApplicationPackageFile)
        {
            Guid folderId = serverApplicationPackageFile.ServerApplicationPackage.FolderIdentifier;
            serverApplicationPackageFile.ServerApplicationPackage.FolderIdentifier = MapKeyOrThrow(folderId);
        }

        internal void SaveNewFsoFiles(string importFolderPath)
        {
            var searchPattern = "*.fso";
            // The file rewrite uses short-guid forms of every mapped pair, alongside the full Guid
            // strings.
            var mappings = GuidsDictionary.ToDictionary(k => k.Key.ToShortGuid(), v => v.Value.ToShortGuid());
            
            var fsoFilesNames = FileManager.GetFilesFromPath(importFolderPath, searchPattern);
            // A null file list means there is nothing to rewrite.
            if(fsoFilesNames == null) 
            {
                return;
            }
            
            foreach(var fso in fsoFilesNames) 
            {
                // Each .fso file name must be the short-guid form of a mapped old id; any other
                // name makes the indexer throw KeyNotFoundException.
                var shortGuid = mappings[FileManager.GetFileNameWithoutExtension(fso)];
                var newPath = FileManager.GetFilePathWithNewName(fso, shortGuid);

                // The rewritten content is saved under the new short-guid name.
                var newFsoData = ReplaceAllGuidsInFileToMatchMappings(mappings, fso);
                FileManager.SaveFile(newFsoData, newPath);
            }
        }

        public string ReplaceAllGuidsInFileToMatchMappings(Dictionary<string, string> shortGuidsDictionary, string filePath)
        {
            var fso = new StringBuilder(FileManager.GetFileData(filePath));
            // Full Guids are replaced in Guid.ToString form from GuidsDictionary. Short forms come
            // from the parameter in a second pass.
            foreach (var kvp in GuidsDictionary)
            {
                fso.Replace(kvp.Key.ToString(), kvp.Value.ToString());
            }

            foreach (var kvp in shortGuidsDictionary)
            {
                fso.Replace(kvp.Key, kvp.Value);
            }

            return fso.ToString();
        }

        public void UpdateGuidsForMenus(ServerApplicationPackageFile newServerApplicationPackageFile)
        {
            foreach (var fmc in newServerApplicationPackageFile.Menus)
            {
                var oldFolderId = fmc.FolderIdentifier;

                // An old folder id missing from the map gives the default pair, so newFolderId
                // becomes Guid.Empty.
                var newFolderId = GuidsDictionary.SingleOrDefault(x => x.Key == oldFolderId).Value;

                fmc.UpdateMenuConfigurationsWithNewIds(newFolderId, GuidsDictionary);
            }
        }

        public void UpdateGuidsForFlowServerObjectsVersions(ServerApplicationPackageFile newServerApplicationPackageFile, Guid newAppPackageId)
        {
            foreach (var appVers in newServerApplicationPackageFile.FlowServerObjectsVersions)
            {
                var newVersionId = Guid.NewGuid();
                // Throws unless the version's object was already renamed by
                // UpdateGuidsForFlowServerObjects.
                var newFsoId = MapKeyOrThrow(appVers.ServerObjectIdentifier);

                GuidsDictionary.Add(appVers.VersionIdentifier, newVersionId);

                appVers.VersionIdentifier = newVersionId;
                appVers.ServerObjectIdentifier = newFsoId;
            }


            // This pass is separate because a source version may appear later in the list. Only
            // after the first loop are all version ids mapped. An unmapped source becomes
            // Guid.Empty.
            foreach (var fsoVersion in newServerApplicationPackageFile.FlowServerObjectsVersions)
            {
                if (fsoVersion.SourceVersionIdentityOrEmpty != Guid.Empty)
                {
                    var newVersionId = GuidsDictionary.FirstOrDefault(k => k.Key == fsoVersion.SourceVersionIdentityOrEmpty).Value;

                    fsoVersion.SourceVersionIdentityOrEmpty = newVersionId;
                }
            }
        }

        public void UpdateGuidsForFlowServerObjects(ServerApplicationPackageFile newServerApplicationPackageFile,
            Guid newAppPackageId)
        {
            foreach (var fso in newServerApplicationPackageFile.FlowServerObjects)
            {
                var newGuid = Guid.NewGuid();
                GuidsDictionary.Add(fso.Identifier, newGuid);

                fso.ApplicationPackageId = newAppPackageId;
                fso.Identifier = newGuid;
                
                var folderId = fso.Metadata.FolderIdentifier;
                // Objects must sit in folders that were exported; otherwise MapKeyOrThrow throws.
                fso.Metadata.FolderIdentifier = MapKeyOrThrow(folderId);
            }
        }

        public void UpdateGuidsForFolders(ServerApplicationPackageFile newServerApplicationPackageFile)
        {
            foreach (var flowServerFolder in newServerApplicationPackageFile.ServerFolders)
            {
                var newGuid = Guid.NewGuid();
                GuidsDictionary.Add(flowServerFolder.Identifier, newGuid);
                
                // The package-folder record follows its server folder to the new id.
                if(flowServerFolder.Identifier == newServerApplicationPackageFile.ApplicationPackageFolder.FolderIdentifier)
                {
                    newServerApplicationPackageFile.ApplicationPackageFolder.FolderIdentifier = newGuid;
                }

                flowServerFolder.Identifier = newGuid;
            }

            foreach (var serverFolder in newServerApplicationPackageFile.ServerFolders)
            {
                var key = serverFolder.Identifier;
                if (key != newServerApplicationPackageFile.ServerApplicationPackage?.FolderIdentifier)
                {
                    // Empty parents stay Empty. Any other parent must be one of the exported
                    // folders, or MapKeyOrThrow throws.
                    serverFolder.ParentIdentifierOrEmptyGuid = serverFolder.ParentIdentifierOrEmptyGuid == Guid.Empty ? Guid.Empty : MapKeyOrThrow(serverFolder.ParentIdentifierOrEmptyGuid);
                }
            }
        }

        /// <summary>
        /// Returns the new id for oldKey, or throws a plain Exception naming the unmapped key.
        /// </summary>
        private Guid MapKeyOrThrow(Guid oldKey)
        {
            if (GuidsDictionary.ContainsKey(oldKey))
                return GuidsDictionary[oldKey];
          
            throw new Exception(
                $"CreateNewServerAppPackage: unable to find map for key: {oldKey}");
        }
    }
}
