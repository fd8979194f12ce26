/*
 * Presents the server's flows, folders, menu configurations and application packages as a tree,
 * and turns user actions on that tree into calls on the admin session. OnLoadAsync must run first,
 * because it creates the FlowEnvironmentViewModel that the reload, unload and message methods
 * read, and then binds it to the view. Most public operations wrap their session calls in
 * Task.Run, branch on the concrete tree node type, look up the session record by identifier,
 * change it and save it. Requests to open something leave this class through the OpenObject,
 * OpenMenu and OpenPackage events. RefreshMenus is raised after deletions, and package folder
 * renames travel through the message handler, to which this presenter is itself subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Listens for SharedApplicationPackageBasic messages, so a package rename published by any
    /// sender, including this presenter, updates the text of the matching package folder nodes.
    /// </summary>
    public class ServerContentPresenter : CoreOperationBasePresenter, IMessageListener<SharedApplicationPackageBasic>
    {
        private readonly IServerContentView view;
        /// <summary>
        /// Assigned inside OnLoadAsync's background step. Every member except Stop dereferences it
        /// directly, so OnLoadAsync has to be called before them.
        /// </summary>
        private FlowEnvironmentViewModel model;
        /// <summary>
        /// Filter passed unchanged to every ReloadServerContent call on the model.
        /// </summary>
        private readonly Func<SharedFlowServerObject, bool> showServerObjects;
        /// <summary>
        /// These two flags are forwarded, together with the predicate, to each ReloadServerContent
        /// call.
        /// </summary>
        private readonly bool showMenuConfigurations;
        private readonly bool showApplicationPackageConfigs;
        /// <summary>
        /// Used to publish package rename messages in RenamedNodeAsync and, through the constructor
        /// subscription, to deliver them back to MessageReceived.
        /// </summary>
        private readonly IMessageHandler<SharedApplicationPackageBasic> messageHandler;

        public event Action<OpenObjectEventArgs> OpenObject;
        public event Action<Guid> OpenMenu;
        public event EventHandler<Guid> OpenPackage;
        public event EventHandler RefreshMenus;

        private IApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }

        public ServerContentPresenter(
            IServerContentView view,
            IAdminSession session,
            Func<SharedFlowServerObject, bool> showServerObjects,
            bool showMenuConfigurations,
            bool showApplicationPackageConfigs,
            IMessageHandler<SharedApplicationPackageBasic> messageHandler)
            : base(session)
        {
            this.view = view;
            this.showServerObjects = showServerObjects;
            this.showMenuConfigurations = showMenuConfigurations;
            this.showApplicationPackageConfigs = showApplicationPackageConfigs;

            ApplicationPackagePresenter = new ApplicationPackageConfigurationPresenter();

            this.messageHandler = messageHandler;
            // Because of this subscription, this instance receives the rename messages it
            // publishes itself as well as those from other senders.
            this.messageHandler.Subscribe(this);
        }

        /// <summary>
        /// Builds a fresh model and loads server content on the thread pool. It then binds the tree
        /// and sets the empty, offline or no-content message on the scheduler passed in. That
        /// scheduler should belong to the UI thread, because the continuation calls into the view.
        /// </summary>
        public Task OnLoadAsync(TaskScheduler fromCurrentSynchronizationContext)
        {
            return Task.Run(async () =>
                {
                    model = new FlowEnvironmentViewModel(AdminSession);
                    await model.ReloadServerContent(showServerObjects, showMenuConfigurations, showApplicationPackageConfigs);
                })
                .ContinueWith(t =>
                {
                    view.BindTree(model);
                    UpdateViewMessage();
                }, fromCurrentSynchronizationContext);
        }

        /// <summary>
        /// Captures the current synchronization context, so it has to be called from the UI thread.
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when no
        /// context is present.
        /// </summary>
        public Task OnLoadAsync()
        {
            return OnLoadAsync(TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Works out what opening a node means. A leaf flow raises OpenObject and returns true. A
        /// flow with no version shows an error and returns false. Menu and package nodes raise
        /// their own events but still return false, so true only ever means a flow was opened. Any
        /// other node just returns false.
        /// </summary>
        public Task<bool> TryOpenNodeAsync(Node node)
        {
            return Task.Run(() =>
            {
                var objectLocked = false;
                if (node.IsLeaf)
                {
                    if (node is ServerObjectTreeNode objectNode)
                    {
                        // Check content
                        var parent = node.Parent as ServerFolderTreeNode;
                        // Walks up through the folder ancestors and stops at the first locked
                        // application package folder. It also stops at the first ancestor that is
                        // not a ServerFolderTreeNode. Example: for a flow in folder A inside
                        // locked package folder P, A is checked, then P, and objectLocked becomes
                        // true.
                        while (parent != null)
                        {
                            if (parent is ServerApplicationPackageFolderTreeNode appFolder)
                            {
                                if (appFolder.Locked)
                                {
                                    objectLocked = true;
                                    break;
                                }
                            }

                            parent = parent.Parent as ServerFolderTreeNode;
                        }

                        // open object in designer
                        var nodeId = objectNode.Identifier;
                        // The name and latest version are read synchronously from the session. A
                        // flow without any version cannot be opened, so the user gets an error
                        // dialog instead of an OpenObject event.
                        var name = AdminSession.WorkflowAdminSession.GetWorkflowName(nodeId);
                        var version = AdminSession.WorkflowAdminSession.GetLatestVersionOrNull(nodeId);
                        if (version == null)
                        {
                            MessageBox.Show("The flow does not have any versions, unable to open it.", "Invalid property", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        // For locked content the data is never fetched: the event carries a null
                        // task with objectLocked set to true. Otherwise the download starts on its
                        // own task and is handed over unawaited, so the receiver decides when to
                        // wait for it.
                        var dataTask = !objectLocked ? 
                            Task.Run(() => AdminSession.WorkflowAdminSession.GetWorkflowData(version)) : 
                                null;
                        OpenObject?.Invoke(new OpenObjectEventArgs(nodeId, version.VersionIdentifier, name, version.VersionNumber, dataTask, objectLocked));
                        return true;
                    }
                }

                if (node is ServerMenuTreeNode menuNode)
                {
                    // open menu configuration
                    OpenMenu?.Invoke(menuNode.Identifier);
                }

                if (node is ServerApplicationPackageTreeNode applicationPackageNode)
                {
                    //open application package configuration
                    OpenPackage?.Invoke(this, applicationPackageNode.Identifier);
                }

                return false;
            });
        }

        /// <summary>
        /// Only forwards the model's reloading flag, so it needs a model created by OnLoadAsync.
        /// </summary>
        public bool ReloadingObjects()
        {
            return model.IsServerContentReloading();
        }

        public Task ReloadObjectsAsync()
        {
            return Task.Run(ReloadObjects);
        }

        /// <summary>
        /// Shared by ReloadObjectsAsync, NewApplicationPackageFolderAsync and
        /// TryCreateNewMenuConfigurationAsync, so each of those reloads also updates the empty,
        /// offline or no-content message.
        /// </summary>
        private async Task ReloadObjects()
        {
            await model.ReloadServerContent(showServerObjects, showMenuConfigurations, showApplicationPackageConfigs);
            UpdateViewMessage();
        }

        /// <summary>
        /// Performs the same reload as ReloadObjectsAsync. The one difference is that it passes
        /// true as the fourth argument to ReloadServerContent.
        /// </summary>
        public Task SilentReloadObjectsAsync()
        {
            return Task.Run(async () =>
            {
                await model.ReloadServerContent(showServerObjects, showMenuConfigurations, showApplicationPackageConfigs, true);
                UpdateViewMessage();
            });
        }

        public void Unload()
        {
            model.Unload();
        }

        /// <summary>
        /// Unlike Unload, this accepts a model that was never created, so it can be called even if
        /// loading never started.
        /// </summary>
        public void Stop()
        {
            model?.StopScheduler();
        }

        /// <summary>
        /// Works out the folder that would hold a sibling of target, then moves the nodes into it.
        /// For a folder target this is the folder's parent. For a flow, menu or package target it
        /// is that item's own folder, read from the session. For the root, or for a flow or menu
        /// unknown to the session, it stays Guid.Empty. Example: dropping next to a flow stored in
        /// folder F moves the nodes into F.
        /// </summary>
        public Task<bool> PlaceNextToNodeAsync(Node[] nodesToMove, Node target)
        {
            return Task.Run(async () =>
            {
                var targetFolderId = GetFolderParentIdFromNode(target); // Identifier.Empty if target is ServerRoot node
                ServerObjectTreeNode serverObjectNode = target as ServerObjectTreeNode;
                if (serverObjectNode != null)
                {
                    SharedFlowServerObject flowServerObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectNode.Identifier);
                    if (flowServerObject != null)
                    {
                        // OBS! NodesToMove cant be a server folder when target is a server object so folderId on object is null...
                        targetFolderId = flowServerObject.MetaData.FolderIdentifier;
                    }
                }
                
                ServerMenuTreeNode serverMenuNode = target as ServerMenuTreeNode;
                if (serverMenuNode != null)
                {
                    SharedFlowMenuConfiguration foundMenu = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(serverMenuNode.Identifier);
                    if (foundMenu != null)
                    {
                        // OBS! NodesToMove cant be a server folder when target is a server menu configuration so folderId on object is null...
                        targetFolderId = foundMenu.FolderIdentifier;
                    }
                }

                if (target is ServerApplicationPackageTreeNode applicationPackageNode)
                {
                    // OBS! NodesToMove cant be a server folder when target is an application package so folderId on object is null...
                    targetFolderId = AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations.First(x => x.Identifier == applicationPackageNode.Identifier).FolderIdentifier;
                }

                return await MoveNodesToTarget(nodesToMove, targetFolderId);
            });
        }

        /// <summary>
        /// Moves the nodes into target itself, whereas PlaceNextToNodeAsync uses the target's
        /// surrounding folder. Task.Run unwraps the inner Task&lt;bool&gt;, so callers get the move
        /// result directly.
        /// </summary>
        public Task<bool> MoveNodesAsync(Node[] nodesToMove, ServerFolderTreeNode target)
        {
            return Task.Run(() =>
            {
                Guid targetIdentifier = target.Identifier;
                return MoveNodesToTarget(nodesToMove, targetIdentifier);
            });
        }

        /// <summary>
        /// Reads the cached menu configuration from the session, changes only its package link and
        /// saves the whole configuration back.
        /// </summary>
        public Task UpdateMenuApplicationPackageId(ServerMenuTreeNode menuNode, Guid applicationPackageId)
        {
            return Task.Run(async () =>
            {
                var menuConfiguration = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuNode.Identifier);
                menuConfiguration.ApplicationPackageId = applicationPackageId;
                await AdminSession.MenuConfigurationSession.SaveConfiguration(menuConfiguration);
            });
        }

        /// <summary>
        /// Renames in two steps: the server folder record first, then, for an application package
        /// folder, the linked package's name as well. Either save failing returns false. A failure
        /// in the second step comes after the folder rename has already been saved.
        /// </summary>
        private async Task<bool> SaveServerFolderName(ServerFolderTreeNode folderNode)
        {
            var serverFolder = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == folderNode.Identifier);
            serverFolder.Name = folderNode.Text;

            if (!await AdminSession.WorkflowAdminSession.SaveServerFolder(serverFolder))
            {
                return false;
            }

            if (folderNode is ServerApplicationPackageFolderTreeNode appFolder)
            {
                var package = await AdminSession.ApplicationPackageConfigurationSession.GetApplicationPackageBasicById(appFolder.ApplicationPackageIdentifier);
                package.Name = appFolder.Text;

                if (!await AdminSession.ApplicationPackageConfigurationSession.SaveConfiguration(package))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the node's edited text as the name of the record it stands for. Package folders
        /// are ServerFolderTreeNode instances, so they go through SaveServerFolderName. Node types
        /// other than flow, folder and menu make the task fault with ArgumentException.
        /// </summary>
        public Task<bool> RenamedNodeAsync(Node node)
        {
            var task = Task.Run(async () =>
            {
                ServerObjectTreeNode serverObjectNode = node as ServerObjectTreeNode;
                if (serverObjectNode != null)
                {
                    SharedFlowServerObject flowServerObject = AdminSession.WorkflowAdminSession.ServerObjects.First(x => x.Identifier == serverObjectNode.Identifier);
                    flowServerObject.MetaData.Name = serverObjectNode.Text;
                    return await AdminSession.WorkflowAdminSession.SaveServerObject(flowServerObject);
                }

                ServerFolderTreeNode folderNode = node as ServerFolderTreeNode;
                if (folderNode != null)
                {
                    return await SaveServerFolderName(folderNode);
                }

                ServerMenuTreeNode menuNode = node as ServerMenuTreeNode;
                if (menuNode != null)
                {
                    var menuConfiguration = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuNode.Identifier);
                    menuConfiguration.Name = menuNode.Text;
                    return await AdminSession.MenuConfigurationSession.SaveConfiguration(menuConfiguration);
                }

                throw new ArgumentException("Node type not implemented.");
            });

            // Uses the UI scheduler when a synchronization context exists, so the publish runs
            // there. Otherwise it falls back to the current scheduler, because
            // FromCurrentSynchronizationContext would throw without a context.
            var scheduler = SynchronizationContext.Current != null
                ? TaskScheduler.FromCurrentSynchronizationContext()
                : TaskScheduler.Current;

            // The continuation runs when the rename task ends, whatever its result. It is not part
            // of the returned task, so callers awaiting the result can resume before the message
            // is published. Only package folder renames are broadcast, carrying the package
            // identifier, the new name and Change, the one type MessageReceived acts on.
            task.ContinueWith(kurt =>
            {
                if (node is ServerApplicationPackageFolderTreeNode appFolderNode)
                {
                    messageHandler.Publish(new Message<SharedApplicationPackageBasic>(new SharedApplicationPackageBasic
                    {
                        Identifier = appFolderNode.ApplicationPackageIdentifier,
                        Name = appFolderNode.Text
                    }, MessageChangeType.Change));
                }
            }, scheduler);

            return task;
        }

        /// <summary>
        /// Deletes the nodes one at a time according to their type. A failure on one node moves on
        /// to the next rather than ending the loop. Package folders are handled first and end with
        /// continue. This keeps them out of the ServerFolderTreeNode branch, which they would
        /// otherwise also match.
        /// </summary>
        public Task RemoveNodesAsync(IEnumerable<Node> nodes)
        {
            return Task.Run(async () =>
            {
                foreach (var node in nodes)
                {
                    if (node is ServerApplicationPackageFolderTreeNode applicationPackageFolderNode)
                    {
                        var result = await AdminSession.ApplicationPackageConfigurationSession.DeleteConfiguration(applicationPackageFolderNode.ApplicationPackageIdentifier);
                        // DeleteConfiguration returns a nullable bool, and both null and false
                        // count as failure. In that case RefreshMenus is not raised.
                        if (!(result.HasValue && result.Value)) 
                        {
                            continue;
                            }

                        RefreshMenus?.Invoke(this, EventArgs.Empty);
                        continue;
                    }

                    if (node is ServerFolderTreeNode folderNode)
                    {
                        var serverFolder = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == folderNode.Identifier);
                        await AdminSession.WorkflowAdminSession.RemoveFolderObject(serverFolder);
                    }
                    else if (node is ServerObjectTreeNode serverObjectNode)
                    {
                        var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectNode.Identifier);
                        if (serverObject == null)
                        {
                            continue;
                        }

                        // Check for active schedules
                        if (serverObject.Scheduled)
                        {
                            var scheduleConfiguration = await AdminSession.WorkflowAdminSession.GetScheduleConfiguration(serverObject.Identifier);
                            if (scheduleConfiguration != null && scheduleConfiguration.Enable)
                            {
                                scheduleConfiguration.Enable = false;
                                await AdminSession.WorkflowAdminSession.SaveScheduleConfiguration(scheduleConfiguration);
                            }
                        }

                        // Currently does not physically delete object
                        serverObject.MetaData.Deleted = true;

                        // The flag only takes effect once it is saved. RefreshMenus is raised only
                        // when that save succeeds.
                        if (!await AdminSession.WorkflowAdminSession.SaveServerObject(serverObject))
                        {
                            continue;
                        }

                        RefreshMenus?.Invoke(this, EventArgs.Empty);
                    }
                    else if (node is ServerMenuTreeNode menuNode)
                    {
                        await AdminSession.MenuConfigurationSession.RemoveMenuConfiguration(menuNode.Identifier);
                    }
                    else if (node is ServerApplicationPackageTreeNode applicationPackageNode)
                    {
                        // A package node is removed by removing the package folder that contains
                        // it, looked up in the package session's folder list. If no such folder is
                        // found, nothing is removed.
                        var packageFolderToRemove = AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageFolders
                            .FirstOrDefault(x => x.Identifier == applicationPackageNode.FolderIdentifier);
                        if (packageFolderToRemove != null)
                        {
                            await AdminSession.WorkflowAdminSession.RemoveFolderObject(packageFolderToRemove);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Creates a folder named "New Folder" in the location GetParentIdentifierOrEmpty picks.
        /// Returns the new identifier, or Guid.Empty when CreateNewFolder reports failure.
        /// </summary>
        public async Task<Guid> NewFolderAsync(Node node)
        {
           return await Task.Run(async () =>
           {
                // Identifier.Empty if node is the ServerRoot
                Guid parentIdentifier = GetParentIdentifierOrEmpty(node);

                // Create new server folder
                Guid folderIdentifier = Guid.NewGuid();
                SharedFlowServerFolder folder = new SharedFlowServerFolder(folderIdentifier, "New Folder", parentIdentifier);
                bool created = await AdminSession.WorkflowAdminSession.CreateNewFolder(folder) ? true : false;
                return (created ? folderIdentifier : Guid.Empty);
           });
        }

        /// <summary>
        /// Creates the package configuration first, pointing at a folder identifier generated here,
        /// and then saves the folder that refers back to that package. If the package cannot be
        /// created, no folder is saved and Guid.Empty is returned. On success,
        /// TryCreateNewPackageConfigurationAsync has already raised OpenPackage.
        /// </summary>
        public async Task<Guid> NewApplicationPackageFolderAsync(Node node)
        {
            var result = await Task.Run(async () =>
            {
                // Identifier.Empty if node is the ServerRoot
                var parentIdentifier = GetParentIdentifierOrEmpty(node);

                var folderID = Guid.NewGuid();
                var packageConfigurationId = await TryCreateNewPackageConfigurationAsync(folderID);
                if (packageConfigurationId == Guid.Empty)
                {
                    return Guid.Empty;
                }

                var folder = new SharedApplicationPackageFolder(folderID, "Application Package", parentIdentifier, false, packageConfigurationId, "");
                var success = await AdminSession.ApplicationPackageConfigurationSession.SaveApplicationPackageFolder(folder);
                // The tree is reloaded whether or not the folder save succeeded, before the result
                // is chosen.
                await ReloadObjects();
                return success == true ? folderID : Guid.Empty;
            });
            return result;
        }

        /// <summary>
        /// Picks the folder that a new item should go into. A folder node gives its own identifier
        /// and a flow gives its containing folder. The root, any other node type, and a flow
        /// unknown to the session give Guid.Empty.
        /// </summary>
        private Guid GetParentIdentifierOrEmpty(Node node)
        {
            Guid parentIdentifier = Guid.Empty;
            ServerFolderTreeNode folderNode = node as ServerFolderTreeNode;
            if (folderNode != null)
            {
                parentIdentifier = folderNode.Identifier;
            }

            ServerObjectTreeNode serverObjectNode = node as ServerObjectTreeNode;
            if (serverObjectNode != null)
            {
                SharedFlowServerObject flowServerObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectNode.Identifier);
                if (flowServerObject != null)
                {
                    parentIdentifier = flowServerObject.MetaData.FolderIdentifier;
                }
            }

            return parentIdentifier;
        }

        /// <summary>
        /// Returns the parent of a folder node. Top-level folders and all non-folder nodes give
        /// Guid.Empty. The package folder check must come before the plain folder check, because
        /// package folders also match ServerFolderTreeNode. A missing package folder gives
        /// Guid.Empty, while a missing plain folder makes First throw.
        /// </summary>
        public Guid GetFolderParentIdFromNode(Node target)
        {
            if (target is ServerApplicationPackageFolderTreeNode appFolderNode)
            {
                return (AdminSession?.ApplicationPackageConfigurationSession.ApplicationPackageFolders.FirstOrDefault(x => x.Identifier == appFolderNode.Identifier)?.ParentIdentifierOrEmptyGuid ?? Guid.Empty);
            }

            ServerFolderTreeNode folderNode = target as ServerFolderTreeNode;
            if (folderNode != null)
            {
                SharedFlowServerFolder flowFolder = AdminSession.WorkflowAdminSession.ServerFolders.First(x => x.Identifier == folderNode.Identifier);
                return flowFolder.ParentIdentifierOrEmptyGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Clears the message when the root has at least one child node. Otherwise it shows the
        /// offline message when the model is offline, and the no-content message when it is not.
        /// </summary>
        private void UpdateViewMessage()
        {
            if (model.GetChildren(TreePath.Empty).OfType<Node>().Any())
            {
                view.ClearMessage();
            }
            else
            {
                if (model.Offline)
                {
                    view.ShowOfflineMessage();
                }
                else
                {
                    view.ShowNoContentMessage();
                }
            }
        }

        /// <summary>
        /// Moves every node into the target folder, where Guid.Empty means the root. Folders, menus
        /// and packages are saved one by one as they are reached. Flows are only changed in memory
        /// and sent together in a single UpdateServerObjects call at the end. A folder dropped onto
        /// itself returns false at once; items earlier in the array are already saved by then, and
        /// the collected flows are not sent.
        /// </summary>
        private async Task<bool> MoveNodesToTarget(Node[] nodesToMove, Guid targetFolderIdentifier)
        {
            // Dont allow to move parent under a child node
            if (targetFolderIdentifier != Guid.Empty && nodesToMove.OfType<ServerFolderTreeNode>().Any(f => IsTargetSubFolderToFolder(f, targetFolderIdentifier)))
            {
                return false;
            }

            var movedServerObjects = new List<SharedFlowServerObject>();
            foreach (var node in nodesToMove)
            {
                if (node is ServerFolderTreeNode folderNode)
                {
                    if (folderNode.Identifier == targetFolderIdentifier)
                    {
                        return false;
                    }

                    var serverFolder = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == folderNode.Identifier);
                    serverFolder.ParentIdentifierOrEmptyGuid = targetFolderIdentifier;
                    await AdminSession.WorkflowAdminSession.SaveServerFolder(serverFolder);
                }

                if (node is ServerObjectTreeNode serverObjectNode)
                {
                    var serverObject = AdminSession.WorkflowAdminSession.GetServerObjectOrNull(serverObjectNode.Identifier);
                    if (serverObject != null)
                    {
                        serverObject.MetaData.FolderIdentifier = targetFolderIdentifier;
                        movedServerObjects.Add(serverObject);
                    }
                }

                if (node is ServerMenuTreeNode menuNode)
                {
                    var configuration = AdminSession.MenuConfigurationSession.GetMenuConfigurationOrNull(menuNode.Identifier);
                    if (configuration != null)
                    {
                        configuration.FolderIdentifier = targetFolderIdentifier;
                        await AdminSession.MenuConfigurationSession.SaveConfiguration(configuration);
                    }
                }

                if (node is ServerApplicationPackageTreeNode applicationPackageNode)
                {
                    var package = AdminSession.ApplicationPackageConfigurationSession.ApplicationPackageBasicConfigurations.FirstOrDefault(x => x.Identifier == applicationPackageNode.Identifier);
                    if (package != null)
                    {
                        package.FolderIdentifier = targetFolderIdentifier;
                        await AdminSession.ApplicationPackageConfigurationSession.SaveConfiguration(package);
                    }
                    else
                    {
                        // A package missing from the session is left unsaved; only the view
                        // message is refreshed.
                        this.UpdateViewMessage();
                    }
                }
            }

            // We don't want to reload all workflows here in order to increase performance.
            if (movedServerObjects.Any())
            {
                await AdminSession.WorkflowAdminSession.UpdateServerObjects(movedServerObjects);
            }

            return true;
        }

        /// <summary>
        /// Climbs from the target folder through ParentIdentifierOrEmptyGuid until it reaches the
        /// moved folder (true) or a top-level folder (false). Example: moving A onto A/B/C checks
        /// C, whose parent B is not A, then B, whose parent is A, so the result is true. Each step
        /// uses First, so an unknown identifier throws.
        /// </summary>
        private bool IsTargetSubFolderToFolder(ServerFolderTreeNode folder, Guid targetIdentifier)
        {
            SharedFlowServerFolder flowFolder = AdminSession.WorkflowAdminSession.ServerFolders.First(f => f.Identifier == targetIdentifier);

            if (flowFolder.ParentIdentifierOrEmptyGuid == folder.Identifier)
            {
                return true;
            }
            else if (flowFolder.ParentIdentifierOrEmptyGuid != Guid.Empty)
            {
                return IsTargetSubFolderToFolder(folder, flowFolder.ParentIdentifierOrEmptyGuid);
            }

            return false;
        }

        /// <summary>
        /// Base-class hook for opening a given version. Unlike TryOpenNodeAsync, it always reports
        /// the object as not locked and passes the caller's data task straight through.
        /// </summary>
        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber, Task<string> dataLoadTask)
        {
            OpenObject?.Invoke(new OpenObjectEventArgs(objectIdentifier, versionIdentifier, name, versionNumber, dataLoadTask, false));
        }
        
        /// <summary>
        /// Builds a menu named "Menu" whose title uses the first server language code, or "en" when
        /// the server lists no languages. On a successful save it reloads the menu configurations,
        /// raises OpenMenu, then reloads the tree and returns the new identifier. A failed save
        /// returns Guid.Empty without any reload or event.
        /// </summary>
        public Task<Guid> TryCreateNewMenuConfigurationAsync(Guid folderIdentifier, Guid applicationPackageId)
        {
            return Task.Run(async () =>
            {
                Guid menuIdentifier = Guid.NewGuid();
                List<Flow.Communication.DC.Administration.SharedLanguage> availableLanguages = new List<Flow.Communication.DC.Administration.SharedLanguage>(AdminSession.FlowSession.FlowServerContact.Languages);
                SharedFlowMenuConfiguration menuConfiguration = new SharedFlowMenuConfiguration
                {
                    Identifier = menuIdentifier,
                    FolderIdentifier = folderIdentifier,
                    Name = "Menu",
                    Title = new Flow.Communication.DC.SharedMultilanguageString(availableLanguages.FirstOrDefault()?.Code ?? "en", "Menu"),
                    RoleNames = new List<string>(),
                    ApplicationPackageId = applicationPackageId
                };

                if (await AdminSession.MenuConfigurationSession.SaveConfiguration(menuConfiguration))
                {
                    await AdminSession.MenuConfigurationSession.ReloadMenuConfigurations();
                    OpenMenu?.Invoke(menuIdentifier);
                }
                else
                {
                    return Guid.Empty;
                }
                await ReloadObjects();
                return menuIdentifier;
            });
        }

        /// <summary>
        /// Saves a new package named "Package Settings" in the given folder. Its metadata records
        /// the login, local time, installation name and server version. OpenPackage is raised only
        /// after a successful save. A failed save returns Guid.Empty, which
        /// NewApplicationPackageFolderAsync checks before creating its folder.
        /// </summary>
        public Task<Guid> TryCreateNewPackageConfigurationAsync(Guid folderIdentifier)
        {
            return Task.Run(async () =>
            {
                var packageIdentifier = Guid.NewGuid();
                var applicationPackageBasic = new SharedApplicationPackageBasic()
                {
                    Identifier = packageIdentifier,
                    FolderIdentifier = folderIdentifier,
                    Name = "Package Settings",
                    MetaData = new SharedApplicationPackageMetaData(AdminSession?.FlowSession?.Login,
                                                                    DateTime.Now,
                                                                    AdminSession.FlowSession.FlowServerContact.InstallationName,
                                                                    AdminSession.FlowSession.FlowServerContact.NcAssemblyVersion.VersionInfo,
                                                                    "package")
                };

                if (await AdminSession.ApplicationPackageConfigurationSession.SaveConfiguration(applicationPackageBasic))
                {
                    OpenPackage?.Invoke(this, packageIdentifier);
                }
                else
                {
                    return Guid.Empty;
                }

                return packageIdentifier;
            });
        }

        /// <summary>
        /// Rebuilds the session's list of subscribed folders that have an update. The list is
        /// cleared first, each subscribed folder is checked in sequence, and the matching
        /// identifiers are added in one AddRange at the end. Until that last step the list stays
        /// empty for any reader.
        /// </summary>
        public Task CheckForSubscriptionUpdatesAsync(bool silent)
        {
            return Task.Run(async () =>
            {
                this.AdminSession.WorkflowAdminSession.SubscriptionFolderIdentifiersWithUpdate.Clear();

                var available = new List<SharedFlowServerFolder>();

                foreach (var folder in AdminSession.WorkflowAdminSession.ServerFolders)
                {
                    // Short-circuit evaluation of || skips the IsUpdateAvailable call for folders
                    // that are not subscribed.
                    if (!folder.IsSubscribed ||
                        !await IsUpdateAvailable(folder, silent))
                    {
                        continue;
                    }

                    available.Add(folder);
                }

                AdminSession.WorkflowAdminSession.SubscriptionFolderIdentifiersWithUpdate.AddRange(available.Select(f => f.Identifier));
            });
        }

        /// <summary>
        /// Applies a package rename to the tree. It walks every node breadth-first, starting from
        /// the model's top-level nodes, and sets the text of each package folder whose
        /// ApplicationPackageIdentifier equals the message identifier. Messages of any type other
        /// than Change are ignored.
        /// </summary>
        public void MessageReceived(SharedApplicationPackageBasic messageObject, MessageChangeType messageChangeType)
        {
            if (messageChangeType != MessageChangeType.Change)
            {
                return;
            }

            var nodesToVisit = new Queue<Node>();

            foreach (var node in this.model.NodeObjects)
            {
                nodesToVisit.Enqueue(node);
            }

            while (nodesToVisit.Count > 0)
            {
                var currentNode = nodesToVisit.Dequeue();

                // Children are queued before the type check, so the walk also reaches nodes below
                // folders that are not package folders.
                foreach (var node in currentNode.Nodes)
                {
                    nodesToVisit.Enqueue(node);
                }

                if (!(currentNode is ServerApplicationPackageFolderTreeNode appFolderNode))
                {
                    continue;
                }

                if (appFolderNode.ApplicationPackageIdentifier.Equals(messageObject.Identifier))
                {
                    currentNode.Text = messageObject.Name;
                }
                // The view is refreshed once for each package folder visited, whether it matched
                // or not. Other node types leave the loop through the continue before reaching
                // this call.
                view.UpdateView();
            }
        }
    }
}
