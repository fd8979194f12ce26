/*
 * Builds application package zip archives, unpacks them, and republishes the workflows they carry.
 * Export copies each listed flow server object version's data into a random temporary folder. It
 * also collects the package description as JSON and, for every object that is not a connector
 * service, the serialized workflow, connector tasks and header of its active version. All of this
 * is zipped through the file manager, and the folder is then deleted. Import streams an archive
 * into a new temporary folder, extracts it there and returns the folder; PublishWorkflows then
 * reads the same three files per workflow from that folder and publishes them. Both directions
 * build entry names through the same static helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Hosting;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageFileService : IApplicationPackageFileService
    {
        private readonly IFileManager _fileManager;
        private readonly IWorkflowService _workFlowService;
        private readonly IWorkflowSource _workflowSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IConfigurationManager _configurationManager;
        private const string StoragePath = "storagePath";
        private const string Directory = "ApplicationPackage";

        public ApplicationPackageFileService(
            IFileManager fileManager, 
            IWorkflowService workFlowService, 
            IFlowServerObjectSource serverObjectSource,
            IWorkflowSource workflowSource, 
            IConfigurationManager configurationManager)
        {
            _workFlowService = workFlowService;
            _fileManager = fileManager;
            _workflowSource = workflowSource;
            _flowServerObjectSource = serverObjectSource;
            _configurationManager = configurationManager;
        }

        public async ValueTask CreateApplicationPackageFile(ServerApplicationPackageFile serverApplicationPackageFile,
            Action<Stream> streamAction, List<Guid> fsoVersions)
        {
            // Stays empty if building the temporary path fails, which lets the finally block skip
            // cleanup of a folder that was never named.
            string exportFolderPath = string.Empty;
            try
            {
                exportFolderPath = GetTempFolderPath();
                _fileManager.EnsureDirectoryExists(exportFolderPath);

                string serverApplicationPackageFileContent =
                    BcSerializer.Serialize(serverApplicationPackageFile);
                
                // Connector services carry no workflow files; only the other objects get workflow,
                // task and header entries below.
                IEnumerable<ServerFlowObject> applicationPackageWorkflows =
                    serverApplicationPackageFile.FlowServerObjects.Where(x =>
                        x.Metadata.Type != ServerObjectType.ConnectorService);

                string zipFilePath = Path.Combine(exportFolderPath, $"Package.apppkg");

                var fileEntries = new List<Tuple<string, string>>();
                foreach (Guid guid in fsoVersions)
                {
                    // Each version's data is first copied to a file with a random name. The zip
                    // entry name is built separately from the version id, so version id g is
                    // stored in the archive as "<short form of g>.fso".
                    string fsoFilePath = Path.Combine(exportFolderPath, Guid.NewGuid().ToShortGuid());

                    using (Stream flowServerObjectData = _flowServerObjectSource.ReadFlowServerObjectData(guid))
                    {
                        _fileManager.WriteStreamToFile(flowServerObjectData, fsoFilePath);
                    }

                    var entry = guid.ToShortGuid() + ".fso";
                    fileEntries.Add(new Tuple<string, string>(fsoFilePath, entry));
                }
                
                var stringEntries = new List<Tuple<string, string>>();
                // The package description is stored under a fixed entry name alongside the
                // per-workflow entries.
                stringEntries.Add(new Tuple<string, string>("ServerApplicationPackageFile.json",
                    serverApplicationPackageFileContent));

                foreach (var w in applicationPackageWorkflows)
                {
                    // Uses the active version, not the latest. ActiveWorkflowVersion throws if an
                    // object has no active version among the package's versions, and the catch
                    // block below wraps that error.
                    SharedFlowServerObjectVersion sharedFlowServerObjectVersion =
                        ActiveWorkflowVersion(serverApplicationPackageFile, w);

                    string serializedWorkflow =
                        await _workFlowService.GetInstanceSerializedWorkflow(sharedFlowServerObjectVersion
                            .VersionIdentifier);
                    string publishedWorkflowFileName = GetFlowPublishedWorkflowFileName(w);

                    stringEntries.Add(new Tuple<string, string>(publishedWorkflowFileName, serializedWorkflow));

                    string serializedConnectorTaskCollection =
                        await _workFlowService.GetInstanceSerializedConnectorTasks(sharedFlowServerObjectVersion
                            .VersionIdentifier);
                    string publishedConnectorTasksFileName = GetFlowPublishedConnectorTasksFileName(w);
                    stringEntries.Add(new Tuple<string, string>(publishedConnectorTasksFileName,
                        serializedConnectorTaskCollection));

                    string flowworkflowHeader = GetFlowWorkflowHeaderFileName(w);

                    string json =
                        BcSerializer.Serialize(
                            _workflowSource.GetSharedWorkflowHeaderByVersionOrNull(sharedFlowServerObjectVersion
                                .VersionIdentifier));

                    stringEntries.Add(new Tuple<string, string>(flowworkflowHeader, json));
                }

                // Nothing is zipped until every entry is prepared, so a failure before this point
                // produces no archive.
                _fileManager.CreateZipFile(streamAction, zipFilePath, fileEntries, stringEntries);
            }
            catch (Exception e)
            {
                // Any failure, including a missing active version or a read error, surfaces as
                // this wrapper with the cause as its inner exception.
                throw new Exception("Could not zip application package", e);
            }
            finally
            {
                // Runs whether zipping succeeded or not and deletes recursively, so it removes the
                // temporary data files and also the zip written under the same folder.
                if (exportFolderPath != string.Empty && _fileManager.DirectoryExists(exportFolderPath))
                {
                    _fileManager.DeleteDirectory(exportFolderPath, true);
                }
            }
        }

        /// <summary>
        /// Each of these three names joins an object identifier with a fixed suffix: identifier X
        /// gives "X.tasks.json", "X.workflow.json" and "X.header.json". PublishWorkflows looks
        /// entries up by the same names, so an archive using other names is not found on import.
        /// </summary>
        public static string GetFlowPublishedConnectorTasksFileName(ServerFlowObject applicationPackageWorkflow)
        {
            return $"{applicationPackageWorkflow.Identifier}.tasks.json";
        }

        public static string GetFlowPublishedWorkflowFileName(ServerFlowObject applicationPackageWorkflow)
        {
            return $"{applicationPackageWorkflow.Identifier}.workflow.json";
        }

        public static string GetFlowWorkflowHeaderFileName(ServerFlowObject applicationPackageWorkflow)
        {
            return $"{applicationPackageWorkflow.Identifier}.header.json";
        }

        /// <summary>
        /// Picks the highest VersionNumber among the package's versions of this object; for
        /// example, versions 1, 4 and 2 give 4. When no version matches, First throws
        /// InvalidOperationException.
        /// </summary>
        public static SharedFlowServerObjectVersion LatestWorkflowVersion(
            ServerApplicationPackageFile serverApplicationPackageFile, ServerFlowObject applicationPackageWorkflow)
        {
            return FindMatches(serverApplicationPackageFile, applicationPackageWorkflow)
                .OrderByDescending(x => x.VersionNumber).ToList().First();
        }

        /// <summary>
        /// Matches versions to the object by comparing each ServerObjectIdentifier with the
        /// object's Identifier.
        /// </summary>
        private static List<SharedFlowServerObjectVersion> FindMatches(
            ServerApplicationPackageFile serverApplicationPackageFile, ServerFlowObject applicationPackageWorkflow)
        {
            return serverApplicationPackageFile.FlowServerObjectsVersions.FindAll(x =>
                x.ServerObjectIdentifier.Equals(applicationPackageWorkflow.Identifier));
        }

        /// <summary>
        /// Returns the first version flagged active and throws InvalidOperationException when none
        /// is flagged.
        /// </summary>
        public static SharedFlowServerObjectVersion ActiveWorkflowVersion(
            ServerApplicationPackageFile serverApplicationPackageFile, ServerFlowObject applicationPackageWorkflow)
        {
            return FindMatches(serverApplicationPackageFile, applicationPackageWorkflow).First(x =>
                x.IsActiveVersion);
        }

        public async ValueTask<string> ExtractApplicationPackageFile(Func<Stream, ValueTask> funcStream)
        {
            // App-relative paths starting with "~" are mapped to a physical path through the
            // hosting environment. Each GetTempFolderPath call draws a new random folder name, so
            // the path tested and the path used differ only in that last segment.
            string importFolderPath = GetTempFolderPath().StartsWith("~")
                ? HostingEnvironment.MapPath(GetTempFolderPath())
                : GetTempFolderPath();

            _fileManager.EnsureDirectoryExists(importFolderPath);

            var tempFilePath = Path.Combine(importFolderPath, "Package.apppkg");
            // The archive is written to disk first and then extracted into the same folder, so the
            // returned folder also holds Package.apppkg next to the extracted entries. The folder
            // is not deleted here.
            await _fileManager.StreamFuncToFile(funcStream, tempFilePath);
            _fileManager.ExtractZipFileToDirectory(tempFilePath, importFolderPath);
            return importFolderPath;
        }

        private string GetTempFolderPath()
        {
            // The random last segment gives each call its own folder under the configured storage
            // path.
            return Path.Combine(_configurationManager.GetStringSetting(StoragePath), Directory,
                Guid.NewGuid().ToShortGuid() ?? "");
        }

        /// <summary>
        /// Expects the folder returned by ExtractApplicationPackageFile, holding files named by the
        /// static name helpers.
        /// </summary>
        public async ValueTask PublishWorkflows(string importFolderPath,
            ServerApplicationPackageFile serverApplicationPackageFile)
        {
            IEnumerable<ServerFlowObject> applicationPackageServerFlowObjectWorkFlows =
                serverApplicationPackageFile.FlowServerObjects.Where(x =>
                    x.Metadata.Type != ServerObjectType.ConnectorService);

            foreach (ServerFlowObject applicationPackageWorkflow in applicationPackageServerFlowObjectWorkFlows)
            {
                SharedFlowServerObjectPublication publication =
                    new SharedFlowServerObjectPublication();

                string workFlowFilePath = Path.Combine(importFolderPath,
                    GetFlowPublishedWorkflowFileName(applicationPackageWorkflow));
                string tasksFilePath = Path.Combine(importFolderPath,
                    GetFlowPublishedConnectorTasksFileName(applicationPackageWorkflow));
                string workflowHeaderFilePath = Path.Combine(importFolderPath,
                    GetFlowWorkflowHeaderFileName(applicationPackageWorkflow));

                // All three files are checked before any is read, so a workflow with a missing
                // file is not published at all, while workflows handled earlier in the loop stay
                // published.
                if (!_fileManager.FileExists(workFlowFilePath))
                    throw new ArgumentException("Missing serialized workflow: " + workFlowFilePath);
                if (!_fileManager.FileExists(tasksFilePath))
                    throw new ArgumentException("Missing serialized connector tasks: " + tasksFilePath);
                if (!_fileManager.FileExists(workflowHeaderFilePath))
                    throw new ArgumentException("Missing serialized workflow header: " + workflowHeaderFilePath);

                publication.SerializedWorkflow = _fileManager.ReadFileToString(workFlowFilePath);
                publication.SerializedConnectorTaskCollection = _fileManager.ReadFileToString(tasksFilePath);
                SharedDesignerWorkflowHeader sharedDesignerWorkflowHeader =
                    BcSerializer.Deserialize<SharedDesignerWorkflowHeader>(
                        _fileManager.ReadFileToString(workflowHeaderFilePath));
                publication.WorkflowHeader = sharedDesignerWorkflowHeader;

                // Workflows are published one at a time, in the order of the package's objects.
                await _workFlowService.PublishWorkflow(publication);
            }
        }

        public async ValueTask<bool> AreAllWorkflowsInCorrectStateForExport(
            ServerApplicationPackageFile serverApplicationPackageFile)
        {
            // Judges each object by its latest version, whereas export serializes the active
            // version.
            foreach (var w in serverApplicationPackageFile.FlowServerObjects)
            {
                SharedFlowServerObjectVersion createdWorkflowVersion =
                    LatestWorkflowVersion(serverApplicationPackageFile, w);

                // A non-connector object whose latest version is not in an export state still
                // passes if serialized workflow data exists for that version. The package is
                // rejected only when that lookup returns null.
                bool notExportable = w.Metadata.Type != ServerObjectType.ConnectorService &&
                                     !IsWorkflowInCorrectStateForExport(w.Metadata.Type, createdWorkflowVersion.State);
                if (notExportable)
                {
                    notExportable = await _workflowSource.GetSerializedWorkflowDataOrNull(createdWorkflowVersion.VersionIdentifier) == null;
                }

                if (notExportable)
                {
                    return false;
                }

                // Connector services have no serialized-data exception, so the state rule
                // applies to them here.
                if (w.Metadata.Type == ServerObjectType.ConnectorService &&
                    !IsWorkflowInCorrectStateForExport(w.Metadata.Type, createdWorkflowVersion.State))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsWorkflowInCorrectStateForExport(ServerObjectType type, ServerObjectVersionState state)
        {
            // && binds tighter than ||, so this reads as: connector service and Approved, or
            // portal and Released, or integration and Released. Any other combination gives false;
            // for example, a portal that is only Approved fails.
            return ((type == ServerObjectType.ConnectorService &&
                     state == ServerObjectVersionState.Approved) ||
                    (type == ServerObjectType.WorkflowPortal) &&
                    state == ServerObjectVersionState.Released ||
                    (type == ServerObjectType.WorkflowIntegration) &&
                    state == ServerObjectVersionState.Released);
        }
    }
}
