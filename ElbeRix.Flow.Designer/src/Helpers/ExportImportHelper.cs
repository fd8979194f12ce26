/*
 * Runs the designer's import, export, subscription and duplicate actions, turning user choices
 * into calls on the inherited presenter and wrapping long calls in the inherited progress service.
 * The constructor builds one ApplicationPackageConfigurationPresenter and shares it with the
 * roles, application-package and remapping services. The remapping callbacks are then handed to
 * the presenter's import and duplicate calls. Import picks its task from the file extension.
 * Exports either write to a GUID-named file under defaultExportPath and return that path, or show
 * a save dialog and return null. Subscription actions compile and publish the installed objects in
 * a callback, then report the result. Dispose removes the roles service from the current session
 * handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Services;
using Elberix.Flow.Studio.Common;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Services.ApplicationPackage;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Designer.Helpers
{
    /// <summary>
    /// The progressService and presenter used throughout come from BaseHelper through the base
    /// constructor call, so they are set before this constructor body runs.
    /// </summary>
    public sealed class ExportImportHelper : BaseHelper, IDisposable
    {
        private readonly INcLogger _logger;
        /// <summary>
        /// When non-null, the export methods skip their save dialogs and write to a new GUID-named
        /// file in this folder, returning its path. When null, they ask the user and return null.
        /// It is also passed to the import file chooser.
        /// </summary>
        private readonly string defaultExportPath;
        private readonly RolesService userRolesService;
        /// <summary>
        /// This is a single instance shared by the roles, package and remapping services and used
        /// directly by ExportApplicationPackage, so all of them work against the same package
        /// configuration state.
        /// </summary>
        private ApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }
        public ApplicationPackageImportService ApplicationPackageImportService { get; }
        public ApplicationPackageService ApplicationPackageService { get; }
        public RemappingService RemappingService { get; }

        public ExportImportHelper(INcLogger logger, IProgressService progressService, CoreOperationBasePresenter presenter, string defaultExportPath = null)
            : base(progressService, presenter)
        {
            this._logger = logger;
            this.defaultExportPath = defaultExportPath;
            ApplicationPackagePresenter = new ApplicationPackageConfigurationPresenter();
            userRolesService = new Services.RolesService(progressService, ApplicationPackagePresenter);
            ApplicationPackageImportService = new ApplicationPackageImportService(progressService);
            ApplicationPackageService = new ApplicationPackageService(progressService, ApplicationPackagePresenter);
            // This must be built last because it needs the roles and package services created
            // above. Its remap methods are passed as callbacks to the presenter's import and
            // duplicate calls below.
            RemappingService = new RemappingService(this.presenter, userRolesService, ApplicationPackageService, this.progressService, ApplicationPackagePresenter);
        }

        /// <summary>
        /// The checks run in a fixed order: URL format, not published from this server, client
        /// version supported, shared versions available. The first failing check shows an error and
        /// returns, so the later network checks only run for links that pass the earlier ones.
        /// </summary>
        internal async Task PromptSubscribe(Node targetNodeOrNull, Action finishAction)
        {
            using var dialog = new AddSubscriptionForm();

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (this.presenter.IsValidSubscriptionUrl(dialog.SubscriptionLink) == false)
                {
                    MessageBox.Show("Invalid subscription url.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (this.presenter.IsDistributedFromMyOwnServer(dialog.SubscriptionLink))
                {
                    MessageBox.Show("The item already exists on this server.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // GetType() on this sealed class gives the designer's own assembly version. Only
                // its Major and Minor parts appear in the error text, for example 6.2.
                var version = AssemblyUtil.GetAssemblyVersion(GetType());
                if (!await this.progressService.ExecuteWithProgress(this.presenter.IsVersionForSubscriptionSupportedAsync(dialog.SubscriptionLink, version)))
                {
                    MessageBox.Show($"Elberix Flow version {version.Major}.{version.Minor} is not supported for this subscription.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!await this.progressService.ExecuteWithProgress(this.presenter.IsVersionsAvailableForSubscriptionUrlAsync(dialog.SubscriptionLink)))
                {
                    MessageBox.Show("No shared versions.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // This callback is handed to AddFromSubscriptionLinkAsync and runs when the
                // presenter invokes it with the installed objects. It publishes each object,
                // reloads the server objects, and then reports one combined result.
                async void afterInstalled(System.Collections.Generic.IEnumerable<PublishableObjectInformation> publishableObjects)
                {
                    //Publish Objects
                    var publishHelper = new PublishHelper(this.ApplicationPackageService, this.progressService, this.presenter);

                    // One failed publish only sets this flag. The loop keeps going, so the
                    // remaining objects are still compiled and published.
                    var publishFailure = false;

                    foreach (var publishableObject in publishableObjects)
                    {
                        // The last argument is false here, while UpdateSubscription passes true
                        // for the same call.
                        var publish = await publishHelper.CompileAndPublishUnopenVersion(publishableObject.Name, publishableObject.Identifier, publishableObject.Version, true, false);
                        if (!publish)
                        {
                            publishFailure = true;
                        }
                    }

                    // The reload happens whether or not publishing failed, so the tree shows the
                    // installed objects even when the error message appears.
                    await this.progressService.ExecuteWithProgress(presenter.ReloadOnlyServerObjects());
                    // The message box and finishAction are run through progressService.Executor
                    // rather than directly in this callback. finishAction is invoked only when
                    // every publish succeeded.
                    this.progressService.Executor.Invoke(new Action(() =>
                   {
                       if (publishFailure)
                       {
                           MessageBox.Show("Subscription added. Unable to compile subscribed workflow.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                       }
                       else
                       {
                           MessageBox.Show("Subscription added.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                           finishAction();
                       }
                   }));
                }

                // A false result from adding the subscription gives its own error. The outcome of
                // publishing is reported separately by afterInstalled.
                if (!await this.progressService.ExecuteWithProgress(presenter.AddFromSubscriptionLinkAsync(dialog.SubscriptionLink, targetNodeOrNull, afterInstalled)))
                {
                    MessageBox.Show("Could not add subscription.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The presenter runs the async callback after updating the node to the latest version. The
        /// callback publishes every publishable object under the node and calls finishedAction only
        /// when none failed. A false result from the update itself shows the outer error.
        /// </summary>
        internal async Task UpdateSubscription(SubscriptionTreeNode node, Action finishedAction)
        {
            if (!await this.progressService.ExecuteWithProgress(presenter.UpdateSubscriptionToLatestVersionAsync(node, async () =>
            {
                //Publish Objects
                var publishHelper = new PublishHelper(this.ApplicationPackageService, this.progressService, this.presenter);

                var publishFailure = false;
                // The node is wrapped in a one-element list because the presenter's lookup takes a
                // list of nodes.
                foreach (var publishableObject in presenter.GetPublishableObjectVersionIdentifiers(new System.Collections.Generic.List<Node>(new[] { node })))
                {
                    var publish = await publishHelper.CompileAndPublishUnopenVersion(publishableObject.Name, publishableObject.Identifier, publishableObject.Version, true, true);
                    if (!publish)
                    {
                        publishFailure = true;
                    }
                }

                if (publishFailure)
                {
                    MessageBox.Show("Couldn't publish all items.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Subscription updated.", "Subscription", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    finishedAction();
                }
            })))
            {
                MessageBox.Show("Couldn't update subscription.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns silently when the chooser yields no path. Each getter returns null unless the
        /// extension matches, so the ?? chain takes the first match. For example, "Orders.WAP"
        /// skips the .flow and .mflow getters, since the check ignores case, and uses the package
        /// import. An unknown extension leaves importTask null and returns with no message.
        /// </summary>
        public async Task PromptImport(Node targetNodeOrNull = null)
        {
            var importFilePath = FileService.GetImportFilePathOrNull(defaultExportPath);

            if (importFilePath == null) return;

            try
            {
                Task<bool> importTask = GetImportSingleServerObjectTaskOrNull(targetNodeOrNull, importFilePath)
                                       ?? GetImportSingleServerMenuTaskOrNull(targetNodeOrNull, importFilePath)
                                       ?? GetImportPackageTaskOrNull(targetNodeOrNull, importFilePath)
                                       ?? GetImportApplicationPackageTaskOrNull(targetNodeOrNull, importFilePath);

                if (importTask == null)
                {
                    return;
                }

                // A false result from the import task is shown as a failure without logging. Only
                // exceptions are logged.
                if (await progressService.ExecuteWithProgress(importTask))
                {
                    MessageBox.Show("Import done.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Import failed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex) when (ex is SerializationException || ex is InvalidOperationException)
            {
                // Serialization and InvalidOperation exceptions, whether thrown while building the
                // task or while awaiting it, are treated as an unreadable file format.
                MessageBox.Show("Invalid file format, version 5.10.x and later is supported.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                // Any other exception is logged with its stack and its message is shown to the
                // user.
                _logger.LogError("Import failed", exc);
                MessageBox.Show("Import failed: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public Task<bool> GetImportSingleServerObjectTaskOrNull(Node targetNodeOrNull, string importFilePath)
        {
            // The comparison ignores case, so ".FLOW" also matches. A single object is imported
            // with the environment remap callback only.
            if (!importFilePath.EndsWith(".flow", StringComparison.InvariantCultureIgnoreCase)) return null;
            return presenter.ImportSingleServerObjectVersionAsync(importFilePath, targetNodeOrNull, RemappingService.SingleServerObjectEnvironmentRemap);
        }

        private Task<bool> GetImportSingleServerMenuTaskOrNull(Node targetNodeOrNull, string importFilePath)
        {
            if (!importFilePath.EndsWith(".mflow", StringComparison.InvariantCultureIgnoreCase)) return null;
            // Menu imports get only the role mapping callback.
            return presenter.ImportSingleServerMenuAsync(importFilePath, targetNodeOrNull, RemappingService.MapRoles);
        }

        private Task<bool> GetImportPackageTaskOrNull(Node targetNodeOrNull, string importFilePath)
        {
            if (!importFilePath.EndsWith(".wap", StringComparison.InvariantCultureIgnoreCase)) return null;
            // Package imports get both the general remapping callback and the environment remap
            // callback.
            return presenter.ImportPackageAsync(importFilePath, targetNodeOrNull, RemappingService.RemappingFunc, RemappingService.EnvironmentRemap);
        }

        public Task<bool> GetImportApplicationPackageTaskOrNull(Node targetNodeOrNull, string importFilePath)
        {
            // The target folder identifier is worked out before the extension check. A null
            // target, or any node that is not a ServerFolderTreeNode, gives Guid.Empty.
            Guid folderIdentifier = (targetNodeOrNull as ServerFolderTreeNode)?.Identifier ?? Guid.Empty;
            if (!importFilePath.EndsWith(".apppkg", StringComparison.InvariantCultureIgnoreCase)) return null;
            // The import service can itself return null, which lets PromptImport fall through to
            // its silent return.
            return ApplicationPackageImportService.GetImportApplicationPackageTaskOrNull(importFilePath, folderIdentifier);
        }

        /// <summary>
        /// Writes the package to "&lt;chosen folder&gt;\&lt;folder node text&gt;.apppkg".
        /// Cancelling the folder dialog does nothing. A false or null export result shows no
        /// message. Any exception, including one from creating the file, is shown in a message box.
        /// </summary>
        public async Task ExportApplicationPackage(ServerApplicationPackageFolderTreeNode applicationPackageFolder)
        {
            if (applicationPackageFolder == null) return;
            try
            {
                var dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    bool? isExported = false;
                    // The using statement covers the whole if statement, so the file stays open
                    // until ExportPackage has finished and its callback has copied the stream into
                    // it.
                    using (var package = System.IO.File.Create(dialog.SelectedPath + "\\" + applicationPackageFolder.Text + ".apppkg"))
                        if (ApplicationPackagePresenter != null)
                            isExported = await ApplicationPackagePresenter.ExportPackage(applicationPackageFolder.ApplicationPackageIdentifier, (stream) =>
                            {
                                stream.CopyTo(package);
                            });
                    if (isExported.HasValue && isExported.Value)
                        MessageBox.Show("Application package successfully exported!", "Application package");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Application package export", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// In default-path mode the name is a GUID in "N" format, 32 hex digits with no dashes,
        /// plus ".wap". That path is returned even when the export failed. In dialog mode the
        /// method always returns null.
        /// </summary>
        public async Task<string> ExportPackage(System.Collections.Generic.List<Node> nodes)
        {
            if (defaultExportPath is not null)
            {
                var fullPath = Path.Combine(defaultExportPath, Guid.NewGuid().ToString("N")) + ".wap";

                if (await progressService.ExecuteWithProgress(presenter.ExportServerNodesToPackageAsync(fullPath, nodes)) == false)
                {
                    MessageBox.Show("Export failed.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                return fullPath;
            }
            else
            {
                using var dialog = new SaveFileDialog();

                string folderName = null;
                // Only a selection of exactly one folder names the file after that folder, looked
                // up in the session's folder list. First throws if the folder is not in that list.
                // Any other selection defaults to "Workflows.wap".
                if (nodes.Count == 1 && nodes[0] is ServerFolderTreeNode)
                {
                    //Export folder with same name as foldername
                    folderName = presenter.AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == ((ServerFolderTreeNode)nodes[0]).Identifier).Name;
                }

                dialog.Filter = "Workflow Archive files (*.wap)|*.wap";
                dialog.RestoreDirectory = true;
                dialog.FileName = (folderName ?? "Workflows") + ".wap";
                dialog.Title = "Export";
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (await progressService.ExecuteWithProgress(presenter.ExportServerNodesToPackageAsync(dialog.FileName, nodes)))
                    {
                        MessageBox.Show("Export done.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Export failed.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Handles the default-path versus dialog choice for single objects; the caller supplies
        /// the actual export through exportAction. Any exception, including one in default-path
        /// mode, is shown to the user and turns the result into null. A path is returned only in
        /// default-path mode.
        /// </summary>
        private async Task<String> ExportSingleObject(string name, Func<string, Task> exportAction)
        {
            try
            {
                if (defaultExportPath is not null)
                {
                    var fullPath = Path.Combine(defaultExportPath, Guid.NewGuid().ToString("N")) + ".flow";
                    await exportAction(fullPath);
                    return fullPath;
                }

                using var dialog = new SaveFileDialog();
                SetupSaveFileDialog(dialog, name, "Flow files (*.flow)|*.flow", "flow", "Export");

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    await exportAction(dialog.FileName);
                    MessageBox.Show("Export done.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Could not export workflow.\n " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return null;
        }

        /// <summary>
        /// This mirrors the object variant, with the ".mflow" extension and filter. The error text
        /// is the same as for workflows.
        /// </summary>
        private async Task<String> ExportSingleMenu(string name, Func<string, Task> exportAction)
        {
            try
            {
                if (defaultExportPath is not null)
                {
                    var fullPath = Path.Combine(defaultExportPath, Guid.NewGuid().ToString("N")) + ".mflow";
                    await exportAction(fullPath);
                    return fullPath;
                }

                using var dialog = new SaveFileDialog();
                SetupSaveFileDialog(dialog, name, "Flow menu (*.mflow)|*.mflow", "mflow", "Export");

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    await exportAction(dialog.FileName);
                    MessageBox.Show("Export done.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Could not export workflow.\n " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return null;
        }

        /// <summary>
        /// Expects the session to know the node's identifier, because the object's name is read to
        /// build the default file name. The export itself, of the latest version, runs inside the
        /// progress indicator.
        /// </summary>
        public async Task<String> ExportSingleObject(ServerObjectTreeNode serverObjectTreeNode)
        {
            var serverObject = presenter.AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectTreeNode.Identifier);
            return await ExportSingleObject(serverObject.MetaData.Name, async (s) => await this.progressService.ExecuteWithProgress(presenter.ExportLatestServerObjectVersionToFileAsync(s, serverObjectTreeNode)));
        }

        /// <summary>
        /// Exports the highest-numbered version whose state is neither Test nor UnReleased. For
        /// example, with 3 in Test and 2 released, version 2 is exported. First throws when no
        /// version qualifies, which happens before any dialog is shown.
        /// </summary>
        public async Task ExportSingleObjectWithDependencies(ServerObjectTreeNode serverObjectTreeNode)
        {
            var serverObject = presenter.AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectTreeNode.Identifier);
            var version = serverObject.Versions
                .OrderByDescending(x => x.VersionNumber)
                .First(x => x.State != ServerObjectVersionState.Test && x.State != ServerObjectVersionState.UnReleased);

            using var dialog = new SaveFileDialog();

            dialog.Filter = "Workflow Archive files (*.wap)|*.wap";
            dialog.RestoreDirectory = true;
            dialog.FileName = serverObject.MetaData.Name + ".wap";
            dialog.Title = "Export";
            dialog.OverwritePrompt = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The whole package is built in memory before any bytes are written, and
                // FileShare.None keeps other handles off the file while it is written.
                using (FileStream fs = File.Open(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var content = await progressService.ExecuteWithProgress(ExportVersionWithDependencies(version.VersionIdentifier, null));
                    await progressService.ExecuteWithProgress(fs.WriteAsync(content, 0, content.Length));
                }

                MessageBox.Show("Export done.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public async Task<String> ExportSingleMenu(ServerMenuTreeNode serverMenuTreeNode)
        {
            // The menu is looked up by the node's identifier, and its Name becomes the suggested
            // file name.
            var serverMenu = presenter.AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(serverMenuTreeNode.Identifier);
            return await ExportSingleMenu(serverMenu.Name, async (s) => await this.progressService.ExecuteWithProgress(presenter.ExportServerMenuToFile(s, serverMenu)));
        }

        /// <summary>
        /// The canvas is serialized first, so the file holds the editor's current content rather
        /// than a version stored on the server. The tag supplies the name and identifiers, and the
        /// returned path is discarded.
        /// </summary>
        public async Task ExportSingleObject(WorkflowModelControl editor)
        {
            var tag = (WorkflowEditorTag)editor.Tag;
            var data = ModelSerializer.SerializeCanvas(editor);

            await ExportSingleObject(tag.Name, async (s) => await this.progressService.ExecuteWithProgress(
                presenter.ExportServerObjectVersionToFileAsync(s, tag.Identifier, tag.VersionIdentifier, data)));
        }

        /// <summary>
        /// True when any menu among the nodes depends on a server object that is not itself among
        /// the nodes. For example, selecting only a menu that uses object A returns true, and
        /// adding A to the selection makes it false.
        /// </summary>
        public bool ContainsDeadObjectDependenciesFromMenus(System.Collections.Generic.List<Node> nodes)
        {
            var objectIdentifiers = presenter.GetServerObjectsFromNodes(nodes).Select(x => x.Identifier);
            var objectDependenciesFromMenus = presenter.GetMenuObjectDependencies(presenter.GetServerMenusFromNodes(nodes));
            return objectDependenciesFromMenus.Any(d => !objectIdentifiers.Contains(d));
        }

        public async Task<bool> ContainsDeadVersionDependencies(System.Collections.Generic.List<Node> nodes)
        {
            return (await GetDeadVersionDependencies(nodes)).Any();
        }

        /// <summary>
        /// Returns the dependencies that fall outside the exported versions. For example, if the
        /// exported versions are {v1} and the dependency set contains v2, then v2 is returned. The
        /// result is a lazy Where over the awaited dependency collection.
        /// </summary>
        public async Task<System.Collections.Generic.IEnumerable<Guid>> GetDeadVersionDependencies(System.Collections.Generic.List<Node> nodes)
        {
            var versions = presenter.GetExportableObjectVersionIdentifiers(nodes);
            var dependencies = await presenter.GetAllVersionDependenciesAsync(versions);
            return dependencies.Where(x => !versions.Contains(x));
        }

        /// <summary>
        /// The package covers the collected dependency set of the single version, and
        /// subscriptionLinkOrNull is passed straight to the presenter. ToArray returns every byte
        /// written to the memory stream.
        /// </summary>
        public async Task<byte[]> ExportVersionWithDependencies(Guid versionIdentifier, string subscriptionLinkOrNull)
        {
            var deps = await presenter.GetAllVersionDependenciesAsync(new[] { versionIdentifier });

            using var fs = new MemoryStream();

            await presenter.ExportVersionsToPackageAsync(fs, deps, subscriptionLinkOrNull);
            fs.Seek(0, SeekOrigin.Begin);
            return fs.ToArray();
        }

        /// <summary>
        /// Builds the suggested name from name and extension. For example, "Invoice" with "flow"
        /// gives "Invoice.flow", and a null or empty name gives "WorkFlow.flow".
        /// </summary>
        public static void SetupSaveFileDialog(SaveFileDialog dialog, string name, string filter, string extension, string title)
        {
            dialog.Filter = filter;
            dialog.RestoreDirectory = true;
            if (!String.IsNullOrEmpty(name))
                dialog.FileName = name + "." + extension;
            else dialog.FileName = "WorkFlow." + extension;
            dialog.Title = title;
        }

        /// <summary>
        /// A node that is not a server object throws here and is caught below, so the user sees the
        /// message in a box. Workflows with uncommitted versions are refused before the presenter
        /// is called, and the copy uses the same environment remap as .flow imports.
        /// </summary>
        public async Task DuplicateWorkflow(Node selectedNode)
        {
            try
            {
                if (!(selectedNode is ServerObjectTreeNode serverObjectTreeNode))
                    throw new ArgumentException("Only server objects can be duplicated.");

                if (presenter.ContainsUncommittedVersions(new System.Collections.Generic.List<Node>(new[] { selectedNode })))
                {
                    MessageBox.Show("Workflow has uncommitted version.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                await progressService.ExecuteWithProgress(presenter.DuplicateNode(serverObjectTreeNode, RemappingService.SingleServerObjectEnvironmentRemap));
            }
            catch (Exception e)
            {
                MessageBox.Show("Could not duplicate workflow.\n " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Unregisters the roles service created in the constructor from SessionHandler.Current.
        /// The other services are left untouched.
        /// </summary>
        public void Dispose()
        {
            if (userRolesService != null)
                SessionHandler.Current.UnregisterSessionDependentObject(userRolesService);
        }
    }
}
