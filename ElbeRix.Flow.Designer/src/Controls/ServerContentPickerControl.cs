/*
 * Shows the server's workflows, fragments, menus and application packages in a multi-select tree
 * and drives every user action on them: search, open, rename, create, delete, drag to move,
 * export, import, subscribe, publish, remap, schedule and link generation. The control is the view
 * half of a ServerContentPresenter built in ProvideSession; most actions call the presenter inside
 * progressService.ExecuteWithProgress, then call ReloadContent and often publish a pub-sub message
 * so other views refresh. The presenter is null before ProvideSession and again after
 * SessionEnded, and exportImportService exists only once the first load has finished. ItemDrag,
 * DragOver and DragDrop share dragNodes and dragInProgress. The renaming flag blocks reloads while
 * a label editor is open. Search typing is debounced before the tree is filtered.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Controls;
using ElbeRix.Controls.ClickThrough;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.ServerContent;
using ElbeRix.Flow.Designer.Services;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData.ServerContentNode;
using ElbeRix.Flow.Designer.ViewModels;
using Elberix.Flow.Studio.Common;
using ElbeRix.Framework.DotNet.Log;
using PublishSubscribe.Extension;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ElbeRix.Flow.Designer.Presenter.Extensions.NodeExtensions;
using ToolStripSeparator = System.Windows.Forms.ToolStripSeparator;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// Acts as the presenter's IServerContentView and as an ISessionDependentObject, registered
    /// with SessionHandler in OnLoad, whose callbacks ProvideSession and SessionEnded create and
    /// tear down the presenter.
    /// </summary>
    public class ServerContentPickerControl : UserControl, IServerContentView, ISessionDependentObject
    {
        /// <summary>
        /// One menu instance is reused: ServerObjectTreeViewOnMouseUp clears and refills it on
        /// every right click.
        /// </summary>
        private readonly ContextMenuStrip rightClickItemContextMenu = new ContextMenuStrip();
        /// <summary>
        /// Shared by almost every async action here, so their progress display goes through one
        /// service bound to this control.
        /// </summary>
        private readonly ProgressService progressService;
        private readonly ApplicationPackageService applicationPackageService;
        /// <summary>
        /// Builds the context menu sections and answers the locked-package questions for both
        /// delete checks and scheduling.
        /// </summary>
        private readonly IServerObjectViewModelFactory _serverObjectViewModelFactory = new ServerObjectViewModelFactory();
        /// <summary>
        /// Calling this repeatedly restarts a 250 ms wait, so UpdateTreeFilter runs once after
        /// typing pauses, not once per keystroke.
        /// </summary>
        private readonly Action _contentDebounceFilterWrapper;
        /// <summary>
        /// Static, so the reflected property is looked up once per process and reused by every
        /// instance.
        /// </summary>
        private static PropertyInfo _firstVisibleRowPropertyInfo;
        /// <summary>
        /// Null until ProvideSession runs and again after SessionEnded; only ReloadContent,
        /// CheckForSubscriptionUpdates and SessionEnded test it before use.
        /// </summary>
        private ServerContentPresenter presenter;
        /// <summary>
        /// Set when a drag starts and not cleared afterwards, because DragDrop and
        /// ApplyApplicationPackageChanges read it after awaits that can finish after DoDragDrop has
        /// returned.
        /// </summary>
        private Node[] dragNodes;
        /// <summary>
        /// True while the inline label editor is open; ReloadContent returns early so a tree
        /// rebuild cannot discard an edit in progress.
        /// </summary>
        private bool renaming;
        private bool allowRename;
        /// <summary>
        /// True only while DoDragDrop runs for a drag started in this tree, so DragOver ignores
        /// drags that came from elsewhere.
        /// </summary>
        private bool dragInProgress;
        /// <summary>
        /// Version stored by MarkVersionOwner and turned into a highlighted object in OnLoad.
        /// </summary>
        private Guid activeVersion;
        /// <summary>
        /// Holds the most recently enqueued one-shot handler; each call to
        /// OnServerContentLoadedEnqueue overwrites it.
        /// </summary>
        private EventHandler onServerContentLoaded;
        /// <summary>
        /// Created at the end of ProvideSession, after the initial load, and used by export, import
        /// and remap.
        /// </summary>
        private ExportImportHelper exportImportService;

        public ServerContentPickerControl()
        {
            // Must run first, because every line below wires up controls that this call creates.
            InitializeComponent();
            progressService = new ProgressService(this, 3);

            serverObjectTreeView.AllowDrop = true;
            serverObjectTreeView.ShowPlusMinus = false;
            serverObjectTreeView.SelectionChanged += TreeViewOnSelectionChanged;
            serverObjectTreeView.NodeMouseDoubleClick += TreeViewOnNodeMouseDoubleClick;
            serverObjectTreeView.ItemDrag += ServerObjectTreeViewOnItemDrag;
            serverObjectTreeView.MouseUp += ServerObjectTreeViewOnMouseUp;
            serverObjectTreeView.KeyUp += ServerObjectTreeViewOnKeyPress;
            serverObjectTreeView.RowDraw += ServerObjectTreeView_RowDraw;

            serverObjectTreeView.DragDropMarkColor = Color.Gray;
            serverObjectTreeView.DragDropMarkWidth = 1.0F;

            // Removes the textBox that InitializeComponent added so it can be added back after the
            // two state icons below.
            serverObjectTreeView.NodeControls.Clear();
            serverObjectTreeView.NodeControls.Add(new ExpandedNodeStateIcon());

            serverObjectTreeView.DragOver += ServerObjectTreeView_DragOver;
            serverObjectTreeView.DragDrop += ServerObjectTreeViewOnDragDrop;

            var proxyControl = new ServerContentNodeStateIcon();
            serverObjectTreeView.NodeControls.Add(proxyControl);
            serverObjectTreeView.NodeControls.Add(textBox);
            textBox.LabelChanged += TextBoxOnLabelChanged;
            textBox.UseCompatibleTextRendering = true;
            // The editor events bracket the rename so ReloadContent can tell that an edit is open.
            textBox.EditorShowing += (sender, args) =>
            {
                renaming = true;
            };
            textBox.EditorHided += (sender, args) =>
            {
                renaming = false;
            };

            var workflowWarningIconControl = new WorkflowWarningIconControl();
            serverObjectTreeView.NodeControls.Add(workflowWarningIconControl);
            serverObjectTreeView.ShowNodeToolTips = true;
            
            var subscribedIconControl = new SubscribedIconControl();
            serverObjectTreeView.NodeControls.Add(subscribedIconControl);

            var scheduledIconControl = new ScheduledIconControl();
            serverObjectTreeView.NodeControls.Add(scheduledIconControl);

            var packageLockControl = new PackageLockControl();
            serverObjectTreeView.NodeControls.Add(packageLockControl);

            // The debounced callback may run off the UI thread, so UpdateTreeFilter is marshalled
            // back with Invoke.
            _contentDebounceFilterWrapper = ElbeRix.Controls.DebounceExtension.Debounce(() =>
            {
                Invoke(new MethodInvoker(UpdateTreeFilter));
            }, 250);

            // Every text change restarts the debounce: typing "inv" quickly leads to one filter
            // pass, not three.
            searchTextBox.TextChanged += (_, _) =>
            {
                _contentDebounceFilterWrapper?.Invoke();
            };

            applicationPackageService = new ApplicationPackageService(progressService, new ApplicationPackageConfigurationPresenter());
        }

        public event Action<OpenObjectEventArgs> OnOpenServerObject;
        public event Action<Guid> OpenMenuConfiguration;
        public event EventHandler<Guid> OpenPackageConfiguration;
        public event EventHandler<ObjectItemEventArgs> ServerObjectRenamed;
        public event EventHandler<ObjectItemEventArgs> ServerObjectDeletedOrLocked;
        public event Action<Guid, Guid> ShowNewWorkflowForm;
        public event EventHandler ReloadMenus;
        private event EventHandler ServerContentLoaded;

        /// <summary>
        /// When true, selecting a row opens it and double-click opening is turned off; when false,
        /// only a left double click opens.
        /// </summary>
        public bool OpenOnSingleClick { get; set; } = false;

        /// <summary>
        /// Exclude seeded workflows.
        /// </summary>
        public bool ExcludeSeeded { get; set; } = false;

        /// <summary>
        /// Bit flags, so any set of kinds can be combined in Items; each value has its own bit.
        /// </summary>
        [Flags]
        public enum ItemFlags
        {
            None = 0,

            UserWorkflows = 1 << 0,

            Menus = 1 << 1,

            Fragments = 1 << 2,

            MachineWorkflows = 1 << 3,

            OfflineResources = 1 << 4,

            ApplicationPackages = 1 << 5,
        }

        /// <summary>
        /// By default every kind is shown except offline resources. Menus and ApplicationPackages
        /// are read only when ProvideSession builds the presenter, while the other flags are
        /// checked by FilterServerObjects on every object.
        /// </summary>
        public ItemFlags Items { get; set; } = ItemFlags.UserWorkflows | ItemFlags.Menus | ItemFlags.Fragments | ItemFlags.MachineWorkflows | ItemFlags.ApplicationPackages;

        /// <summary>
        /// Returns true if the last call to <see cref="ReloadContent"/> is still ongoing
        /// </summary>
        public bool IsRefreshing => presenter.ReloadingObjects();

        /// <summary>
        /// Always true, so the application package branches in ServerObjectTreeViewOnDragDrop and
        /// ApplyApplicationPackageChanges always run.
        /// </summary>
        public bool IsApplicationPackage => true;

        public bool AllowDragAndDrop { get; set; } = false;

        /// <summary>
        /// Keeps the editor's EditEnabled in step with the flag, and TextBoxOnLabelChanged checks
        /// it again before saving a new name.
        /// </summary>
        public bool AllowRename
        {
            get => allowRename;
            set
            {
                allowRename = value;
                textBox.EditEnabled = value;
            }
        }

        /// <summary>
        /// In the designer nothing is registered. At run time the control registers for session
        /// callbacks, then, if MarkVersionOwner stored a version earlier, asks the presenter which
        /// object owns it and highlights that object.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            SessionHandler.Current.RegisterSessionDependentObject(this);

            if (activeVersion != Guid.Empty)
            {
                MarkAsActive(await presenter.GetObjectIdentifierAsync(activeVersion));
            }
        }

        /// <summary>
        /// Reload server content and rebuild the tree
        /// </summary>
        public async Task ReloadContent(bool silent = true)
        {
            if (presenter == null || renaming || IsRefreshing)
            {
                return;
            }

            await progressService.ExecuteWithProgress(silent ? presenter.SilentReloadObjectsAsync() : presenter.ReloadObjectsAsync());
            ServerContentLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the model swap through the tree's Invoke so the presenter can call it from any
        /// thread. Each call adds one more ContentUpdated handler to the given model; that handler
        /// re-applies the filter only while the search box holds text.
        /// </summary>
        public void BindTree(FlowEnvironmentViewModel model)
        {
            if (this.IsDisposed)
            {
                return;
            }
            
            serverObjectTreeView.Invoke(new Action(() =>
            {
                serverObjectTreeView.Model = model;
                model.ContentUpdated += (_, _) =>
                {
                    if (!string.IsNullOrEmpty(searchTextBox.Text))
                    {
                        Invoke(new MethodInvoker(UpdateTreeFilter));
                    }
                };
            }));
        }

        /// <summary>
        /// Reads the Menus and ApplicationPackages flags and passes FilterServerObjects as the
        /// object predicate, so both decide what the presenter loads. Events are wired before the
        /// first load, ServerContentLoaded fires after it, and only then is the export/import
        /// helper created.
        /// </summary>
        public async void ProvideSession(IAdminSession adminSession)
        {
            var includeMenus = (Items & ItemFlags.Menus) == ItemFlags.Menus;
            var includeApplicationPackages = (Items & ItemFlags.ApplicationPackages) == ItemFlags.ApplicationPackages;
            presenter = new ServerContentPresenter(this, adminSession, FilterServerObjects, includeMenus, includeApplicationPackages, ElbeRix.Framework.DependencyInjection.NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedApplicationPackageBasic>>());
            presenter.OpenObject += PresenterOpenObject;
            presenter.OpenMenu += OnOpenMenu;
            presenter.OpenPackage += OnPackageOpen;
            presenter.RefreshMenus += PresenterRefreshMenus;
            await progressService.ExecuteWithProgress(presenter.OnLoadAsync());
            ServerContentLoaded?.Invoke(this, EventArgs.Empty);
            exportImportService = new ExportImportHelper(new Log4NetLogger(), progressService, presenter);
        }

        /// <summary>
        /// With no presenter there is nothing to tear down. Otherwise the presenter is stopped, its
        /// four events are unhooked so it no longer calls into this control, and the reference is
        /// cleared; the next ProvideSession builds a new one.
        /// </summary>
        public void SessionEnded(bool hard)
        {
            if (presenter == null)
            {
                return;
            }

            // Lets retain current loaded ServerContent on hard logout not.
            if (hard == false)
            {
                presenter.Unload();
            }

            presenter.Stop();
            presenter.OpenObject -= PresenterOpenObject;
            presenter.OpenMenu -= OnOpenMenu;
            presenter.OpenPackage -= OnPackageOpen;
            presenter.RefreshMenus -= PresenterRefreshMenus;
            presenter = null;
        }

        /// <summary>
        /// Stops background presenter work when the window handle goes away but keeps the
        /// presenter, unlike SessionEnded.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            presenter?.Stop();
        }

        /// <summary>
        /// The control holds nothing that needs unloading, so it never refuses.
        /// </summary>
        public bool TryUnloadSessionDependencies()
        {
            return true;
        }

        /// <summary>
        /// The label sits above the tree; BringToFront shows the message over it. Invoke lets the
        /// presenter call this from any thread.
        /// </summary>
        public void ShowOfflineMessage()
        {
            if (this.IsDisposed)
            {
                return;
            }
            
            this.Invoke(new Action(() =>
            {
                messageLabel.Text = "Client offline";
                messageLabel.BringToFront();
            }));
        }

        public void ShowNoContentMessage()
        {
            if (this.IsDisposed)
            {
                return;
            }
            
            this.Invoke(new Action(() =>
            {
                messageLabel.Text = "No server content";
                messageLabel.BringToFront();
            }));
        }

        /// <summary>
        /// Reverses the message methods: the label goes behind the tree and the tree is repainted
        /// so hidden rows draw again.
        /// </summary>
        public void ClearMessage()
        {
            if (this.IsDisposed)
            {
                return;
            }
            
            this.Invoke(new Action(() =>
            {
                messageLabel.Text = string.Empty;
                messageLabel.SendToBack();
                serverObjectTreeView.BringToFront();
                serverObjectTreeView.Invalidate();
            }));
        }

        /// <summary>
        /// The text control draws the row whose identifier equals ActiveIdentifier as active;
        /// Invalidate forces the repaint.
        /// </summary>
        public void MarkAsActive(Guid identifier)
        {
            textBox.ActiveIdentifier = identifier;
            serverObjectTreeView.Invalidate();
        }

        /// <summary>
        /// Only stores the version; OnLoad resolves and highlights it, so this must be called
        /// before the control loads to take effect.
        /// </summary>
        public void MarkVersionOwner(Guid lastActiveVersion)
        {
            activeVersion = lastActiveVersion;
        }

        /// <summary>
        /// Skipped when no session is active.
        /// </summary>
        public async Task CheckForSubscriptionUpdates(bool silent)
        {
            if (presenter != null)
            {
                await progressService.ExecuteWithProgress(presenter.CheckForSubscriptionUpdatesAsync(silent));
            }
        }

        /// <summary>
        /// Calls the given action when a refresh is done
        /// </summary>
        public void OnServerContentLoadedEnqueue(Action action)
        {
            EventHandler handler = null;
            onServerContentLoaded = handler = (_, _) =>
            {
                action();
                ServerContentLoaded -= handler;
            };

            ServerContentLoaded += onServerContentLoaded;
        }

        /// <summary>
        /// Locking is refused while the package holds uncommitted workflows; unlocking skips that
        /// check. The form gets its own progress service bound to the form.
        /// </summary>
        public async Task SetPackageLockStatus(ServerApplicationPackageFolderTreeNode node, bool lockStatus)
        {
            if (lockStatus && presenter.ContainsUncommittedVersions(new List<Node>() { node }))
            {
                MessageBox.Show("The package contains uncommited workflows.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (var form = new PackageLockForm())
            {
                form.ProgressServiceSet(new ProgressService(form, 6));
                form.Bind(lockStatus, node, this);
                form.ShowDialog();

                // Runs whether the dialog was confirmed or cancelled, followed by a reload notice
                // for the package identifier so other views refresh too.
                await ReloadContent();

                await this.PublishAsync(new PubSubServerObjectsReloaded(node.Identifier));
            }
        }

        private void PresenterRefreshMenus(object sender, EventArgs e)
        {
            ReloadMenus?.Invoke(sender, e);
        }

        /// <summary>
        /// Fires after the label editor commits. The presenter saves the new name of the selected
        /// node, and UpdateNodeName then tells listeners.
        /// </summary>
        private async void TextBoxOnLabelChanged(object sender, EventArgs eventArgs)
        {
            var selectedNode = serverObjectTreeView.SelectedNode?.Tag as Node;
            if (selectedNode == null || !AllowRename)
            {
                return;
            }

            await progressService.ExecuteWithProgress(presenter.RenamedNodeAsync(selectedNode));
            UpdateNodeName(selectedNode);
        }

        /// <summary>
        /// Raises ServerObjectRenamed for objects, menus and application packages; any other node
        /// kind, such as a plain folder, raises nothing. The first matching case wins.
        /// </summary>
        public void UpdateNodeName(Node selectedNode)
        {
            switch (selectedNode)
            {
                case ServerObjectTreeNode serverObjectTreeNode:
                    ServerObjectRenamed?.Invoke(this, new ObjectItemEventArgs() { ObjectIdentifier = serverObjectTreeNode.Identifier });
                    return;
                case ServerMenuTreeNode serverMenuTreeNode:
                    ServerObjectRenamed?.Invoke(this, new ObjectItemEventArgs() { ObjectIdentifier = serverMenuTreeNode.Identifier });
                    return;
                case ServerApplicationPackageTreeNode applicationPackageTreeNode:
                    ServerObjectRenamed?.Invoke(this, new ObjectItemEventArgs() { ObjectIdentifier = applicationPackageTreeNode.Identifier });
                    return;
            }
        }

        public void UpdateView()
        {
            Refresh();
        }

        /// <summary>
        /// Only the right button opens a menu, and never when the control is hosted in a
        /// ServerContentPickForm.
        /// </summary>
        private void ServerObjectTreeViewOnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            if (this.Parent is ServerContentPickForm)
            {
                return;
            }

            // Rows whose Tag is not a Node end up as null entries in this list.
            var selectedNodes = serverObjectTreeView.SelectedNodes.Select(x => x.Tag as Node).ToList();
            var node = serverObjectTreeView.SelectedNode;
            var nodeTag = node?.Tag as Node;

            rightClickItemContextMenu.Items.Clear();

            // The subscription Update item is offered only for a single selection and is greyed
            // out when the subscription is already at its latest version.
            if (selectedNodes.Count == 1)
            {
                if (nodeTag is SubscriptionTreeNode subscriptionItem)
                {
                    var updateItem = new ToolStripMenuItem { Name = "Update", Text = "Update", Enabled = !subscriptionItem.IsLatestVersion };
                    updateItem.Click += async (o, args) => await UpdateSubscribed(nodeTag as SubscriptionTreeNode);
                    rightClickItemContextMenu.Items.Add(updateItem);
                    rightClickItemContextMenu.Items.Add(new ToolStripSeparator());
                }
            }
            // The factory returns sections of items; a separator follows every section, including
            // the last one.
            var viewModels = _serverObjectViewModelFactory.GetToolStripMenuSectionsForNode(selectedNodes, node, this);
            foreach (var section in viewModels)
            {
                foreach (var toolStripMenuItem in section)
                {
                    var toolStripItem = StripItemCreator(toolStripMenuItem);
                    // Only one level of sub items is built; deeper SubItems are not shown.
                    if (toolStripMenuItem.SubItems != null && toolStripMenuItem.SubItems.Any())
                    {
                        foreach (var subItem in toolStripMenuItem.SubItems)
                        {
                            toolStripItem.DropDownItems.Add(StripItemCreator(subItem));
                        }
                    }

                    rightClickItemContextMenu.Items.Add(toolStripItem);
                }

                rightClickItemContextMenu.Items.Add(new ToolStripSeparator());
            }

            rightClickItemContextMenu.Show(this, e.Location);
        }

        /// <summary>
        /// Copies name, text and enabled state. When an item has both a delegated async action and
        /// a plain action, both handlers are attached and both run on one click.
        /// </summary>
        private static ToolStripMenuItem StripItemCreator(IToolStripMenuItem toolStripMenuItem)
        {
            var toolStripItem = new ToolStripMenuItem
            {
                Name = toolStripMenuItem.Name,
                Text = toolStripMenuItem.Text,
                Enabled = toolStripMenuItem.Enabled
            };

            if (toolStripMenuItem.HasDelegatedAction)
            {
                toolStripItem.Click += async (o, args) => await toolStripMenuItem.DelegatedAction();
            }

            if (toolStripMenuItem.HasAction)
            {
                toolStripItem.Click += (o, args) => toolStripMenuItem.Action();
            }

            return toolStripItem;
        }

        /// <summary>
        /// The helper is disposed after the update; ReloadContent is passed as the callback that
        /// refreshes the tree.
        /// </summary>
        private async Task UpdateSubscribed(SubscriptionTreeNode subscriptionTreeNode)
        {
            using (var helper = new ExportImportHelper(new Log4NetLogger(), progressService, presenter))
            {
                await helper.UpdateSubscription(subscriptionTreeNode, async () => await ReloadContent());
            }
        }

        /// <summary>
        /// Loads and deserializes the latest version to find the initial step and the swimlane
        /// holding it. Each data variable among the start parameters becomes a mapping with an
        /// empty value: variables OrderId and Customer give {OrderId: "", Customer: ""}.
        /// ToDictionary throws if two variables share a name.
        /// </summary>
        public async Task ShowLinkGenerator(ServerObjectTreeNode node, bool isMobileClientLink, bool isMobileDeepLink)
        {
            var latestVersion = presenter.GetLatestVersionIdentifier(node.Identifier);
            var data = await progressService.ExecuteWithProgress(presenter.GetVersionDataAsync(latestVersion));
            var container = ModelSerializer.DeserializeContainer(data);
            var items = ModelSerializer.DeserializeItems(container);
            var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
            var initalStep = items.OfType<InitialStepItem>().FirstOrDefault();
            var swimlane = swimlanes.FirstOrDefault(s => s.Contains(initalStep));
            var mappings = new Dictionary<string, string>();
            if (initalStep?.Configuration?.StartParameters?.WorkflowVariableCollection != null)
            {
                mappings = initalStep.Configuration.StartParameters.WorkflowVariableCollection
                    .Where(v => v.Type == ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.DataVariable)
                    .ToDictionary(v => v.Name, v => string.Empty);
            }

            // Mobile links ignore the object type; a deep link takes precedence over a plain
            // mobile link, and the non-mobile case picks a machine or web link by object type.
            switch (isMobileClientLink)
            {
                case true when isMobileDeepLink:
                    {
                        using var linkForm = new GenerateLinkForm();
                        var generateLinkConfiguration = new UserMobileClientDeepLinkConfiguration()
                        {
                            ServerObjectName = node.Text,
                            ServerObjectIdentifier = node.Identifier,
                            ParameterMappings = mappings
                        };

                        linkForm.Bind(generateLinkConfiguration, Enumerable.Empty<SharedUserProfile>());
                        linkForm.ShowDialog();
                        break;
                    }
                case true:
                    {
                        using var linkForm = new GenerateLinkForm();
                        var generateLinkConfiguration = new UserMobileClientLinkConfiguration()
                        {
                            ServerObjectName = node.Text,
                            ServerObjectIdentifier = node.Identifier,
                            ParameterMappings = mappings
                        };

                        linkForm.Bind(generateLinkConfiguration, Enumerable.Empty<SharedUserProfile>());
                        linkForm.ShowDialog();
                        break;
                    }
                default:
                    {
                        // && binds tighter than ||, so this matches a machine object, or a user
                        // object whose initial step sits in a machine swimlane. Any other type,
                        // such as a fragment, opens no form.
                        if (node.Type == ServerObjectType.Machine || node.Type == ServerObjectType.User && swimlane != null && swimlane.IsMachineSwimlane())
                        {
                            var users = (await progressService.ExecuteWithProgress(presenter.GetMachineUsers())).ToArray();

                            using var linkForm = new GenerateLinkForm();
                            var generateLinkConfiguration = new MachineGenerateLinkConfiguration()
                            {
                                ServerObjectName = node.Text,
                                ServerObjectIdentifier = node.Identifier,
                                ServerUrl = presenter.AdminSession.FlowSession.FlowClient.ServerAddress,
                                ParameterMappings = mappings
                            };

                            linkForm.Bind(generateLinkConfiguration, users);
                            linkForm.ShowDialog();
                        }
                        else if (node.Type == ServerObjectType.User)
                        {
                            // Web links are bound against the public users, with the previously
                            // used web client URL prefilled.
                            var users = await progressService.ExecuteWithProgress(presenter.GetPublicUsers());

                            using var linkForm = new GenerateLinkForm();
                            var generateLinkConfiguration = new AzureUserGenerateLinkConfiguration()
                            {
                                ServerObjectName = node.Text,
                                ServerObjectIdentifier = node.Identifier,
                                ServerUrl = presenter.AdminSession.FlowSession.FlowClient.ServerAddress,
                                WebClientUrl = UserSettings.Instance.PreviousWebClientUrl,
                                PublicUser = string.Empty,
                                ParameterMappings = mappings
                            };

                            linkForm.Bind(generateLinkConfiguration, users);
                            linkForm.ShowDialog();
                            // Saves whatever URL the user left in the form so the next link starts
                            // from it.
                            UserSettings.Instance.PreviousWebClientUrl = generateLinkConfiguration.WebClientUrl;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Scheduling needs a workflow that can start without parameters and runs as a machine. For
        /// objects in a locked package this is read from the stored workflow header; otherwise the
        /// latest version is deserialized and its initial step and swimlane are inspected.
        /// </summary>
        public async Task ShowScheduleConfiguration(ServerObjectTreeNode node)
        {
            var latestVersion = presenter.GetLatestVersionIdentifier(node.Identifier);

            bool valid = false;
            bool startable = false;

            if (NodeIsInLockedApplicationPackage(node))
            {
                var workflowHeader = await progressService.ExecuteWithProgress(presenter.GetSharedDesignerWorkflowHeaderAsync(latestVersion));

                startable = workflowHeader.CanBeStartedWithoutParameters;
                // In the locked branch a header that starts in a machine lane qualifies for any
                // object type; the unlocked branch below accepts the lane only for user objects.
                valid = (node.Type == ServerObjectType.Machine || workflowHeader.StartsInMachineLane) && startable;
            }
            else
            {
                var content = await progressService.ExecuteWithProgress(presenter.GetVersionDataAsync(latestVersion));
                var container = ModelSerializer.DeserializeContainer(content);
                var items = ModelSerializer.DeserializeItems(container);
                var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
                var initalStep = items.OfType<InitialStepItem>().FirstOrDefault();
                var swimlane = swimlanes.FirstOrDefault(s => s.Contains(initalStep));
                // An initial step with no configuration counts as startable.
                startable = initalStep.Configuration == null || initalStep.Configuration.IsStartableWithoutParameters;

                var machineWorkflow = node.Type == ServerObjectType.User && swimlane != null && swimlane.IsMachineSwimlane();
                valid = (node.Type == ServerObjectType.Machine || machineWorkflow) && startable;
            }

            // The message picks the failing rule: a startable user workflow outside a machine lane
            // gets the lane message, and a workflow with required start parameters gets the
            // parameter message.
            if (!valid)
            {
                MessageBox.Show(startable ? "Workflow must start in machine lane or be a machine workflow." : "Workflow cannot have required start parameters.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // At least one machine user must exist, since the scheduler form is bound to that
            // list.
            var users = (await progressService.ExecuteWithProgress(presenter.GetMachineUsers())).ToArray();
            if (!users.Any())
            {
                MessageBox.Show("Missing machine users", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using var form = new WorkflowSchedulerForm();
            form.ProgressServiceSet(new ProgressService(form, 6));
            await form.Bind(node.Text, node.Identifier, users);
            form.ShowDialog();

            // A non-silent reload so schedule changes show in the tree icons.
            await ReloadContent(false);
        }

        /// <summary>
        /// Wired to KeyUp; Delete with at least one selected row runs the same confirm-and-delete
        /// flow as the menu.
        /// </summary>
        private async void ServerObjectTreeViewOnKeyPress(object sender, KeyEventArgs e)
        {
            var selectedNodes = serverObjectTreeView.SelectedNodes.Select(x => x.Tag as Node).ToList();
            if (e.KeyCode == Keys.Delete && selectedNodes.Count > 0)
            {
                await DeleteMenuItemOnClick(selectedNodes);
            }
        }

        /// <summary>
        /// Runs a chain of checks before exporting, each able to abort. Uncommitted versions: a
        /// package folder first in the list always aborts after an OK-only warning, while other
        /// selections continue on OK. Dead dependencies warn once. A single package folder exports
        /// as a package. A single object with dead version dependencies may be exported together
        /// with them. Menu references warn once more before the final export by count and type.
        /// </summary>
        public async Task ExportMenuItemOnClick(List<Node> nodes)
        {
            if (presenter.ContainsUncommittedVersions(nodes))
            {
                // When the first node is a package folder the dialog has only OK, and the check
                // below returns because of that button choice.
                var dialogButton = nodes[0] is ServerApplicationPackageFolderTreeNode ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel;
                if (MessageBox.Show("One or more objects contain uncommitted versions, only objects with committed versions will be exported.", "Export",
                    dialogButton, MessageBoxIcon.Warning) == DialogResult.Cancel || dialogButton == MessageBoxButtons.OK)
                {
                    return;
                }
            }

            if (await exportImportService.ContainsDeadVersionDependencies(nodes)
                || exportImportService.ContainsDeadObjectDependenciesFromMenus(nodes))
            {
                if (MessageBox.Show("One or more objects contain references to objects or versions not included in this export.", "Export",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return;
                }
            }

            if (nodes.SingleSelectedApplicationPackageFolderOrNull() is ServerApplicationPackageFolderTreeNode packageFolderTreeNode)
            {
                await exportImportService.ExportApplicationPackage(packageFolderTreeNode);
                return;
            }

            // Example: one workflow whose version uses a version not selected passes this check,
            // the user answers Yes, and the workflow is exported with all its dependencies; No
            // falls through to a plain single export.
            var containSingleServerObjectWithUnincludedDependencies = nodes.Count == 1 && nodes[0] is ServerObjectTreeNode;
            if (containSingleServerObjectWithUnincludedDependencies)
            {
                containSingleServerObjectWithUnincludedDependencies = await exportImportService.ContainsDeadVersionDependencies(nodes);
            }

            if (containSingleServerObjectWithUnincludedDependencies
                && MessageBox.Show("Would you like to include all dependencies?",
                    "Export",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                await exportImportService.ExportSingleObjectWithDependencies((ServerObjectTreeNode)nodes[0]);
                return;
            }

            // This can warn a second time for the same menus already covered by the dependency
            // warning above.
            if (exportImportService.ContainsDeadObjectDependenciesFromMenus(nodes)
                && MessageBox.Show("One or more menus contain references to objects that isn't included in this export, those menu items needs to be solved manual after import.",
                "Export",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                return;
            }

            if (nodes.Count == 1 && nodes[0] is ServerObjectTreeNode)
            {
                await exportImportService.ExportSingleObject((ServerObjectTreeNode)nodes[0]);
            }
            else if (nodes.Count == 1 && nodes[0] is ServerMenuTreeNode)
            {
                await exportImportService.ExportSingleMenu((ServerMenuTreeNode)nodes[0]);
            }
            else
            {
                await exportImportService.ExportPackage(nodes);
            }
        }

        /// <summary>
        /// The tree is reloaded after the prompt completes, whatever the user chose in it.
        /// </summary>
        public async Task ImportMenuItemOnClick(Node targetNodeOrNull)
        {
            await exportImportService.PromptImport(targetNodeOrNull);
            await ReloadContent();
        }

        public async Task SubscribeMenuItemOnClick(Node targetNodeOrNull)
        {
            using (var helper = new ExportImportHelper(new Log4NetLogger(), progressService, presenter))
            {
                await helper.PromptSubscribe(targetNodeOrNull, async () => await ReloadContent());
            }
        }

        /// <summary>
        /// Checks subscriptions for updates first, so the non-silent reload that follows shows
        /// their new state.
        /// </summary>
        public async Task RefreshMenuItemOnClick()
        {
            await CheckForSubscriptionUpdates(false);
            await ReloadContent(false);
        }

        /// <summary>
        /// Rewrites the latest version's data for the node's current application package and saves
        /// it back under the same version identifier with its existing dependencies and empty
        /// prerequisites. Any exception ends up in a message box rather than propagating.
        /// </summary>
        public async Task RemapMenuItemOnClick(ServerObjectTreeNode node)
        {
            try
            {
                var serverVersion = presenter.GetLatestVersionOrNull(node.Identifier);
                if (serverVersion == null)
                {
                    MessageBox.Show("Object contains no version", "Menu objects remapping error", MessageBoxButtons.OK);
                    return;
                }

                var containerData = await presenter.GetVersionDataAsync(serverVersion.VersionIdentifier);
                var remappedObject = await exportImportService.RemappingService.EnvironmentRemap(containerData, node.ApplicationPackageIdOrEmpty());
                containerData = remappedObject?.WorkflowContainerData;

                SharedFlowServerVersionPrerequisites prerequisites = SharedFlowServerVersionPrerequisites.Empty();
                await presenter.SaveVersionContentAsync(node.Identifier, serverVersion.VersionIdentifier, containerData, serverVersion.VersionDependencies, serverVersion.DirectDependenciesOrNull, prerequisites);
                await this.PublishAsync(new PubSubServerObjectsReloaded(node.Identifier));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Menu objects remapping error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Refuses everything if any publishable entry has an empty version, naming the first such
        /// one. Otherwise versions are compiled and published one by one; the first failure stops
        /// the loop, and earlier ones stay published. Example: three workflows where the second
        /// fails publish only the first, with no reload and no summary.
        /// </summary>
        public async Task PublishMenuItemOnClick(IEnumerable<Node> nodes)
        {
            var publishableVersionIdentifiers = presenter.GetPublishableObjectVersionIdentifiers(nodes.ToList()).ToList();
            if (ElbeRix.Framework.Util.MaybeExtensions.TryGetValue(ElbeRix.Framework.Util.EnumerableExtensions.FirstOrNone(publishableVersionIdentifiers, v => v.Version == Guid.Empty), out var missingPublishVersion))
            {
                MessageBox.Show("Can not publish " + missingPublishVersion.Name + ", make sure that it doesn't contain any unfinished versions.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var publishService = new PublishHelper(applicationPackageService, progressService, presenter);

            foreach (var publishableInformation in publishableVersionIdentifiers)
            {
                var result = await publishService.CompileAndPublishUnopenVersion(publishableInformation.Name, publishableInformation.Identifier, publishableInformation.Version, shouldPublishSubworkflows: true, shouldAskForPublishSubWorkflows: false);
                if (result)
                {
                    // Successful publishes raise the rename notification so listeners refresh that
                    // object.
                    ServerObjectRenamed?.Invoke(this, new ObjectItemEventArgs() { ObjectIdentifier = publishableInformation.Identifier });
                }
                else
                {
                    var name = publishableInformation.Name;
                    MessageBox.Show("An error occurred when publishing " + name + ", make sure workflow doesn't contain any blocking errors.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Calls the presenter directly instead of ReloadContent, so the renaming and
            // already-refreshing checks are not applied here.
            await progressService.ExecuteWithProgress(presenter.ReloadObjectsAsync());

            MessageBox.Show($"{publishableVersionIdentifiers.Count} workflows have been published.", "Publish", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public async Task DeleteMenuItemOnClick(List<Node> nodes)
        {
            // Check if any application package is locked (no need to check menus in node list)
            if (checkNodeInLockedPackage(nodes)) return;

            // Two or more nodes give a count, so three nodes produce "all 3 objects"; one node
            // uses its own text. First() throws on an empty list.
            string name = nodes.Count > 1
                ? $"all {nodes.Count} objects"
                : nodes.First().Text;

            if (MessageBox.Show($"Do you want to remove {name}?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }

            // Removal, reload and the deleted notice run in that order, so subscribers see the
            // tree after the removal.
            await progressService.ExecuteWithProgress(presenter.RemoveNodesAsync(nodes));
            await ReloadContent();
            await this.PublishAsync(new PubSubServerContentNodeDeleted());
        }

        /// <summary>
        /// Folders that are application packages are checked as packages themselves; only the final
        /// locked-package answer is used.
        /// </summary>
        private bool NodeIsInLockedApplicationPackage(Node node)
        {
            var isApplicationPackage = node is ServerApplicationPackageFolderTreeNode;
            _serverObjectViewModelFactory.CheckNodeInLockedPackage(node, out var nodeInApplicationPackage, out var isPackageLocked, out var nodeInLockedPackage, isApplicationPackage);
            return nodeInLockedPackage;
        }

        /// <summary>
        /// Stops at the first node that lies in a locked package and reports the whole selection,
        /// not that node: two selected nodes give "You cannot delete all 2 objects in a locked
        /// Application Package."
        /// </summary>
        private bool checkNodeInLockedPackage(List<Node> nodes)
        {
            var isApplicationPackage = false;
            var nodeInLockedPackage = false;
            foreach (var node in nodes)
            {
                isApplicationPackage = node is ServerApplicationPackageFolderTreeNode;

                _serverObjectViewModelFactory.CheckNodeInLockedPackage(node, out _, out var isPackageLocked, out nodeInLockedPackage, isApplicationPackage);
                if (nodeInLockedPackage)
                {
                    var name = nodes.Count > 1 ? $"all {nodes.Count} objects" : nodes.First().Text;
                    MessageBox.Show($"You cannot delete {name} in a locked Application Package.", "Delete");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A folder passes its identifier as the parent; any other node passes Guid.Empty. An empty
        /// result means no menu was created and nothing else happens; otherwise the tree is
        /// reloaded so the new row exists before it is put into rename mode.
        /// </summary>
        public async Task NewMenuOnClick(Node selectedNode)
        {
            var guid = selectedNode is ServerFolderTreeNode newMenuItem ? newMenuItem.Identifier : Guid.Empty;
            var applicationPackageIdOrEmpty = selectedNode.ApplicationPackageIdOrEmpty();

            var result = await progressService.ExecuteWithProgress(presenter.TryCreateNewMenuConfigurationAsync(guid, applicationPackageIdOrEmpty));
            if (result != Guid.Empty)
            {
                await ReloadContent();

                StartEditNode(selectedNode, result);
            }
        }

        /// <summary>
        /// The parent folder is the folder itself, or the folder holding a folder content node, or
        /// Guid.Empty. The dialog is left to whoever handles ShowNewWorkflowForm.
        /// </summary>
        public void NewWorkflowOnClick(Node selectedNode)
        {
            var guid = selectedNode is ServerFolderTreeNode folderTreeNode
                                    ? folderTreeNode.Identifier
                                    : selectedNode is FolderContentTreeNode folderContentTreeNode
                                        ? folderContentTreeNode.FolderIdentifier
                                        : Guid.Empty;

            ShowNewWorkflowForm?.Invoke(guid, selectedNode.ApplicationPackageIdOrEmpty());
        }

        /// <summary>
        /// Creation must be followed by a reload, because StartEditNode searches the rebuilt rows
        /// for the new identifier.
        /// </summary>
        public async Task NewFolderOnClick(Node selectedNode)
        {
            var guid = await progressService.ExecuteWithProgress(presenter.NewFolderAsync(selectedNode));
            if (guid != Guid.Empty)
            {
                await ReloadContent();
                StartEditNode(selectedNode, guid);
            }
            else
            {
                MessageBox.Show("Could not create folder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public async Task NewApplicationPackageFolderOnClick(Node selectedNode)
        {
            var guid = await progressService.ExecuteWithProgress(presenter.NewApplicationPackageFolderAsync(selectedNode));
            if (guid != Guid.Empty)
            {
                await ReloadContent();
                StartEditNode(selectedNode, guid);
            }
            else
            {
                MessageBox.Show("Could not create application folder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Finds the row of the clicked parent and the row carrying the new identifier, expands the
        /// parent so the new row is visible, selects it and opens the editor. When no row matches,
        /// SelectedNode is set to null before the edit starts.
        /// </summary>
        private void StartEditNode(Node selectedNode, Guid guid)
        {
            var advNode = serverObjectTreeView.AllNodes.FirstOrDefault(n => n.Tag == selectedNode);
            var node = serverObjectTreeView.AllNodes.FirstOrDefault(n =>
            {
                var treeNode = n.Tag as IdentifiableTreeNode;
                return treeNode?.Identifier == guid;
            });

            // Invoke puts the selection and editor start on the UI thread.
            Invoke(new Action(() =>
            {
                if (advNode != null)
                {
                    advNode.IsExpanded = true;
                }

                serverObjectTreeView.SelectedNode = node;
                RenameNodeMenuItemOnClick();
            }));
        }

        /// <summary>
        /// Opens the inline editor on the currently selected row.
        /// </summary>
        public void RenameNodeMenuItemOnClick()
        {
            textBox.BeginEdit();
        }

        /// <summary>
        /// The helper is disposed before the reload runs.
        /// </summary>
        public async Task DuplicateNodeMenuItemOnClick(Node selectedNode)
        {
            using (var importExportHelper = new ExportImportHelper(new Log4NetLogger(), progressService, presenter))
            {
                await importExportHelper.DuplicateWorkflow(selectedNode);
            }

            await ReloadContent();
        }

        /// <summary>
        /// Application package rules run first: the package service must allow the move, and every
        /// dragged menu must be allowed out of its package. Dropping inside a folder moves the
        /// nodes into it; dropping on a row at Level 1 places them next to it; any other position
        /// does nothing. On success package ids are updated, the tree reloads, a reload notice goes
        /// out per moved object, and the moved nodes are selected again.
        /// </summary>
        private async void ServerObjectTreeViewOnDragDrop(object sender, DragEventArgs dragEventArgs)
        {
            // Read before any await, so a later change of the drop marker does not affect this
            // drop.
            var dropPositionNode = serverObjectTreeView?.DropPosition.Node?.Tag;

            if (IsApplicationPackage)
            {
                var targetNode = dropPositionNode as Node;
                if (!applicationPackageService.CanMoveAppPackageOrItsChild(dragNodes, targetNode))
                {
                    return;
                }

                var menus = dragNodes.Where(node => node is ServerMenuTreeNode);

                foreach (var node in menus)
                {
                    if (!await applicationPackageService.ApplicationPackagePresenter.CanMoveMenuFromApplicationPackage(((ServerMenuTreeNode)node).Identifier))
                    {
                        MessageBox.Show("Make sure all workflows connected with this menu are firstly moved outside of Application Package.", "Cannot move menu outside of Application Package.", MessageBoxButtons.OK);
                        return;
                    }
                }
            }

            var moveSucceeded = false;
            var folder = dropPositionNode as ServerFolderTreeNode;

            if (serverObjectTreeView.DropPosition.Position == NodePosition.Inside && folder != null)
            {
                moveSucceeded = await progressService.ExecuteWithProgress(presenter.MoveNodesAsync(dragNodes, folder));
            }
            else if (serverObjectTreeView.DropPosition.Node != null && serverObjectTreeView.DropPosition.Node.Level == 1)
            {
                moveSucceeded = await progressService.ExecuteWithProgress(presenter.PlaceNextToNodeAsync(dragNodes, dropPositionNode as Node));
            }

            if (moveSucceeded)
            {
                // Package changes are applied before the reload so the rebuilt tree already shows
                // the new package ids.
                var idsForReloadContent = await ApplyApplicationPackageChanges(dropPositionNode as Node);

                await ReloadContent();
                foreach (var id in idsForReloadContent)
                {
                    await this.PublishAsync(new PubSubServerObjectsReloaded(id));
                }
                // Reselection goes by identifier because the reload replaced the tree rows.
                MakeVisibleAndSelected(dragNodes);
            }
        }

        /// <summary>
        /// For each dragged node whose package differs from the target's, workflows have their
        /// components remapped and menus their roles mapped to the target package. Workflow package
        /// ids are always updated and collected for reload notices. Example: a workflow dragged
        /// from package A to a spot outside any package gets remapped to Guid.Empty and its package
        /// id set to Guid.Empty.
        /// </summary>
        public async Task<List<Guid>> ApplyApplicationPackageChanges(Node targetNode)
        {
            List<Guid> flowServerObjectIdsForReloadContent = new();

            if (!IsApplicationPackage)
            {
                return flowServerObjectIdsForReloadContent;
            }

            var targetApplicationPackageIdOrEmpty = targetNode.ApplicationPackageIdOrEmpty();

            foreach (var node in dragNodes)
            {
                var mappingRequired = node.ApplicationPackageIdOrEmpty() != targetApplicationPackageIdOrEmpty;
                if (node is ServerObjectTreeNode serverObjectTreeNode)
                {
                    if (mappingRequired)
                    {
                        await exportImportService.RemappingService.RemapComponents(serverObjectTreeNode, targetApplicationPackageIdOrEmpty);
                    }

                    await progressService.ExecuteWithProgress(applicationPackageService
                        .UpdateApplicationPackageIdForFsoOrWorkflowHeader(targetApplicationPackageIdOrEmpty,
                            serverObjectTreeNode.Identifier));

                    flowServerObjectIdsForReloadContent.Add(serverObjectTreeNode.Identifier);
                }

                if (node is ServerMenuTreeNode menuNode)
                {
                    // Role mapping happens only for menus the package presenter allows to move;
                    // the package id update below runs either way.
                    if (await applicationPackageService.ApplicationPackagePresenter.CanMoveMenuFromApplicationPackage(menuNode.Identifier))
                    {
                        if (mappingRequired)
                        {
                            await exportImportService.RemappingService.MapRoles(menuNode.Identifier, targetApplicationPackageIdOrEmpty);
                        }
                    }

                    // We need to always update the menu id since we might be moving the package outside of the application package.
                    await progressService.ExecuteWithProgress(presenter.UpdateMenuApplicationPackageId(menuNode, targetApplicationPackageIdOrEmpty));
                }
            }
            return flowServerObjectIdsForReloadContent;
        }

        /// <summary>
        /// Shows the Move cursor only for drags started here and only over a plain folder,
        /// excluding subscription and application package nodes, or over a row at Level 1, and only
        /// when the package service allows the move. Everything else shows no drop.
        /// </summary>
        private void ServerObjectTreeView_DragOver(object sender, DragEventArgs e)
        {
            if (dragNodes == null || !dragInProgress)
            {
                return;
            }

            if ((serverObjectTreeView.DropPosition.Position == NodePosition.Inside && serverObjectTreeView.DropPosition.Node?.Tag is ServerFolderTreeNode && !(serverObjectTreeView.DropPosition.Node.Tag is SubscriptionTreeNode) && !(serverObjectTreeView.DropPosition.Node.Tag is ServerApplicationPackageTreeNode))
                || (serverObjectTreeView.DropPosition.Node != null && serverObjectTreeView.DropPosition.Node.Level == 1))
            {
                // drag node over application package  or from application package to server content 
                var targetNode = serverObjectTreeView.DropPosition.Node?.Tag as Node;
                if (applicationPackageService.CanMoveAppPackageOrItsChild(dragNodes, targetNode))
                {
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Ignored unless AllowDragAndDrop is set and the left button is used. Subscribed rows,
        /// rows inside subscriptions and package settings rows never drag. DoDragDrop blocks until
        /// the drop ends, so dragInProgress is true exactly while DragOver and DragDrop can run.
        /// </summary>
        private void ServerObjectTreeViewOnItemDrag(object sender, ItemDragEventArgs itemDragEventArgs)
        {
            if (!AllowDragAndDrop)
            {
                return;
            }

            if (itemDragEventArgs.Button == MouseButtons.Left)
            {
                var selectedNodes = itemDragEventArgs.Item as TreeNodeAdv[];
                if (selectedNodes == null || selectedNodes.Length == 0)
                {
                    return;
                }

                if (selectedNodes.Any(n => n.IsSubscribedOrChildOfSubscribed()))
                {
                    // Do not drag subscribed items.
                    return;
                }

                if (selectedNodes.Any(n => n.IsApplicationPackagePackageSetting()))
                {
                    return;
                }

                // Rows whose Tag is not a Node become null entries in dragNodes.
                dragNodes = new List<TreeNodeAdv>(selectedNodes).Select(n => n.Tag as Node).ToArray();
                // Only the first dragged node is tested for being a fragment.
                var dragNode = dragNodes.Any() ? dragNodes.First() as ServerObjectTreeNode : null;
                dragInProgress = true;

                // If we drag a fragment we want to add an entire workflow, not the fragment
                if (dragNode != null && presenter.IsFragment(dragNode.Identifier))
                {
                    // The canvas receives a serialized IncludedWorkflowItem pointing at the
                    // fragment's latest version instead of the tree rows.
                    var include = new PasteBucket
                    {
                        XmlData = ModelSerializer.SerializeItems(new[] { new IncludedWorkflowItem()
                        {
                            Configuration = new DependentVersionConfiguration()
                            {
                                VersionIdentifier = presenter.GetLatestVersionIdentifier(dragNode.Identifier)
                            }
                        }})
                    };
                    serverObjectTreeView.DoDragDrop(include, DragDropEffects.All);
                }
                else
                {
                    serverObjectTreeView.DoDragDrop(selectedNodes, DragDropEffects.Move);
                }
                dragInProgress = false;
            }
        }

        /// <summary>
        /// Opening on selection only happens in single-click mode.
        /// </summary>
        private async void TreeViewOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            var selectedNode = serverObjectTreeView.SelectedNode?.Tag as IdentifiableTreeNode;

            if (selectedNode != null && OpenOnSingleClick)
            {
                await progressService.ExecuteWithProgress(presenter.TryOpenNodeAsync(selectedNode));
            }
        }

        private void PresenterOpenObject(OpenObjectEventArgs e)
        {
            OnOpenServerObject?.Invoke(e);
        }

        private void OnOpenMenu(Guid identifier)
        {
            OpenMenuConfiguration?.Invoke(identifier);
        }

        private void OnPackageOpen(object sender, Guid identifier)
        {
            OpenPackageConfiguration?.Invoke(sender, identifier);
        }

        /// <summary>
        /// Double-click opening is limited to the left button and is turned off in single-click
        /// mode so a row is not opened twice.
        /// </summary>
        private async void TreeViewOnNodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs treeNodeAdvMouseEventArgs)
        {
            var selectedNode = treeNodeAdvMouseEventArgs.Node.Tag as IdentifiableTreeNode;

            if (selectedNode != null && !OpenOnSingleClick && treeNodeAdvMouseEventArgs.Button == MouseButtons.Left)
            {
                await progressService.ExecuteWithProgress(presenter.TryOpenNodeAsync(selectedNode));
            }
        }

        /// <summary>
        /// Looks rows up by identifier because reloads create new rows. Each assignment to
        /// SelectedNode moves the selection, so with several matches the last one ends up selected.
        /// </summary>
        private void MakeVisibleAndSelected(IEnumerable<Node> selectedNodes)
        {
            foreach (FolderContentTreeNode selectedNode in selectedNodes.OfType<FolderContentTreeNode>())
            {
                var node = serverObjectTreeView.AllNodes.FirstOrDefault(
                    x => (x.Tag is FolderContentTreeNode folderNode) &&
                    folderNode.Identifier == selectedNode.Identifier);

                if (node != null)
                {
                    serverObjectTreeView.EnsureVisible(node);
                    serverObjectTreeView.SelectedNode = node;
                }
            }
        }
        private void ServerObjectTreeView_RowDraw(object sender, TreeViewRowDrawEventArgs e)
        {
            if (e.Node.Tag is ServerApplicationPackageTreeNode)
            {
                // Customize the row drawing here
                Rectangle rowRect = e.RowRect;

                // Define two points to draw the line
                Point startPoint1 = new Point(2, rowRect.Y + 1);
                Point endPoint1 = new Point(this.Width - 2, rowRect.Y + 1);

                Point startPoint2 = new Point(2, rowRect.Bottom - 1);
                Point endPoint2 = new Point(this.Width - 2, rowRect.Bottom - 1);

                // Draw a line from the start point to the end point
                e.Graphics.DrawLine(Pens.LightGray, startPoint1, endPoint1);

                e.Graphics.DrawLine(Pens.LightGray, startPoint2, endPoint2);
            }
        }

        /// <summary>
        /// Updates the visibility of nodes based on filtering.
        /// </summary>
        private void UpdateTreeFilter()
        {
            // BeginUpdate and EndUpdate stop the tree from repainting after every hide or expand.
            serverObjectTreeView.BeginUpdate();

            // ToHashSet removes any row reached more than once, so the count comparison below
            // works on distinct rows.
            var allNodes = serverObjectTreeView.AllNodes.SelectMany(GetAllNodes).ToHashSet();

            var showNodes = !string.IsNullOrEmpty(searchTextBox.Text)
                                ? serverObjectTreeView.AllNodes.SelectMany(n => FilterNodes(n, searchTextBox.Text)).ToHashSet()
                                : allNodes;

            if (showNodes.Count != allNodes.Count)
            {
                foreach (var node in allNodes.Where(n => showNodes.Contains(n) == false))
                {
                    node.IsHidden = true;
                }

                foreach (var node in showNodes)
                {
                    node.IsHidden = false;
                    node.Expand();
                }
            }
            else
            {
                foreach (var node in allNodes)
                {
                    node.IsHidden = false;
                    node.Collapse();
                }
            }

            serverObjectTreeView.EndUpdate();

            var firstShowNode = showNodes.OrderBy(n => n.Index).FirstOrDefault();

            // Skipped when no row matches, when the property was not found, or when the first
            // match is already the first visible row.
            if (firstShowNode != null && FirstVisibleRowPropertyInfo != null && (int)FirstVisibleRowPropertyInfo.GetValue(serverObjectTreeView) != firstShowNode.Index)
            {
                // Can't use serverObjectTreeView.EnsureVisible(firstShowNode) instead.
                // Because it expands n number of nodes above firstShowNode which is damn annoying and unnecessary.
                FirstVisibleRowPropertyInfo.SetValue(serverObjectTreeView, firstShowNode.Index);
                serverObjectTreeView.ScrollTo(firstShowNode);
            }
        }

        /// <summary>
        /// Finds the tree's non-public instance property FirstVisibleRow by reflection on its
        /// runtime type. A found property is cached in the static field; when it is not found, null
        /// is returned, the lookup runs again next time, and UpdateTreeFilter skips the scroll.
        /// </summary>
        private PropertyInfo FirstVisibleRowPropertyInfo
        {
            get
            {
                if (_firstVisibleRowPropertyInfo != null)
                {
                    return _firstVisibleRowPropertyInfo;
                }

                _firstVisibleRowPropertyInfo = serverObjectTreeView.GetType()
                .GetProperties(BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(p => p.Name == "FirstVisibleRow");

                return _firstVisibleRowPropertyInfo;
            }
        }

        /// <summary>
        /// A row matches when its text, one of its menu names (for menus) or one of its application
        /// names (for objects) contains the search text, ignoring case. A matching row yields
        /// itself and its whole subtree; a non-matching row yields itself only if some descendant
        /// matches, followed by those matches. Example: searching "inv" over folder Sales holding
        /// Invoice yields Sales, then Invoice and its children.
        /// </summary>
        private IEnumerable<TreeNodeAdv> FilterNodes(TreeNodeAdv node, string text)
        {
            var nodeText = node.Tag as Node;
            if (nodeText?.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || nodeText is ServerMenuTreeNode serverMenuTreeNode && serverMenuTreeNode.MenuNamesOrNull?.Any(m => m.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) == true
                || nodeText is ServerObjectTreeNode serverObjectTreeNode && serverObjectTreeNode.ApplicationNamesOrNull?.Any(m => m.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) == true)
            {
                yield return node;

                foreach (TreeNodeAdv subSubNode in GetAllNodes(node))
                {
                    yield return subSubNode;
                }
            }
            else
            {
                // Lazily evaluated, so the Any check and the loop each walk the children again.
                var children = node.Children.SelectMany(n => FilterNodes(n, text));

                if (children.Any())
                {
                    yield return node;
                }

                foreach (TreeNodeAdv subSubNode in children)
                {
                    yield return subSubNode;
                }
            }
        }

        /// <summary>
        /// Yields the row and then all its descendants depth first, parents before children.
        /// </summary>
        private IEnumerable<TreeNodeAdv> GetAllNodes(TreeNodeAdv node)
        {
            yield return node;

            foreach (TreeNodeAdv subSubNode in node.Children.SelectMany(GetAllNodes))
            {
                yield return subSubNode;
            }
        }

        /// <summary>
        /// Predicate the presenter applies to each server object. Seeded workflows are dropped
        /// first when ExcludeSeeded is set. An object marked as an offline resource passes when
        /// that flag is on; otherwise it passes only if its type's flag is set. Example: with Items
        /// = UserWorkflows only, a machine workflow returns false.
        /// </summary>
        private bool FilterServerObjects(SharedFlowServerObject serverObject)
        {
            if (ExcludeSeeded && presenter.IsSeedWorkflow(serverObject.Identifier))
            {
                return false;
            }

            // bool.Parse throws FormatException when the stored value is neither true nor false,
            // ignoring case.
            if ((Items & ItemFlags.OfflineResources) == ItemFlags.OfflineResources && serverObject.MetaData.ApplicationMetaData.TryGetValue("OfflineResource", out var value) && bool.Parse(value))
            {
                return true;
            }

            if ((Items & ItemFlags.UserWorkflows) == ItemFlags.UserWorkflows && serverObject.MetaData.Type == ServerObjectType.User)
            {
                return true;
            }

            if ((Items & ItemFlags.MachineWorkflows) == ItemFlags.MachineWorkflows && serverObject.MetaData.Type == ServerObjectType.Machine)
            {
                return true;
            }

            if ((Items & ItemFlags.Fragments) == ItemFlags.Fragments && serverObject.MetaData.Type == ServerObjectType.Fragment)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells listeners to close any windows showing the given object.
        /// </summary>
        public void CloseNodeWindows(Guid id)
        {
            ServerObjectDeletedOrLocked?.Invoke(this, new ObjectItemEventArgs() { ObjectIdentifier = id });
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private ActiveNodeTextBox textBox;
        private ClickThroughLabel messageLabel;
        private Aga.Controls.Tree.TreeViewAdv serverObjectTreeView;
        private SearchTextBox searchTextBox;
        private SolidLineControl separatorLine;

        /// <summary>
        /// Disposes the designer's component container before the base control disposes its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the search box at the top, a separator at y 26 and the tree from y 30 filling
        /// the rest; the message label sits over the tree at y 38. The tree uses multi selection
        /// and 40-pixel rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.serverObjectTreeView = new Aga.Controls.Tree.TreeViewAdv();
            this.separatorLine = new SolidLineControl();
            this.searchTextBox = new SearchTextBox();
            this.messageLabel = new ClickThroughLabel();
            this.textBox = new ActiveNodeTextBox();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.serverObjectTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.serverObjectTreeView.BackColor = System.Drawing.Color.White;
            this.serverObjectTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.serverObjectTreeView.ColumnHeaderHeight = 0;
            this.serverObjectTreeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.serverObjectTreeView.DefaultToolTipProvider = null;
            this.serverObjectTreeView.DragDropMarkColor = System.Drawing.Color.Black;
            this.serverObjectTreeView.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serverObjectTreeView.FullRowSelect = true;
            this.serverObjectTreeView.FullRowSelectActiveColor = System.Drawing.SystemColors.Highlight;
            this.serverObjectTreeView.FullRowSelectInactiveColor = System.Drawing.Color.Empty;
            this.serverObjectTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.serverObjectTreeView.Location = new System.Drawing.Point(0, 30);
            this.serverObjectTreeView.Model = null;
            this.serverObjectTreeView.Name = "serverObjectTreeView";
            this.serverObjectTreeView.NodeControls.Add(this.textBox);
            this.serverObjectTreeView.NodeFilter = null;
            this.serverObjectTreeView.RowHeight = 40;
            this.serverObjectTreeView.SelectedNode = null;
            this.serverObjectTreeView.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.serverObjectTreeView.ShowLines = false;
            this.serverObjectTreeView.ShowNodeToolTips = true;
            this.serverObjectTreeView.ShowPlusMinus = false;
            this.serverObjectTreeView.Size = new System.Drawing.Size(191, 308);
            this.serverObjectTreeView.TabIndex = 0;
            this.serverObjectTreeView.Text = "treeView";
            // 
            // separatorLine
            // 
            this.separatorLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLine.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.separatorLine.Location = new System.Drawing.Point(0, 26);
            this.separatorLine.Name = "separatorLine";
            this.separatorLine.Size = new System.Drawing.Size(193, 2);
            this.separatorLine.TabIndex = 5;
            this.separatorLine.Text = "separatorLine";
            // 
            // searchTextBox
            // 
            this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchTextBox.BackColor = System.Drawing.Color.White;
            this.searchTextBox.Location = new System.Drawing.Point(0, 1);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(191, 24);
            this.searchTextBox.TabIndex = 4;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.BackColor = System.Drawing.Color.White;
            this.messageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageLabel.ForeColor = System.Drawing.Color.DimGray;
            this.messageLabel.Location = new System.Drawing.Point(3, 38);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(90, 13);
            this.messageLabel.TabIndex = 3;
            this.messageLabel.Text = "No server content";
            // 
            // textBox
            // 
            this.textBox.ActiveIdentifier = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.textBox.DataPropertyName = "Text";
            this.textBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox.IncrementalSearchEnabled = true;
            this.textBox.LeftMargin = 3;
            this.textBox.ParentColumn = null;
            this.textBox.UseCompatibleTextRendering = true;
            // 
            // ServerContentPickerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.separatorLine);
            this.Controls.Add(this.searchTextBox);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.serverObjectTreeView);
            this.Name = "ServerContentPickerControl";
            this.Size = new System.Drawing.Size(191, 338);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
