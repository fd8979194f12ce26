/*
 * Imports an application package archive. The archive is unpacked into a scratch folder and its
 * description file is read. When the ID already exists, the user chooses to overwrite or create a
 * new package, and connectors may be mapped on a form. The rewritten files are then zipped again
 * and streamed to the server. GetImportApplicationPackageTaskOrNull drives this order on a
 * background task, and the scratch folder owned by the file service is the state shared between
 * the steps.
 */
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Forms.ConnectorsMapping;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Services.ApplicationPackage
{
    public class ApplicationPackageImportService
    {
        /// <summary>
        /// Used only to reach the UI executor that owns and runs the connector mapping dialog.
        /// </summary>
        private IProgressService ProgressService { get; }

        /// <summary>
        /// The helper services are created in the constructor and exposed as virtual properties, so
        /// a subclass can supply others.
        /// </summary>
        public virtual ApplicationPackageStudioFileService FileService { get; }
        public virtual CanvasItemConnectorMappingsService ConnectorMappingsService { get; }
        public virtual DataContainerService ContainerService { get; }
        public virtual ApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }

        public ApplicationPackageImportService(IProgressService progressService)
        {
            ProgressService = progressService;
            FileService = new ApplicationPackageStudioFileService();
            ConnectorMappingsService = new CanvasItemConnectorMappingsService();
            ContainerService = new DataContainerService();

            ApplicationPackagePresenter = new ApplicationPackageConfigurationPresenter();
        }

        public async Task<bool> GetImportApplicationPackageTaskOrNull(string importFilePath, Guid importFolderIdOrEmpty)
        {
            // The whole workflow runs on a thread pool task, and the caller awaits only the final
            // server result.
            return await Task.Run(async () =>
            {
                //Clean import path
                FileService.CleanImportPath();

                //Get import file paths
                var importUpdatedFilePath = FileService.GetImportUpdatedFilePath();

                //Unzip application package file
                var zipEntriesInfo = FileService.UnzipAndGetZipEntriesInfo(importFilePath);

                //Deserialize application package file
                var sharedApplicationPackageFile = FileService.GetApplicationPackageFile(zipEntriesInfo.ServerApplicationPackageFilePath);

                //Check package already exists
                var appPackageId = sharedApplicationPackageFile?.ServerApplicationPackage?.Identifier ?? Guid.Empty;
                // A missing package or ID gives Guid.Empty and a generic display name, so the
                // existence check then looks up the empty Guid.
                var appPackageName = sharedApplicationPackageFile?.ServerApplicationPackage?.Name ?? "Application Package";
                var createNewPackage = false;
                // The dialog opens only when the ID is already present in the session; otherwise
                // createNewPackage stays false.
                if (ApplicationPackageAlreadyExists(appPackageId))
                {
                    var overwriteApplicationPackageForm = new OverwriteApplicationPackageForm();

                    overwriteApplicationPackageForm.AppPackageExistsLabel.Text = $"Application package ID ({appPackageName}) already exists.";
                    // For a locked package the create-new button is disabled, so the user can only
                    // replace the existing package or cancel.
                    if(sharedApplicationPackageFile.ServerApplicationPackage.Locked)
                    {
                        overwriteApplicationPackageForm.AppPackageExistsLabel.Text = $"Application package ID ({appPackageName}) already exists and is locked.";
                        overwriteApplicationPackageForm.CreateOrOverwriteNewPackageLabel.Text = "Do you want to replace the existing package?";
                        overwriteApplicationPackageForm.CreateNewPackageBtn.Enabled = false;
                    }

                    var formResult = overwriteApplicationPackageForm.ShowDialog();
                    // Retry means import as a new package and Cancel stops the import. Any other
                    // result continues with createNewPackage false, which is the path offered for
                    // replacing the existing package.
                    if (formResult == DialogResult.Retry)
                    {
                        createNewPackage = true;
                    }
                    else if (formResult == DialogResult.Cancel)
                    {
                        // On cancel, the extracted files are still zipped to the updated path, but
                        // nothing is sent and the method returns false.
                        FileService.ZipUpdatedFiles(importUpdatedFilePath);
                        return false;
                    }
                }

                //Update application package zip entries
                UpdateZipEntries(importFilePath, importUpdatedFilePath, importFolderIdOrEmpty, zipEntriesInfo, sharedApplicationPackageFile);

                //Import package server-side
                bool serverCallResult = false;
                // The using block closes the stream before CleanImportPath deletes the folder that
                // holds this file.
                using (var importPackageStream = new FileStream(importUpdatedFilePath, FileMode.Open))
                {
                    serverCallResult = await ImportPackageToServer(importPackageStream, createNewPackage);
                }

                //Clean paths
                FileService.CleanImportPath();

                // True only when the server reported a non-null true result.
                return serverCallResult;
            });
        }

        private bool ApplicationPackageAlreadyExists(Guid appPackageId)
        {
            return ApplicationPackagePresenter.ApplicationPackageExistInSession(appPackageId);
        }

        private static async Task<bool> ImportPackageToServer(Stream stream, bool createNewPackage)
        {
            // A fresh presenter performs the upload. The presenter supplies the target stream, and
            // the callback copies the rebuilt archive into it.
            var importPackageResult = await new ApplicationPackageConfigurationPresenter().ImportPackage(async s =>
            {
                await stream.CopyToAsync(s);
            }, createNewPackage: createNewPackage);

            // A null result counts as failure.
            return importPackageResult.HasValue && importPackageResult.Value;
        }

        private void UpdateZipEntries(string importFilePath, string importUpdatedFilePath, Guid importFolderIdOrEmpty,
            ApplicationPackageZipEntriesInfo zipEntriesInfo, ServerApplicationPackageFile sharedApplicationPackageFile)
        {
            try
            {
                // The filtered copy replaces the argument, so from here on only the selected fso
                // entries are mapped and rewritten. Other extracted fso files stay on disk
                // unchanged and still end up in the archive.
                zipEntriesInfo = PrepareFsoFilesForConnectorsMapping(sharedApplicationPackageFile, zipEntriesInfo);
                MapConnectorsFromZipEntries(sharedApplicationPackageFile, zipEntriesInfo);
                UpdateApplicationPackageFolderParent(sharedApplicationPackageFile, importFolderIdOrEmpty);
            }
            catch (Exception ex)
            {
                // Any failure in these three steps surfaces as a plain Exception with the inner
                // message prefixed.
                throw new Exception("Update application package zip entries exception: " + ex.Message);
            }

            //Write updated files
            FileService.UpdateZipEntriesFiles(sharedApplicationPackageFile, zipEntriesInfo);

            //Zip updated files
            FileService.ZipUpdatedFiles(importUpdatedFilePath);
        }

        /// <summary>
        /// Get only the fsos that are contained in the application package and
        /// read their content for connector mapping.
        /// </summary>
        protected ApplicationPackageZipEntriesInfo PrepareFsoFilesForConnectorsMapping
        (
            ServerApplicationPackageFile sharedApplicationPackageFile,
            ApplicationPackageZipEntriesInfo zipEntriesInfo
        )
        {
            // Null input yields null, and MapConnectorsFromZipEntries then returns without
            // mapping.
            if (zipEntriesInfo == null || sharedApplicationPackageFile == null)
            {
                return null;
            }

            // Only the description file path is carried over; FsoFileInfos starts empty and is
            // filled below.
            var preparedZipEntriesInfo = new ApplicationPackageZipEntriesInfo
            {
                ServerApplicationPackageFilePath = zipEntriesInfo.ServerApplicationPackageFilePath
            };

            // A missing VersionsOutOfApplicationPackage list is treated as empty, which selects no
            // fso entries at all.
            var versionIdsInApplicationPackage = sharedApplicationPackageFile.VersionsOutOfApplicationPackage ?? new List<Guid>();

            foreach (var fsoFileInfo in zipEntriesInfo.FsoFileInfos)
            {
                // An entry is kept when its version ID appears in VersionsOutOfApplicationPackage.
                // Only kept entries have their file text loaded into Data, and they keep their
                // original order.
                if (versionIdsInApplicationPackage.Contains(fsoFileInfo.VersionId))
                {
                    preparedZipEntriesInfo.FsoFileInfos.Add(new ApplicationPackageFsoFileInfo
                    {
                        VersionId = fsoFileInfo.VersionId,
                        FilePath = fsoFileInfo.FilePath,
                        Data = FileService.ReadFsoFileData(fsoFileInfo.FilePath)
                    });
                }
            }

            return preparedZipEntriesInfo;
        }

        protected void MapConnectorsFromZipEntries(ServerApplicationPackageFile sharedApplicationPackageFile,
            ApplicationPackageZipEntriesInfo zipEntriesInfo)
        {
            if (sharedApplicationPackageFile == null || zipEntriesInfo == null)
            {
                return;
            }

            // The fso texts are turned into data containers and then into canvas items, from which
            // the machine steps needing connector mappings are found.
            var fsoFilesInfo = zipEntriesInfo.FsoFileInfos.Select(f => f.Data);
            List<Data.Container> containers = ContainerService.GetContainers(fsoFilesInfo);
            var canvasItems = ContainerService.GetItems(containers);

            var stepConfigurations = ConnectorMappingsService.GetMachineStepConfigurationsRequiredConnectorsMappings(canvasItems, ApplicationPackagePresenter.EnvironmentConnectorProvider);
            var mapConnectorsResult = MapConnectorsFromStepConfigs(sharedApplicationPackageFile, stepConfigurations);
            // When nothing was mapped, or the dialog was skipped, the fso data stays as read and
            // nothing is written back here.
            if (!mapConnectorsResult)
            {
                return;
            }

            var fsoFilesInfos = ContainerService.GetDatas(containers);
            // Containers are paired with fso entries by position, so GetDatas must return them in
            // the same order as FsoFileInfos. Results beyond the length of that list are ignored.
            for (var i = 0; i < fsoFilesInfos.Count; i++)
            {
                if (i < zipEntriesInfo.FsoFileInfos.Count)
                {
                    zipEntriesInfo.FsoFileInfos[i].Data = fsoFilesInfos[i];
                }
            }
        }

        protected virtual bool MapConnectorsFromStepConfigs(ServerApplicationPackageFile sharedApplicationPackageFile,
            List<MachineStepConfiguration> stepConfigurations)
        {
            // Without a package description there is nowhere to record mappings, so no mapping is
            // attempted.
            if (sharedApplicationPackageFile == null)
            {
                return false;
            }

            stepConfigurations = stepConfigurations ?? new List<MachineStepConfiguration>();
            var applicationPackageConnectors = sharedApplicationPackageFile.ServerApplicationPackage?.ConnectorConfigurations ?? new List<SharedApplicationPackageConnector>();
            var tabsConnectorInfos = sharedApplicationPackageFile.PortalTabsConnectorInfos ?? new List<Server.DC.ApplicationPackage.ServerPortalTabConnectorInfo>();

            // The dialog is skipped only when the steps, the package connectors and the portal tab
            // connector infos are all empty.
            if (!stepConfigurations.Any()
                && !applicationPackageConnectors.Any()
                && !tabsConnectorInfos.Any())
            {
                return false;
            }

            return MapConnectorsOnForm(sharedApplicationPackageFile, stepConfigurations, applicationPackageConnectors, tabsConnectorInfos);
        }

        protected virtual bool MapConnectorsOnForm(ServerApplicationPackageFile sharedApplicationPackageFile, List<MachineStepConfiguration> stepConfigurations,
            List<SharedApplicationPackageConnector> applicationPackageConnectors, List<Server.DC.ApplicationPackage.ServerPortalTabConnectorInfo> tabsConnectorInfos)
        {
            // The flag is set inside the delegate, so the return value relies on Invoke having run
            // the delegate before it returns.
            var connectorsMapped = false;

            //Map connectors to step configurations on ApplicationPackageConnectorsMappingForm
            ProgressService.Executor.Invoke(new Action(() =>
            {
                try
                {
                    using (var form = new ApplicationPackageConnectorsMappingForm())
                    {
                        // The cancel button reads Skip. Skipping leaves connectorsMapped false,
                        // and the import continues without mappings.
                        form.SetCancelText("Skip");

                        // Bind is async, so it runs on a pool thread and is waited on; this
                        // ensures the form is filled before it is shown.
                        Task.Run(async () =>
                        {
                            await form.Bind(applicationPackageConnectors, stepConfigurations, tabsConnectorInfos);
                        }).GetAwaiter().GetResult();


                        var dr = form.ShowDialog(ProgressService.Executor);
                        if (dr != DialogResult.OK)
                        {
                            return;
                        }

                        // The chosen mappings are stored on the package description, which
                        // UpdateZipEntriesFiles later writes back into the archive.
                        sharedApplicationPackageFile.ImportConnectorsMapping = form.ApplyMappings();
                        connectorsMapped = true;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised inside the delegate are rethrown as a plain Exception with
                    // the message prefixed.
                    throw new Exception("Connectors mapping exception: " + ex.Message);
                }
            }));

            return connectorsMapped;
        }

        private static void UpdateApplicationPackageFolderParent(ServerApplicationPackageFile sharedApplicationPackageFile, Guid importFolderIdOrEmpty)
        {
            // Finds the folder whose Identifier equals the package's FolderIdentifier and
            // reparents it under the chosen import folder, or under an empty Guid when none was
            // given. When no folder matches, nothing changes.
            var sharedApplicationPackageFolder = sharedApplicationPackageFile
                ?.ServerFolders
                ?.FirstOrDefault(f => sharedApplicationPackageFile.ServerApplicationPackage.FolderIdentifier == f.Identifier);

            if (sharedApplicationPackageFolder != null)
            {
                sharedApplicationPackageFolder.ParentIdentifierOrEmptyGuid = importFolderIdOrEmpty;
            }
        }
    }
}
