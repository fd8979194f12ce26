/*
 * Exports the folder subtree that belongs to an application package into a package file, and saves
 * package folders back as server folders on import. It also reads package folder records merged
 * with server folder data. Server folders are read and written through _flowServerObjectSource.
 * Package records come from _applicationPackageSource. ExportFlowServerFolders detaches the
 * package's root folder from its parent so the exported tree stands alone. ImportFlowServerFolders
 * saves whatever folder list an export produced.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageFolderService : IApplicationPackageFolderService
    {
        /// <summary>
        /// Holds the flow server folders: read here when exporting and listing, written when saving
        /// or importing.
        /// </summary>
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        /// <summary>
        /// Holds the application package records and the package-folder records that point at
        /// server folders.
        /// </summary>
        private readonly IApplicationPackageSource _applicationPackageSource;

        public ApplicationPackageFolderService(IFlowServerObjectSource flowServerObjectSource,
            IApplicationPackageSource applicationPackageSource)
        {
            _flowServerObjectSource = flowServerObjectSource;
            _applicationPackageSource = applicationPackageSource;
        }

        public FlowServerFailure ExportFlowServerFolders(ServerApplicationPackageFile applicationPackageFile, Guid applicationPackageId)
        {
            var serverFolders = _flowServerObjectSource.GetFlowServerFolders(false);

            // A missing package stops the export before any folders are collected; no folders are
            // written to the file in that case.
            var applicationPackageFolder = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageId);
            if(applicationPackageFolder == null) 
            {
                return ServerFailure.ApplicationPackageFolderAlreadyDeleted();
            }

            // Collects the package folder and all of its descendants.
            var resultFolders = new List<ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerFolder>();
            var moreFoldersExist = true;
            // Each pass adds folders not yet collected that are the package folder, its direct
            // children, or children of any already collected folder. ToList runs before AddRange,
            // so one pass never sees folders it added itself. Example: R has child A, and A has
            // child B. Pass 1 adds R and A. Pass 2 adds B. Pass 3 finds nothing and the loop ends.
            // A tree N levels deep takes about N passes.
            while(moreFoldersExist) 
            {
                var foundFolders = serverFolders
                    .Where(f => 
                        resultFolders.All(r => f.Identifier != r.Identifier) &&
                        (f.Identifier == applicationPackageFolder.FolderIdentifier 
                        || f.ParentIdentifierOrEmptyGuid == applicationPackageFolder.FolderIdentifier
                        || resultFolders.Any(r => f.ParentIdentifierOrEmptyGuid == r.Identifier))
                    )
                    .ToList();
                
                if (foundFolders.Count == 0) 
                {
                    moreFoldersExist = false;
                } 
                else 
                {
                    resultFolders.AddRange(foundFolders);
                }
            }

            // The exported root is taken from the file's own package FolderIdentifier, not from
            // the looked-up package record.
            var parentFolder = resultFolders.FirstOrDefault(x => x.Identifier == applicationPackageFile.ServerApplicationPackage.FolderIdentifier);
            // Clearing the root's parent makes it top level inside the export, because its real
            // parent is not part of the collected set.
            if(parentFolder != null)
            {
                parentFolder.ParentIdentifierOrEmptyGuid = Guid.Empty;
            }
            
            applicationPackageFile.ServerFolders = resultFolders;

            // A null return signals success to the caller.
            return null;
        }

        /// <summary>
        /// Copies only identifier, name, parent and subscription link into a server folder and
        /// saves it. The shown code returns true in every case that does not throw.
        /// </summary>
        public bool SaveApplicationPackageFolder(ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedApplicationPackageFolder appPackFolder)
        {
            var applicationPackageId = appPackFolder.ApplicationPackageIdentifier;

            var folder = new ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerFolder
            {
                Identifier = appPackFolder.FolderIdentifier,
                Name = appPackFolder.Name,
                ParentIdentifierOrEmptyGuid = appPackFolder.ParentIdentifierOrEmptyGuid,
                SubscriptionLinkOrNull = appPackFolder.SubscriptionLinkOrNull,
            };
                
            _flowServerObjectSource.SaveFlowServerFolder(folder);

            return true;
        }

        public List<ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedApplicationPackageFolder> GetApplicationPackageFolders()
        {
            var serverFolders = new List<ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerFolder>();
            // Server folders are only queried when at least one package-folder record exists, so
            // no lookup runs with an empty identifier list.
            var applicationPackageFolders = _applicationPackageSource.GetApplicationPackageFolders().ToList();
            if(applicationPackageFolders.Any())
            {
                serverFolders = _flowServerObjectSource.GetApplicationPackageFolders(applicationPackageFolders.Select(x => x.FolderIdentifier).ToList());
            }
            
            // If either side is empty the result is an empty list, so a caller never gets a
            // package folder without server data merged in.
            if(!applicationPackageFolders.Any() || !serverFolders.Any())
            {
                return new List<ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedApplicationPackageFolder>();
            }

            // Each package folder takes its properties from the server folder with the same
            // identifier. First throws InvalidOperationException if any package folder has no
            // match among the returned server folders.
            applicationPackageFolders.ForEach(appFold => appFold.SetFolderProperties(serverFolders.First(f => appFold.FolderIdentifier == f.Identifier)));

            return applicationPackageFolders;
        }

        public void ImportFlowServerFolders(ServerApplicationPackageFile sharedApplicationPackageFile)
        {
            // A null file or a null folder list falls back to an empty list, so nothing is saved.
            // Otherwise folders are saved in list order.
            foreach (var serverFolder in sharedApplicationPackageFile?.ServerFolders ?? new List<ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerFolder>())
            {
                _flowServerObjectSource.SaveFlowServerFolder(serverFolder);
            }
        }

        public ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedApplicationPackageFolder GetApplicationPackageFolderById(ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerFolder folder)
        {
            return _applicationPackageSource.GetApplicationPackageFolderByFolderId(folder);
        }
    }
}
