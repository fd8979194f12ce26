/*
 * Serves application-package requests for the flow server. It reads and saves package records with
 * their role groups, properties, portal tabs and connectors, locks or unlocks packages by
 * encryption, and exports or imports whole packages as files. Most work is handed to injected
 * services and two data sources. Most handlers here load the package, change one part and write
 * the whole record back through InsertOrReplaceApplicationPackage. Most writes, and some reads,
 * run inside a process-wide single-slot semaphore so these read-modify-write steps do not
 * interleave. Export gathers folders, portal tabs, flow server objects and menus into one package
 * file; import reverses this from an extracted temporary folder.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    /// <summary>
    /// Uses a primary constructor, and each injected dependency is copied into a readonly field of
    /// the same name. It implements the package API for ServerSitting callers and also the gateway
    /// interface. The class keeps no per-request state of its own, so its handlers share only the
    /// static semaphore and whatever the data sources hold.
    /// </summary>
    public class ApplicationPackageServer(IApplicationPackageFolderService applicationPackageFolderService,
                                          IApplicationPackageEncryptionService packageEncrypter,
                                          IApplicationPackageFileService applicationPackageFileService,
                                          IApplicationPackagePortalTabsService applicationPackagePortalTabsService,
                                          IApplicationPackageMenuService applicationPackageMenuService,
                                          IApplicationPackageWorkflowService applicationPackageWorkflowService,
                                          IApplicationPackageConnectorService applicationPackageConnectorService,
                                          IApplicationPackageService applicationPackageService,
                                          IApplicationPackageUserDetailsService applicationPackageUserDetailsService,
                                          IApplicationPackageImportService applicationPackageImportService,
                                          IApplicationPackageSource applicationPackageSource,
                                          IMenuConfigurationSource menuConfigurationSource,
                                          IFlowServerObjectSource flowServerObjectSource)
        : IApplicationPackageServer<Server.DC.ServerSitting>, IFlowServerGateway
    {
        private readonly IApplicationPackageWorkflowService _applicationPackageWorkflowService = applicationPackageWorkflowService;
        private readonly IApplicationPackageConnectorService _applicationPackageConnectorService = applicationPackageConnectorService;
        private readonly IApplicationPackageUserDetailsService _applicationPackageUserDetailsService = applicationPackageUserDetailsService;
        private readonly IApplicationPackageService _applicationPackageService = applicationPackageService;
        private readonly IApplicationPackageFolderService _applicationPackageFolderService = applicationPackageFolderService;
        private readonly IApplicationPackageImportService _applicationPackageImportService = applicationPackageImportService;
        private readonly IApplicationPackageSource _applicationPackageSource = applicationPackageSource;
        private readonly IMenuConfigurationSource _menuConfigurationSource = menuConfigurationSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource = flowServerObjectSource;
        private readonly IApplicationPackageEncryptionService _packageEncrypter = packageEncrypter;
        private readonly IApplicationPackageFileService _applicationPackageFileService = applicationPackageFileService;
        private readonly IApplicationPackagePortalTabsService _applicationPackagePortalTabsService = applicationPackagePortalTabsService;
        private readonly IApplicationPackageMenuService _applicationPackageMenuService = applicationPackageMenuService;

        /// <summary>
        /// Static, so every instance of this class in the process shares one gate. With an initial
        /// and maximum count of 1, at most one wrapped operation runs at a time, across all
        /// callers. The gate is not reentrant: a delegate that already holds it and calls another
        /// locked method (for example SaveApplicationPackageConfiguration) would wait forever for
        /// itself.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Awaits the shared gate, runs the delegate and returns its result. Most callers pass
        /// delegates that complete synchronously through Task.FromResult, so the lock mainly spans
        /// the data-source calls inside them.
        /// </summary>
        private async Task<T> LockAndExecute<T>(Func<Task<T>> func)
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                // Awaiting inside the try keeps the slot held until the delegate's task has
                // finished, not just until it returns a task.
                return await func();
            }
            finally
            {
                // Release sits in finally, so a throwing delegate still frees the slot. Without
                // it, one failure would block every later locked call.
                _semaphore.Release();
            }
        }

        /// <summary>
        /// ValueTask overload of the same gate, for delegates that return nothing. It is used only
        /// by SaveApplicationPackageConfiguration.
        /// </summary>
        private async ValueTask LockAndExecute(Func<ValueTask> func)
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                await func();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Get all the saved application packages
        /// </summary>
        /// <param name="sitting"> Sitting details</param>
        /// <returns>A list of application packages</returns>
        public Task<FlowServerResponse<List<SharedApplicationPackageBasic>>> GetApplicationPackageBasicCollection(Server.DC.ServerSitting sitting)
        {
            // Projects every stored package to its basic fields and takes no lock. Role groups,
            // properties, tabs and connectors are left out of the result.
            return Task.FromResult<FlowServerResponse<List<SharedApplicationPackageBasic>>>(_applicationPackageSource.GetApplicationPackages()
                .Select(p => new SharedApplicationPackageBasic
                {
                    Identifier = p.Identifier,
                    FolderIdentifier = p.FolderIdentifier,
                    Locked = p.Locked,
                    Name = p.Name,
                    MetaData = p.MetaData
                })
                .ToList());
        }

        /// <summary>
        /// Get application package by a provided id
        /// </summary>
        /// <param name="appPackId">application package id</param>
        /// <param name="sitting">sitting</param>
        /// <returns>an application package</returns>
        public Task<FlowServerResponse<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollectionById(Guid appPackId, Server.DC.ServerSitting sitting)
        {
            var appPack = _applicationPackageSource.GetApplicationPackageOrNull(appPackId);

            // An unknown id is not reported as a failure. The caller gets a
            // SharedApplicationPackageBasic with every property at its default, so it must check
            // the returned fields to see whether anything was found.
            if (appPack == null)
            {
                return Task.FromResult<FlowServerResponse<SharedApplicationPackageBasic>>(new SharedApplicationPackageBasic());
            }

            return Task.FromResult<FlowServerResponse<SharedApplicationPackageBasic>>(new SharedApplicationPackageBasic
            {
                Identifier = appPack.Identifier,
                FolderIdentifier = appPack.FolderIdentifier,
                Locked = appPack.Locked,
                Name = appPack.Name,
                MetaData = appPack.MetaData
            });
        }

        /// <summary>
        /// Saves the basic properties of the application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="sharedApplicationPackageBasic">The basic properties of the package that need to be saved</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageBasic(Server.DC.ServerSitting sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic)
        {
            // Upsert under the gate. If no package has the given identifier, a fresh
            // ServerApplicationPackage is created and takes the caller's identifier.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(sharedApplicationPackageBasic.Identifier) ?? new ServerApplicationPackage();

                // Only identifier, folder, name and metadata are copied. Locked is not taken from
                // the input, so an existing package keeps its lock flag and a new one keeps the
                // default. Role groups, properties, tabs and connectors of an existing record also
                // survive the save.
                appPack.Identifier = sharedApplicationPackageBasic.Identifier;
                appPack.FolderIdentifier = sharedApplicationPackageBasic.FolderIdentifier;
                appPack.Name = sharedApplicationPackageBasic.Name;
                appPack.MetaData = sharedApplicationPackageBasic.MetaData;

                _applicationPackageSource.InsertOrReplaceApplicationPackage(appPack);
                // The bool is turned into the response through an implicit conversion to
                // FlowServerResponse, which the explicit generic argument requires. The same
                // pattern returns success in the other handlers.
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        /// <summary>
        /// Removed an existing application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageIdentifier"> ID of the application package that needs to be deleted</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> RemoveApplicationPackage(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier)
        {
            return LockAndExecute(() =>
            {
                // The package's folder is looked up first, so its folder identifier is still known
                // once the package record is gone.
                var packageFolder = _applicationPackageSource.GetApplicationPackageFolderByApplicationPackageId(applicationPackageIdentifier);
                _applicationPackageSource.DeleteApplicationPackage(applicationPackageIdentifier);
                var foldersToDelete = new List<SharedFlowServerFolder>()
                {
                    new()
                    {
                        Identifier = packageFolder.FolderIdentifier
                    }
                };
                // After the package record is removed, its folder is deleted as a flow server
                // object. Only the identifier is filled in on the folder descriptor passed for
                // deletion.
                _flowServerObjectSource.DeleteFlowServerFolders(foldersToDelete);

                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        /// <summary>
        /// Get the application package basic properties and it's configuration
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageIdentifier">ID of the application package we want to get</param>
        /// <returns></returns>
        public Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageConfiguration(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier)
        {
            // Delegates the assembly of the full configuration to the package service. A null
            // result is reported as ApplicationPackageAlreadyDeleted rather than as an empty
            // configuration.
            var result = _applicationPackageService.GetApplicationPackageConfigurationOrNull(sitting, applicationPackageIdentifier);
            if (result == null)
            {
                return Task.FromResult<FlowServerResponse<SharedApplicationPackageConfiguration>>(new FlowServerResponse<SharedApplicationPackageConfiguration>(ServerFailure.ApplicationPackageAlreadyDeleted()));
            }

            return Task.FromResult<FlowServerResponse<SharedApplicationPackageConfiguration>>(new FlowServerResponse<SharedApplicationPackageConfiguration>(result));
        }

        /// <summary>
        /// Saves the role groups of an application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageIdentifier"> id of the application package for which we need to save the roles</param>
        /// <param name="roleGroups"> the roles that need to be saved</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageRoleGroups(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier, List<Communication.DC.Administration.SharedRoleTree> roleGroups)
        {
            // Same read-modify-write shape as the other Save handlers: load under the gate,
            // replace one list wholesale, write the whole record back. Lists are not merged, so
            // sending an empty list clears all role groups.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageIdentifier);
                // A missing package gives ApplicationPackageAlreadyDeleted and nothing is written.
                if (appPack == null)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted()));
                }

                appPack.RoleGroups = roleGroups;
                _applicationPackageSource.InsertOrReplaceApplicationPackage(appPack);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        /// <summary>
        /// Saves the custom properties of an application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageIdentifier"> id of the application package for which we need to save the properites</param>
        /// <param name="properties">the properties that need to be saved</param>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageProperties(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier, List<Communication.DC.Administration.SharedCustomProperty> properties)
        {
            // Replaces the whole custom-property list of the package. A missing package yields
            // ApplicationPackageAlreadyDeleted.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageIdentifier);
                if (appPack == null)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted()));
                }

                appPack.Properties = properties;
                _applicationPackageSource.InsertOrReplaceApplicationPackage(appPack);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        /// <summary>
        /// Stores the list of portal tab codes on the package, replacing any previous list. It has
        /// the same missing-package handling as the other Save handlers.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackagePortalTabs(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier, List<Guid> portalTabsCodes)
        {
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageIdentifier);

                if (appPack == null)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted()));
                }

                appPack.PortalTabsCodes = portalTabsCodes;
                _applicationPackageSource.InsertOrReplaceApplicationPackage(appPack);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        public Task<FlowServerResponse<IEnumerable<TabBaseViewModel>>> GetPortalTabs(Server.DC.ServerSitting sitting)
        {
            // Reads tabs through the portal tabs service without taking the gate.
            var portalTabs = _applicationPackagePortalTabsService.GetPortalTabs(sitting);

            return Task.FromResult(new FlowServerResponse<IEnumerable<TabBaseViewModel>>(portalTabs));
        }

        /// <summary>
        /// Builds a string of the given length from 36 characters, A to Z and 0 to 9, using a
        /// cryptographic random generator one byte at a time.
        /// </summary>
        private static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var result = new char[length];
            using (var random = RandomNumberGenerator.Create())
            {
                var buffer = new byte[1];
                for (var i = 0; i < length; i++)
                {
                    do
                    {
                        random.GetBytes(buffer);
                    }
                    while (buffer[0] >= 252);

                    // Example: byte 40 gives 40 % 36 = 4, which is 'E'. Byte 7 gives 'H', and byte
                    // 250 gives 250 % 36 = 34, which is '8'.
                    result[i] = chars[buffer[0] % chars.Length];
                }
            }

            return new string(result);
        }

        /// <summary>
        /// Sets the application package lock status (locked or unlocked)
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageId"> the id of the application package which lock status we need to change</param>
        /// <param name="sharedApplicationPackageLockDetails">the required details to lock or unlock the application package</param>
        /// <returns></returns>
        public async Task<FlowServerResponse<bool?>> SetPackageLockStatus(Server.DC.ServerSitting sitting, Guid applicationPackageId, SharedApplicationPackageLockDetails sharedApplicationPackageLockDetails)
        {
            var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageId)!;

            if (appPack == null)
            {
                return new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted());
            }

            // A fresh, empty ExportViewModel is used here, unlike ExportPackage, which asks the
            // portal tabs service for one. So the version identifiers come from an unpopulated
            // tabs model.
            var exportedPortalTabs = new ExportViewModel();

            var appPackFile = new ServerApplicationPackageFile
            {
                ServerApplicationPackage = appPack,
                PortalTabsJson = exportedPortalTabs?.Value
            };

            // Folder export writes into appPackFile. A non-null result is an error and ends the
            // operation before any encryption work.
            var err = _applicationPackageFolderService.ExportFlowServerFolders(appPackFile, applicationPackageId);

            if (err != null)
            {
                return new FlowServerResponse<bool?>(err);
            }

            // Adds flow server objects and menus to the file. FlowServerObjectsVersions is read
            // only after this call, so it reflects what this step adds.
            PopulateApplicationPackageFile(appPack, exportedPortalTabs!, appPackFile);

            const string symmetricKey = "<master-encryption-key>";
            string randomString = RandomString(10);
            var fsoVersions = appPackFile.FlowServerObjectsVersions.Select(v => v.VersionIdentifier).ToList();

            FlowServerResponse<bool?> applicationPackageResult = null!;

            // LockStatus true encrypts, passing the constant key, the caller's key and a new
            // 10-character random string. False decrypts with the caller's master key and key
            // instead. Both calls also receive the two data sources, so the encryption service
            // does its own reads and writes.
            if (sharedApplicationPackageLockDetails.LockStatus)
            {
                applicationPackageResult = await _packageEncrypter.EncryptApplicationPackage(_applicationPackageSource, _flowServerObjectSource, appPack!, symmetricKey, sharedApplicationPackageLockDetails.Key, randomString, fsoVersions);
            }
            else
            {
                applicationPackageResult = await _packageEncrypter.DecryptApplicationPackage(_applicationPackageSource, _flowServerObjectSource, appPack!, sharedApplicationPackageLockDetails.MasterKey, sharedApplicationPackageLockDetails.Key, fsoVersions);
            }

            return applicationPackageResult;
        }

        /// <summary>
        /// Exports an application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageFolderId">the application package which we want to export</param>
        /// <param name="streamIoOperation">stream operation</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> ExportPackage(Server.DC.ServerSitting sitting, Guid applicationPackageFolderId, Action<Stream> streamIoOperation)
        {
            // The whole export runs under the shared gate, so no save or other locked operation
            // can change the package while its file is being built. The gate stays held until the
            // stream operation inside CreateApplicationPackageFile has finished.
            return LockAndExecute(async () =>
            {
                try
                {
                    // The parameter named applicationPackageFolderId is used here as a package
                    // identifier for the lookup, and again below for the folder export.
                    var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageFolderId)!;

                    if (appPack == null)
                    {
                        return new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted());
                    }

                    // Portal tabs are exported first. Their JSON and connector details go into the
                    // file, and the same result later decides which object versions are included.
                    var exportedPortalTabs = _applicationPackagePortalTabsService.ExportPortalTabs(sitting, appPack);

                    var applicationPackageFile = new ServerApplicationPackageFile
                    {
                        ServerApplicationPackage = appPack,
                        // The same package under the name the import as a new package re-keys its folder by.
                        ApplicationPackageFolder = appPack,
                        PortalTabsJson = exportedPortalTabs?.Value,
                        PortalTabsConnectorInfos = _applicationPackageConnectorService.GetPortalTabsConnectorInfos(exportedPortalTabs?.Connectors)
                    };

                    // Folder export fills the package file. On error the response carries the
                    // failure, and no connector names are changed and no stream is written.
                    var err = _applicationPackageFolderService.ExportFlowServerFolders(applicationPackageFile, applicationPackageFolderId);

                    if (err != null)
                    {
                        return new FlowServerResponse<bool?>(err);
                    }


                    // MappedConnectorName is set to null on each connector configuration of the
                    // loaded package before it is written out, so the file carries these names
                    // empty.
                    foreach (var connectorConfiguration in appPack.ConnectorConfigurations)
                    {
                        connectorConfiguration.MappedConnectorName = null;
                    }

                    PopulateApplicationPackageFile(appPack, exportedPortalTabs!, applicationPackageFile);

                    // Taken after PopulateApplicationPackageFile so the list covers the flow
                    // server objects it added. The list is passed to CreateApplicationPackageFile
                    // together with the file.
                    var fsoVersions = applicationPackageFile.FlowServerObjectsVersions.Select(v => v.VersionIdentifier).ToList();

                    // The export is refused with UnpublishedWorkflows unless the file service
                    // confirms every included workflow is in an exportable state. This check runs
                    // before anything is written to the caller's stream.
                    if (!await _applicationPackageFileService.AreAllWorkflowsInCorrectStateForExport(applicationPackageFile))
                    {
                        return (FlowServerResponse<bool?>)ServerFailure.UnpublishedWorkflows();
                    }

                    await _applicationPackageFileService.CreateApplicationPackageFile(applicationPackageFile, streamIoOperation, fsoVersions);

                    return new FlowServerResponse<bool?>(true);
                }
                catch (Exception ex)
                {
                    // Any exception is wrapped with a fixed message and the original as inner
                    // exception. The gate's finally still releases the slot.
                    throw new Exception(@"Application package export error.", ex);
                }
            });
        }

        /// <summary>
        /// Shared by export and lock-status changes. It turns the exported portal tabs into version
        /// identifiers, exports the matching flow server objects into the file, then adds the
        /// package's menus.
        /// </summary>
        private void PopulateApplicationPackageFile(
            ServerApplicationPackage appPackage,
            ExportViewModel exportedPortalTabs,
            ServerApplicationPackageFile applicationPackageFile)
        {
            var versionIdentifiers = _applicationPackagePortalTabsService.GetVersionsIdentifiersForExportedPortalTabs(exportedPortalTabs);

            _applicationPackageWorkflowService.ExportFlowServerObjects(applicationPackageFile, versionIdentifiers);
            _applicationPackageMenuService.ExportMenus(applicationPackageFile, appPackage);
        }

        /// <summary>
        /// Imports an application package
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="actionStream">the application package that needs to be imported</param>
        /// <param name="createNewPackage">
        /// param is true if the app package will be loaded as a new one
        /// and if it is found that a package with the same identifier already exists in the database then new ids are generated for all the app package related objects
        /// param is false and the import package action is seen as an update rather than a new package. if it is found that a package with the same identifier already exists, the old one is deleted, along with all related objects and the new one is added instead
        /// </param>
        public async Task<FlowServerResponse<bool?>> ImportPackage(Server.DC.ServerSitting sitting, Func<Stream, ValueTask> actionStream, bool createNewPackage)
        {
            // Starts empty so the finally block can tell whether extraction ever produced a folder
            // to remove.
            string importFolderPath = string.Empty;
            var newServerApplicationPackageFile = new ServerApplicationPackageFile();

            try
            {
                // Unpacks the incoming stream into a temporary folder. Every later step reads from
                // that folder's path.
                importFolderPath = await _applicationPackageFileService.ExtractApplicationPackageFile(actionStream);

                ServerApplicationPackageFile? serverApplicationPackageFile;
                // The package description is read from a fixed file name inside the extracted
                // folder. If that file is absent, File.OpenRead throws, and the error reaches the
                // catch below.
                using (var reader = File.OpenRead(Path.Combine(importFolderPath, "ServerApplicationPackageFile.json")))
                {
                    serverApplicationPackageFile = BcSerializer.Deserialize<ServerApplicationPackageFile>(reader);
                }

                // A file that deserializes to null, or has no ServerApplicationPackage, gives a
                // false result rather than a failure. The temporary folder is still removed.
                if (serverApplicationPackageFile?.ServerApplicationPackage == null)
                {
                    return new FlowServerResponse<bool?>(false);
                }

                // When true, the import service is given the loaded file, a second empty file
                // object and the folder path. According to the parameter description, this step
                // gives the package and its related objects new identifiers when that identifier
                // is already in the database.
                if (createNewPackage)
                {
                    _applicationPackageImportService.CreateNewServerAppPackageFile(serverApplicationPackageFile, newServerApplicationPackageFile, importFolderPath);
                }

                // Parts are imported in a fixed order: portal tabs, folders, menus, then flow
                // server objects from the extracted folder. None of these calls takes the shared
                // gate.
                _applicationPackagePortalTabsService.ImportPortalTabs(sitting, serverApplicationPackageFile);
                _applicationPackageFolderService.ImportFlowServerFolders(serverApplicationPackageFile);
                _applicationPackageMenuService.ImportMenus(serverApplicationPackageFile);
                _applicationPackageWorkflowService.ImportFlowServerObjects(sitting, serverApplicationPackageFile, importFolderPath);

                // The package record is saved last, after its parts, and this is the only step of
                // the import that takes the gate. SaveApplicationPackageConfiguration therefore
                // must not be called from code that already holds it.
                await SaveApplicationPackageConfiguration(serverApplicationPackageFile.ServerApplicationPackage);

                // Only the update path (createNewPackage false) publishes the imported workflows.
                // A package imported as new leaves them as the import left them.
                if (!createNewPackage)
                {
                    await _applicationPackageFileService.PublishWorkflows(importFolderPath, serverApplicationPackageFile);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"Application package import error.", ex);
            }
            finally
            {
                // Runs on success, on the early false return and on exceptions, so the extracted
                // folder never stays on disk as long as extraction returned a path. Delete is
                // recursive and removes all extracted contents.
                if (!string.IsNullOrEmpty(importFolderPath) && Directory.Exists(importFolderPath))
                {
                    Directory.Delete(importFolderPath, true);
                }
            }

            return new FlowServerResponse<bool?>(true);
        }

        /// <summary>
        /// Save the connectors for an application package. Connectors are part of the package configuration (SharedApplicationPackageConfiguration)
        /// </summary>
        /// <param name="sitting">sitting</param>
        /// <param name="applicationPackageIdentifier">id of the application package for which we need to save the connectors</param>
        /// <param name="connectors">the connectors to be saved</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageConnectors(Server.DC.ServerSitting sitting, Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors)
        {
            // Replaces the whole connector list on the package record. A missing package yields
            // ApplicationPackageAlreadyDeleted.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageIdentifier);
                if (appPack == null)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.ApplicationPackageAlreadyDeleted()));
                }

                appPack.ConnectorConfigurations = connectors;
                _applicationPackageSource.InsertOrReplaceApplicationPackage(appPack);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            });
        }

        /// <summary>
        /// Gets the application package connectors. Connectors are part of the package configuration (SharedApplicationPackageConfiguration)
        /// </summary>
        /// <param name="sittingKey">sitting</param>
        /// <param name="applicationPackageId">the id of the application package for which to return the connectors</param>
        /// <returns></returns>
        public Task<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>> GetApplicationPackageConnectors(Server.DC.ServerSitting sittingKey, Guid applicationPackageId)
        {
            // Reads under the gate so the result is never taken while a save is rewriting the
            // record. A missing package is reported as NoApplicationPackagesExist here, not as
            // AlreadyDeleted.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageId);
                if (appPack == null)
                {
                    return Task.FromResult<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>>(new FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>(ServerFailure.NoApplicationPackagesExist()));
                }

                return Task.FromResult<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>>(appPack.ConnectorConfigurations);
            });
        }

        /// <summary>
        /// Gets the application package properties. Properties are part of the package configuration (SharedApplicationPackageConfiguration) @see <see cref="GetApplicationPackageConfiguration"/>
        /// </summary>
        /// <param name="sittingKey">sitting</param>
        /// <param name="applicationPackageId">the id of the package for which the custom properties need to be obtained</param>
        public Task<FlowServerResponse<SharedApplicationPackageCustomProperty>> GetApplicationPackageProperties(Server.DC.ServerSitting sittingKey, Guid applicationPackageId)
        {
            // Returns the package id and name alongside its custom properties. A missing package
            // yields ApplicationPackageDoesNotExist.
            return LockAndExecute(() =>
            {
                var appPack = _applicationPackageSource.GetApplicationPackageOrNull(applicationPackageId);
                if (appPack == null)
                {
                    return Task.FromResult<FlowServerResponse<SharedApplicationPackageCustomProperty>>(new FlowServerResponse<SharedApplicationPackageCustomProperty>(ServerFailure.ApplicationPackageDoesNotExist()));
                }

                return Task.FromResult<FlowServerResponse<SharedApplicationPackageCustomProperty>>(new SharedApplicationPackageCustomProperty()
                {
                    ApplicationPackageId = appPack!.Identifier,
                    ApplicationPackageName = appPack.Name!,
                    CustomProperties = appPack.Properties
                });
            });
        }

        /// <summary>
        /// Pass-through to the user-details service, keyed by login, with no gate.
        /// </summary>
        public Task<FlowServerResponse<SharedApplicationPackageUserDetails>> GetApplicationPackageUserDetails(Server.DC.ServerSitting sittingKey, string userLogin)
        {
            return Task.FromResult(new FlowServerResponse<SharedApplicationPackageUserDetails>(
                _applicationPackageUserDetailsService.GetApplicationPackageUserDetails(userLogin)));
        }

        /// <summary>
        /// Wraps the service's result directly as the response value. No gate is taken.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageUserDetails(Server.DC.ServerSitting sittingKey, SharedApplicationPackageUserDetails packageUserDetails)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_applicationPackageUserDetailsService.SaveApplicationPackageUserDetails(packageUserDetails)));
        }

        /// <summary>
        /// Gets the role trees for application packages
        /// </summary>
        /// <param name="sittingKey">sitting</param>
        /// <returns>a collection of role trees, each collection being the roles of an app package</returns>
        public Task<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>> GetApplicationPackageRoleTrees(Server.DC.ServerSitting sittingKey)
        {
            // Takes a monitor on this instance instead of the static semaphore. It therefore only
            // excludes other callers locking the same instance, not the gated save operations.
            lock (this)
            {
                var packages = _applicationPackageSource.GetApplicationPackages();
                // A null package list gives NoApplicationPackagesExist. Otherwise the package
                // service builds one role tree set per package.
                return packages == null
                    ? Task.FromResult<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>>(
                        new FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>(ServerFailure.NoApplicationPackagesExist()))
                    : Task.FromResult<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>>(
                        _applicationPackageService.GetApplicationPackagesRoleTrees(packages));
            }
        }

        /// <summary>
        /// Checks if a menu by menu id is an application package
        /// </summary>
        /// <param name="menuId">id of the menu</param>
        /// <param name="sittingKey">sitting</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> MenuIsApplicationPackage(Guid menuId, Server.DC.ServerSitting sittingKey)
        {
            return LockAndExecute(() =>
            {
                // A menu with no stored configuration is answered false, not as a failure.
                var menuConfiguration = _menuConfigurationSource.GetFlowMenuConfiguration(menuId);
                if (menuConfiguration == null)
                {
                    return Task.FromResult<FlowServerResponse<bool?>>(false);
                }

                var packages = _applicationPackageSource.GetApplicationPackages();
                if (packages == null)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.NoApplicationPackagesExist()));
                }

                // A menu counts as a package when some package has the same folder identifier as
                // the menu configuration. Example: if the menu's folder is F and one package has
                // folder F, the answer is true.
                var isPackage = packages.Exists(x => x.FolderIdentifier == menuConfiguration.FolderIdentifier);

                return isPackage ? Task.FromResult<FlowServerResponse<bool?>>(true) : Task.FromResult<FlowServerResponse<bool?>>(false);
            });
        }

        /// <summary>
        /// Gets an application package by folder id. Menus are application packages. The method is public so it can be used in the API
        /// </summary>
        /// <param name="targetFolderId">folder id</param>
        /// <param name="sittingKey">sitting</param>
        /// <returns></returns>
        public async Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageByFolderId(Guid targetFolderId, Server.DC.ServerSitting sittingKey)
        {
            var packages = _applicationPackageSource.GetApplicationPackages();
            if (packages == null)
            {
                return new FlowServerResponse<SharedApplicationPackageConfiguration>(ServerFailure.NoApplicationPackagesExist());
            }

            // SingleOrDefault throws if two packages share the folder identifier. No match gives
            // null, which is handled next.
            var packageIdentifier = packages.SingleOrDefault(p => p.FolderIdentifier == targetFolderId)?.Identifier;
            if (!packageIdentifier.HasValue)
            {
                // A folder with no package gives an empty configuration as a successful response,
                // not a failure.
                return new FlowServerResponse<SharedApplicationPackageConfiguration>(new SharedApplicationPackageConfiguration());
            }

            // Converts the found nullable identifier to a Guid through its string form, then
            // reuses GetApplicationPackageConfiguration. That method takes no gate, so calling it
            // here cannot block.
            var applicationPackageConfiguration = await GetApplicationPackageConfiguration(sittingKey, Guid.Parse(packageIdentifier.ToString()!))
                .ConfigureAwait(false);

            if (applicationPackageConfiguration == null)
            {
                return new FlowServerResponse<SharedApplicationPackageConfiguration>(ServerFailure.ApplicationPackageDoesNotExist());
            }

            return applicationPackageConfiguration;
        }

        /// <summary>
        /// Save an application package folder. Folders are part of the app package configuration (SharedApplicationPackageConfiguration). @see <see cref="GetApplicationPackageConfiguration"/>
        /// </summary>
        /// <param name="applicationPackageFolder">the folder to be saved</param>
        /// <param name="sittingKey">sitting</param>
        /// <returns></returns>
        public Task<FlowServerResponse<bool?>> SaveApplicationPackageFolder(SharedApplicationPackageFolder applicationPackageFolder, Server.DC.ServerSitting sittingKey)
        {
            // Folder saving is delegated entirely to the folder service, but it runs under the
            // gate so it does not interleave with package saves.
            return LockAndExecute(() =>
            {
                return Task.FromResult<FlowServerResponse<bool?>>(_applicationPackageFolderService.SaveApplicationPackageFolder(applicationPackageFolder));
            });
        }

        /// <summary>
        /// Get application package folders
        /// </summary>
        /// <param name="sittingKey">sitting</param>
        /// <returns></returns>
        public Task<FlowServerResponse<List<SharedApplicationPackageFolder>>> GetApplicationPackageFolders(Server.DC.ServerSitting sittingKey)
        {
            // Reads all package folders through the folder service without the gate.
            return Task.FromResult<FlowServerResponse<List<SharedApplicationPackageFolder>>>(_applicationPackageFolderService.GetApplicationPackageFolders());
        }

        /// <summary>
        /// Save an application package
        /// </summary>
        /// <param name="applicationPackage"> the application package to be saved</param>
        /// <returns></returns>
        private ValueTask SaveApplicationPackageConfiguration(ServerApplicationPackage applicationPackage)
        {
            return LockAndExecute(() =>
            {
                _applicationPackageSource.InsertOrReplaceApplicationPackage(applicationPackage);
                // default(ValueTask) is an already-completed ValueTask, so the gate is released as
                // soon as the synchronous insert returns.
                return default(ValueTask);
            });
        }
    }
}
