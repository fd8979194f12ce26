/*
 * Runs the docked workspace of the workflow designer. It creates the tool panels once, docks them
 * into the main DockPanel, and opens, refreshes, saves and closes workflow, menu and application
 * package document tabs. Open requests from the server content tree, the version list, the main
 * form, menu tabs and the presenter are routed to TryOpenServerObject, which either reuses the
 * editor already open for the object or builds a new editor and tab. Each change of active
 * document runs a chain of handlers that decides which side panels are shown and what they
 * display. The per-session presenter and debugging service are created in ProvideSession, and the
 * current object and version identifiers record the last opened selection so repeated requests are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Designer.Services;
using ElbeRix.Flow.Designer.Communication;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Debugging;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData.ServerContentNode;
using PublishSubscribe.Extension;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

using ElbeRix.Framework.DotNet.Log;
namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>
    /// Implements the session callbacks: ProvideSession builds the per-session presenter and
    /// debugging service, SessionEnded closes the workflow tabs, and TryUnloadSessionDependencies
    /// saves every open workflow tab with a blocking save.
    /// </summary>
    class WorkflowArea : ISessionDependentObject
    {
        readonly DockPanel _mainDockPanel;
        readonly ProgressService _progressService;
        /// <summary>
        /// Not readonly because it is assigned at the end of ProvideSession; until then it is null,
        /// and CreateFlowCanvasDockableTab returns null instead of making a tab.
        /// </summary>
        DebuggingService _debuggingService;
        readonly MainForm _mainForm;

        /// <summary>
        /// The tool panels are created once in InitialDockables and the same instances are reused
        /// by Show, Reset, ShowHideSidePanels and layout restore through
        /// GetContentFromPersistString.
        /// </summary>
        FlowVersionDockable _flowObjectVersionView;
        FlowServerContentDockable _flowServerContentDockable;
        FlowElementsDockable _flowElements;
        FlowErrorListDockable _flowErrorListDockable;
        FlowFindListDockable _flowFindListDockable;
        FlowCanvasNavigatorDockable _flowCanvasNavigator;
        FlowPreviewDockable _flowPreview;
        FlowApplicationPackageMetadataDockable FlowApplicationPackageMetadataView;

        /// <summary>
        /// Starts as true; it is copied into each new editor and checked on tab activation to
        /// decide whether the editor refills the error list.
        /// </summary>
        bool _runtimeEvaluation = true;

        /// <summary>
        /// Null until ProvideSession runs and replaced with a new presenter for each session; most
        /// open, save and display-name calls go through it.
        /// </summary>
        WorkflowDocumentPresenter _presenter;
        readonly IApplicationPackageService _applicationPackageService;
        /// <summary>
        /// Used by both save paths and by StartSave to find the versions that the canvas items
        /// refer to directly.
        /// </summary>
        private readonly ICanvasItemDependencyCalculator canvasItemDependencyCalculator;
        /// <summary>
        /// Together with currentVersionIdentifier this holds the last object and version that were
        /// opened or activated. Guid.Empty in both means nothing is current, so the next open
        /// request is never skipped.
        /// </summary>
        Guid currentObjectIdentifier;
        Guid currentVersionIdentifier;

        /// <summary>
        /// Null whenever the active document is not a workflow canvas tab, for example a menu,
        /// package or debugger tab, or when no document is open.
        /// </summary>
        public FlowCanvasDockable CurrentTab => _mainDockPanel.ActiveDocument as FlowCanvasDockable;

        public WorkflowModelControl CurrentEditor => CurrentTab?.WorkflowEditor;

        /// <summary>
        /// Null when there is no workflow editor in front or its Tag is not a WorkflowEditorTag;
        /// ReloadSidePanels chooses its branch on this.
        /// </summary>
        public WorkflowEditorTag CurrentTag => CurrentEditor?.Tag as WorkflowEditorTag;

        public FlowDockContentCloseService FlowDockContentCloseService { get; }

        /// <summary>
        /// The panels are only created here, not docked; Show must be called later to place them.
        /// The presenter does not exist yet, so anything that needs it has to wait for
        /// ProvideSession.
        /// </summary>
        public WorkflowArea(MainForm mainForm, DockPanel mainDockPanel, ProgressService progressService)
        {
            _mainForm = mainForm;
            _mainDockPanel = mainDockPanel;
            _progressService = progressService;
            // Registration makes this object receive the session callbacks implemented at the end
            // of the class.
            SessionHandler.Current.RegisterSessionDependentObject(this);
            _mainForm.OpenWorkflow += TryOpenServerObject;

            InitialDockables();

            FlowDockContentCloseService = new FlowDockContentCloseService(_mainDockPanel);
            // Deletions announced over publish/subscribe close the matching tabs through the close
            // service, in addition to the ServerObjectDeleted event handled further down.
            this.Subscribe<PubSubServerContentNodeDeleted>(CloseDockContentsForDeletedObjects);
            // The package service is created once and handed to every workflow canvas tab that
            // CreateFlowCanvasDockableTab makes.
            _applicationPackageService = new ApplicationPackageService(_progressService, new ApplicationPackageConfigurationPresenter());
            canvasItemDependencyCalculator = new CanvasItemDependencyCalculator();
        }

        /// <summary>
        /// An auto-hidden find list would stay collapsed on Focus alone, so it is first made the
        /// active auto-hide content to slide it out.
        /// </summary>
        public void ShowSearch()
        {
            if (DockHelper.IsDockStateAutoHide(_flowFindListDockable.DockState))
            {
                _mainDockPanel.ActiveAutoHideContent = _flowFindListDockable;
            }
            _flowFindListDockable.Focus();
        }

        private void CloseDockContentsForDeletedObjects(PubSubServerContentNodeDeleted pubSubServerContentNodeDeleted)
        {
            FlowDockContentCloseService.CloseDockContentsForDeletedObjects();
        }

        /// <summary>
        /// Reloads the stored data of the tag's current version into the open editor of that object
        /// without marking it dirty; nothing happens when no editor for the object is open.
        /// </summary>
        public async Task FlowServerContentDockableReloadServerObject(Guid serverObjectIdentifier)
        {
            await UpdateEditor(serverObjectIdentifier);
        }

        /// <summary>
        /// Creates every tool panel and wires its events to this class. All panels except the
        /// package metadata panel have their close button hidden, so the user can hide them only
        /// through the designer's own commands.
        /// </summary>
        private void InitialDockables()
        {
            _flowServerContentDockable = new FlowServerContentDockable();
            _flowServerContentDockable.OnOpenServerObject += TryOpenServerObject;
            _flowServerContentDockable.OpenMenuConfiguration += OnOpenMenuConfiguration;
            _flowServerContentDockable.OpenPackageConfiguration += OnOpenPackageConfiguration;
            _flowServerContentDockable.ServerObjectRenamed += FlowServerContentDockableOnServerObjectRenamed;
            _flowServerContentDockable.ServerObjectDeleted += FlowServerContentDockableOnServerObjectDeleted;
            _flowServerContentDockable.ShowNewWorkflowForm += FlowServerContentDockableOnShowNewWorkflowForm;
            _flowServerContentDockable.CloseButtonVisible = false;

            _flowElements = new FlowElementsDockable
            {
                CloseButtonVisible = false
            };

            _flowObjectVersionView = new FlowVersionDockable
            {
            };
            // Choosing a version in the version list goes through the same open path as the server
            // content tree.
            _flowObjectVersionView.OnOpenObjectVersion += TryOpenServerObject;
            // Every change of the active document drives the side panels through
            // MainDockPanelOnActiveDocumentChanged.
            _mainDockPanel.ActiveDocumentChanged += MainDockPanelOnActiveDocumentChanged;
            _flowObjectVersionView.CloseButtonVisible = false;

            _flowErrorListDockable = new FlowErrorListDockable
            {
                CloseButtonVisible = false
            };
            _flowErrorListDockable.ErrorDoubleClick += FlowErrorListDockableOnFlowErrorDoubleClick;

            _flowFindListDockable = new FlowFindListDockable
            {
                CloseButtonVisible = false
            };
            _flowFindListDockable.ResultDoubleClick += FlowFindListDockableOnResultDoubleClick;

            _flowCanvasNavigator = new FlowCanvasNavigatorDockable
            {
                CloseButtonVisible = false
            };

            _flowPreview = new FlowPreviewDockable
            {
                CloseButtonVisible = false
            };

            // The metadata panel gets its package message handler from the dependency container
            // rather than from this class.
            FlowApplicationPackageMetadataView =
                new FlowApplicationPackageMetadataDockable(NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedApplicationPackageBasic>>());

            // When an auto-hide panel slides in or out, the canvas of the workflow in front is
            // repainted.
            _mainDockPanel.ActiveAutoHideContentChanged += RedrawFrontmostEditor;
            _flowServerContentDockable.ReloadMenus += FlowServerContentDockable_ReloadMenus;
        }

        /// <summary>
        /// Only a menu tab that is active is reloaded here; other menu tabs load their content when
        /// they become active, through ActiveDocumentAsMenu.
        /// </summary>
        private async void FlowServerContentDockable_ReloadMenus(object sender, EventArgs e)
        {
            if (_mainDockPanel.ActiveDocument is FlowMenuConfigurationDockable menu)
            {
                await menu.ReloadServerContent();
            }
        }

        /// <summary>
        /// A find result is highlighted only in the workflow tab in front; with no workflow tab
        /// active the double click does nothing.
        /// </summary>
        private async void FlowFindListDockableOnResultDoubleClick(object sender, CanvasItem canvasItem)
        {
            if (FrontmostWorkflowEditor != null)
                await FrontmostWorkflowEditor.HighlightItem(canvasItem);
        }

        private void RedrawFrontmostEditor(object sender, EventArgs eventArgs)
        {
            FrontmostWorkflowEditor?.ObjectCanvas.Invalidate();
        }

        /// <summary>
        /// The boolean returned by NewServerObject is not used by this handler.
        /// </summary>
        private async void FlowServerContentDockableOnShowNewWorkflowForm(Guid folderIdentifier, Guid applicationPackageId)
        {
            await NewServerObject(folderIdentifier, applicationPackageId);
        }

        private void OnOpenMenuConfiguration(Guid identifier)
        {
            // Runs on the UI thread because the request can come from other threads. An existing
            // tab for the identifier is activated before the empty identifier check, so an empty
            // identifier opens nothing new.
            _mainForm.Invoke(() =>
            {
                // Menu tabs are matched by a Guid stored in Tag; a tab whose Tag is not a Guid
                // never matches.
                var existingTab = _mainDockPanel.Documents.OfType<FlowMenuConfigurationDockable>()
                    .FirstOrDefault(x => x.Tag is Guid g && g == identifier);

                if (existingTab != null)
                {
                    existingTab.DockHandler.Activate();
                    return;
                }

                if (identifier == Guid.Empty)
                {
                    Logger.Log("Tried to open a menu with an empty GUID. Probably session is lost. ");
                    return;
                }

                existingTab = new FlowMenuConfigurationDockable();
                // The menu tab can ask for all side panels to be reloaded, for example after it
                // changes server content.
                existingTab.UpdateSidePanels += async (object o, EventArgs args) =>
                    {
                        await ReloadSidePanels();
                    };
                existingTab.Tag = identifier;
                // Objects opened from a menu tab go through the same open path as the server
                // content tree.
                existingTab.OpenServerObject += TryOpenServerObject;
                existingTab.Show(_mainDockPanel, DockState.Document);
                // Shown beside an open document the tab may not become the active one, which would load it.
                _ = existingTab.UpdateContent();
            });
        }

        /// <summary>
        /// Works like OnOpenMenuConfiguration, but an existing tab is found by its
        /// ApplicationPackageIdentifier instead of by Tag.
        /// </summary>
        private void OnOpenPackageConfiguration(object sender, Guid identifier)
        {
            _mainForm.Invoke(() =>
            {
                var existingTab =
                    _mainDockPanel.Documents.OfType<FlowApplicationPackageConfigurationDockable>()
                        .FirstOrDefault(x => x.ApplicationPackageIdentifier == identifier);
                if (existingTab != null)
                {
                    existingTab.DockHandler.Activate();
                    return;
                }
                if (identifier == Guid.Empty)
                {
                    Logger.Log(
                        "Tried to open a package with an empty GUID. Probably session is lost. ");
                    return;
                }

                var applicationPackageConfigurationDockable =
                    new FlowApplicationPackageConfigurationDockable(identifier,
                        NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedApplicationPackageBasic>>());
                // The identifier is also stored in Tag, which is what
                // FlowServerContentDockableOnServerObjectDeleted compares when closing package
                // tabs.
                applicationPackageConfigurationDockable.Tag = identifier;
                applicationPackageConfigurationDockable.Show(_mainDockPanel, DockState.Document);
                // The reload is started but not awaited, so the lambda returns to Invoke straight
                // away.
                _ = applicationPackageConfigurationDockable.ReloadContent();
                // The metadata panel is handed the branding presenter of the package tab that was
                // just created.
                FlowApplicationPackageMetadataView.SetBrandingPresenter(applicationPackageConfigurationDockable.BrandingPresenter);
            });
        }

        /// <summary>
        /// Each panel is docked at its default position only the first time; later calls just show
        /// it. The package metadata panel is hidden at the end and shown only when an application
        /// package tab is active.
        /// </summary>
        public void Show()
        {
            if (!_mainDockPanel.Contents.Contains(_flowServerContentDockable))
                _flowServerContentDockable.Show(_mainDockPanel, DockState.DockLeft);
            else
                _flowServerContentDockable.Show();
            _flowServerContentDockable.DockPanel.ActiveAutoHideContentChanged += RedrawFrontmostEditor;

            if (!_mainDockPanel.Contents.Contains(_flowElements))
            {
                // A pane is built around the server content tree and the elements panel is placed
                // below it, taking 0.3 of the left column.
                var paneServerContent =
                    _mainDockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(_flowServerContentDockable, DockState.DockLeft, true);
                _flowElements.Show(paneServerContent, DockAlignment.Bottom, 0.3);
            }
            else
                _flowElements.Show();

            if (!_mainDockPanel.Contents.Contains(_flowObjectVersionView))
                _flowObjectVersionView.Show(_mainDockPanel, DockState.DockRight);
            else
                _flowObjectVersionView.Show();

            // The navigator and the preview are both split off one pane built around the version
            // view; the pane is created only when at least one of them still has to be docked.
            DockPane previewAndObjectVersionPane = null;
            if (!_mainDockPanel.Contents.Contains(_flowCanvasNavigator))
            {
                previewAndObjectVersionPane =
                    _mainDockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(_flowObjectVersionView, DockState.DockRight, true);
                // The navigator sits below the version view and takes 0.2 of the right column.
                _flowCanvasNavigator.Show(previewAndObjectVersionPane, DockAlignment.Bottom, .2);
            }
            else
                _flowCanvasNavigator.Show();

            if (!_mainDockPanel.Contents.Contains(_flowPreview))
            {
                if (previewAndObjectVersionPane == null)
                    previewAndObjectVersionPane =
                    _mainDockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(_flowObjectVersionView, DockState.DockRight, true);
                // The preview sits above the version view and also takes 0.2.
                _flowPreview.Show(previewAndObjectVersionPane, DockAlignment.Top, 0.2);
            }
            else
                _flowPreview.Show();

            if (!_mainDockPanel.Contents.Contains(FlowApplicationPackageMetadataView))
            {
                var pane =
                    _mainDockPanel.Theme.Extender.DockPaneFactory.CreateDockPane(_flowPreview, DockState.DockRight, true);
                // The metadata panel goes into a pane built around the preview, ahead of the
                // preview, so both share that space.
                FlowApplicationPackageMetadataView.Show(pane, _flowPreview);
            }
            else
                FlowApplicationPackageMetadataView.Show();

            if (!_mainDockPanel.Contents.Contains(_flowErrorListDockable))
                _flowErrorListDockable.Show(_mainDockPanel, DockState.DockBottomAutoHide);
            else
                _flowErrorListDockable.Show();

            if (!_mainDockPanel.Contents.Contains(_flowFindListDockable))
                _flowFindListDockable.Show(_mainDockPanel, DockState.DockBottomAutoHide);
            else
                _flowFindListDockable.Show();

            // Hidden again straight after docking, because ActiveDocumentAsApplicationPackage is
            // the only place that shows it.
            FlowApplicationPackageMetadataView.Hide();
            // Showing the server content again at the end leaves it as the panel activated last.
            _flowServerContentDockable.Show();
        }

        /// <summary>
        /// Shows or hides the workflow side panels and the server tree as one group. The error list
        /// and find list are not touched, and showing also brings back the metadata panel whatever
        /// document is active.
        /// </summary>
        public void ShowHideSidePanels(bool show)
        {
            if (show)
            {
                _flowObjectVersionView.Show();
                _flowServerContentDockable.Show();
                _flowElements.Show();
                _flowCanvasNavigator.Show();
                _flowPreview.Show();
                FlowApplicationPackageMetadataView.Show();
            }
            else
            {
                _flowObjectVersionView.Hide();
                _flowServerContentDockable.Hide();
                _flowElements.Hide();
                _flowCanvasNavigator.Hide();
                _flowPreview.Hide();
                FlowApplicationPackageMetadataView.Hide();
            }
        }

        /// <summary>
        /// Every tool panel is detached and then docked again by Show; the debug session is ended
        /// first, and the active document handler is run again to refresh the panels.
        /// </summary>
        public void Reset()
        {
            // Setting DockPanel to null detaches the panel, so Contents no longer holds it and the
            // following Show docks it again at its default position instead of only showing it.
            if (_mainDockPanel.Contents.Contains(_flowServerContentDockable))
                _flowServerContentDockable.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowElements))
                _flowElements.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowObjectVersionView))
                _flowObjectVersionView.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowErrorListDockable))
                _flowErrorListDockable.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowFindListDockable))
                _flowFindListDockable.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowCanvasNavigator))
                _flowCanvasNavigator.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(_flowPreview))
                _flowPreview.DockPanel = null;

            if (_mainDockPanel.Contents.Contains(FlowApplicationPackageMetadataView))
                FlowApplicationPackageMetadataView.DockPanel = null;

            // Ended with the same argument as CloseDebugger before the panels are docked again.
            _debuggingService?.EndCurrentSession(true);

            Show();
            // Null sender and arguments are passed because the handler uses neither.
            MainDockPanelOnActiveDocumentChanged(null, null);
        }

        /// <summary>
        /// Maps saved dock layout strings to the existing panel instances, so a restored layout
        /// reuses them; unknown strings return null.
        /// </summary>
        public IDockContent GetContentFromPersistString(string persistString)
        {
            // The layout stores each panel under its full type name, so each name is compared with
            // the string of one panel type in turn.
            if (persistString == typeof(FlowServerContentDockable).ToString()) return _flowServerContentDockable;
            if (persistString == typeof(FlowElementsDockable).ToString()) return _flowElements;
            if (persistString == typeof(FlowVersionDockable).ToString()) return _flowObjectVersionView;
            if (persistString == typeof(FlowErrorListDockable).ToString()) return _flowErrorListDockable;
            if (persistString == typeof(FlowFindListDockable).ToString()) return _flowFindListDockable;
            if (persistString == typeof(FlowCanvasNavigatorDockable).ToString()) return _flowCanvasNavigator;
            if (persistString == typeof(FlowPreviewDockable).ToString()) return _flowPreview;
            if (persistString == typeof(FlowApplicationPackageMetadataDockable).ToString()) return FlowApplicationPackageMetadataView;
            return null;
        }

        /// <summary>
        /// The server tree is reloaded first; the package check then refreshes the active package
        /// tab, and does nothing when the active document is of any other kind.
        /// </summary>
        public async Task ReloadContent()
        {
            await _flowServerContentDockable.ReloadContent();
            await ActiveDocumentAsApplicationPackage();
        }

        private void TryOpenServerObject(OpenObjectEventArgs e)
        {
            try
            {
                // Opening the same object and version that is already current does nothing, so
                // repeated events for one selection do not reload the tab.
                if (currentObjectIdentifier == e.ObjectIdentifier && currentVersionIdentifier == e.VersionIdentifier)
                    return;

                // The identifiers are recorded before the open is dispatched. The lambda is async,
                // so Invoke returns at its first await; a failure anywhere in it is handled inside
                // the lambda, which clears the current identifiers.
                currentObjectIdentifier = e.ObjectIdentifier;
                currentVersionIdentifier = e.VersionIdentifier;
                // The cast makes the async lambda an Action, that is, an async void delegate.
                _mainForm.Invoke((Action)(async () =>
                {
                    try
                    {
                        // A non-null result means the object was already open; that editor was
                        // activated and switched to the requested version if needed, and it is
                        // told the version changed instead of getting a new tab.
                        WorkflowModelControl existingEditor = await OpenServerObject(e);
                        if (existingEditor != null)
                        {
                            await existingEditor.ServerObjectVersionChanged();
                            return;
                        }

                        Logger.Log("BEGIN OpenServerObject");
                        // Only objects without an open editor reach this point and get a new tab.
                        await CreateTabToServerObject(e);
                        Logger.Log("END OpenServerObject");
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("[WorkflowArea] Failed to open server object: {0}", ex.Message);
                        currentObjectIdentifier = Guid.Empty;
                        currentVersionIdentifier = Guid.Empty;
                        // CreateTabToServerObject may have disabled the main area before the
                        // failure, so it is enabled again here.
                        EnableMain();
                    }
                }));
            }
            catch 
            {
                // Any failure here clears the current identifiers, so the next request for the
                // same object is not skipped by the check above.
                currentObjectIdentifier = Guid.Empty;
                currentVersionIdentifier = Guid.Empty;
            }
        }

        /// <summary>
        /// Raised by a canvas tab when it starts a new version; recording it keeps
        /// TryOpenServerObject from reloading the tab when that version is opened next.
        /// </summary>
        private void OnNewVersionStarted(object sender, StartEditArgs e)
        {
            currentObjectIdentifier = e.Identifier;
            currentVersionIdentifier = e.VersionIdentifier;
        }

        /// <summary>
        /// Returns the already open editor for the object, or null when none is open and the caller
        /// should create a tab.
        /// </summary>
        private async Task<WorkflowModelControl> OpenServerObject(OpenObjectEventArgs e)
        {
            // Editors are matched by object only, so one editor serves every version of an object.
            // For example, with object A open at version 1, a request for A at version 2 reuses
            // that editor and switches it to version 2.
            var editor = OpenWorkflowEditors.FirstOrDefault(control => control.WorkflowEditorTag.Identifier == e.ObjectIdentifier);
            if (editor == null)
                return null;

            // The editor's parent control is the canvas tab created for it in
            // CreateFlowCanvasDockableTab.
            var tabDocument = (FlowCanvasDockable)editor.Parent;
            tabDocument.ClearSaved();
            // Activating the tab changes the active document, which runs the side panel refresh
            // for the workflow.
            tabDocument.DockHandler.Activate();

            // When another version of an open object is requested, the edits in the current
            // version are saved before the tag is moved to the new version and its content is
            // loaded.
            if (editor.WorkflowEditorTag.VersionIdentifier != e.VersionIdentifier)
            {
                await SaveServerObject(editor);
                editor.WorkflowEditorTag.Name = e.Name;
                editor.WorkflowEditorTag.VersionIdentifier = e.VersionIdentifier;
                // The tag already names the new version here, and the content comes from the data
                // load task in the event arguments.
                await UpdateEditorContent(tabDocument, editor, e);
            }

            // Editability is set again from whether the version in front is read-only.
            await UpdateEditorEnabled();
            return editor;
        }

        /// <summary>
        /// Every workflow tab of the renamed object gets its text from the presenter's display name
        /// for its tag's object and version, and menu tabs with the same identifier update their
        /// own texts; the side panels are reloaded last.
        /// </summary>
        private async void FlowServerContentDockableOnServerObjectRenamed(object sender, ObjectItemEventArgs objectItemEventArgs)
        {
            foreach (var tab in _mainDockPanel.Contents.OfType<FlowCanvasDockable>().Where(
                t =>
                {
                    var tag = t.WorkflowEditor.Tag as WorkflowEditorTag;
                    return tag != null && tag.Identifier == objectItemEventArgs.ObjectIdentifier;
                }))
            {
                var tag = (WorkflowEditorTag) tab.WorkflowEditor.Tag;
                tab.TabText = await _presenter.ObjectDisplayNameOrNullAsync(tag.Identifier, tag.VersionIdentifier);
            }
            foreach (var tab in _mainDockPanel.Contents.OfType<FlowMenuConfigurationDockable>().Where(
                   t => (Guid)(t).Tag == objectItemEventArgs.ObjectIdentifier))
            {
                tab.UpdateTexts();
            }

            await ReloadSidePanels();
        }

        /// <summary>
        /// Closes every workflow, menu and package tab that belongs to the deleted object. Closing
        /// a workflow tab runs TabOnClosing, which saves it before it goes.
        /// </summary>
        private void FlowServerContentDockableOnServerObjectDeleted(object sender,
            ObjectItemEventArgs objectItemEventArgs)
        {
            var tabs = _mainDockPanel.Contents.OfType<FlowCanvasDockable>().Where(
                t =>
                {
                    var tag = t.WorkflowEditor.Tag as WorkflowEditorTag;
                    return tag != null && tag.Identifier == objectItemEventArgs.ObjectIdentifier;
                });
            // The matching tabs are copied to a list first because each Close changes the dock
            // panel's contents while they are being enumerated.
            foreach (var tab in tabs.ToList()) tab.Close();

            var menus = _mainDockPanel.Contents.OfType<FlowMenuConfigurationDockable>().Where(
                x => (Guid)(x).Tag == objectItemEventArgs.ObjectIdentifier);
            while (menus.Any()) menus.First().Close();

            // Package tabs without a Tag are skipped before the Guid cast.
            var applicationPackages = _mainDockPanel.Contents.OfType<FlowApplicationPackageConfigurationDockable>().Where(
                x => x.Tag != null && (Guid)(x).Tag == objectItemEventArgs.ObjectIdentifier);
            while (applicationPackages.Any()) applicationPackages.First().Close();
        }

        /// <summary>
        /// A problem without a search condition points at a canvas item: that item is highlighted,
        /// then either the included workflow it refers to is opened or the item's editor is shown.
        /// A problem with a search condition is passed on to the find list instead.
        /// </summary>
        private async void FlowErrorListDockableOnFlowErrorDoubleClick(
            object sender, FlowErrorListDockable.ErrorListViewDoubleClickEventArgs args)
        {
            if (args.Problem.SearchCondition == null)
            {
                WorkflowModelControl editor = FrontmostWorkflowEditor;
                if (editor == null)
                    return;
                await editor.HighlightItem(args.Problem.ImageItemOrNull);
                if (args.Problem.ImageItemOrNull is IncludedWorkflowItem iwi) // jump to the selected include's Editor tab
                {
                    // The included workflow's version is looked up on the server by the version
                    // recorded in the include's configuration.
                    var version =
                        await _presenter.AdminSession.WorkflowAdminSession.GetServerVersion(
                            iwi.Configuration.VersionIdentifier);

                    if (version == null)
                    {
                        MessageBox.Show(
                            args.Problem.ImageItemOrNull.TextLabelItemText + " could not be found in the Environment.",
                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    string name = _presenter.AdminSession.WorkflowAdminSession.GetWorkflowName(version.ServerObjectIdentifier);
                    // The data load is started on the thread pool so it can run while the tab is
                    // prepared; UpdateEditorContent later awaits it under the progress display.
                    Task<string> dataLoadTask =
                        Task.Run(() => _presenter.AdminSession.WorkflowAdminSession.GetWorkflowData(version));

                    // Opening through TryOpenServerObject means an editor already open for the
                    // included workflow is reused rather than a second tab being made.
                    TryOpenServerObject(new OpenObjectEventArgs(version.ServerObjectIdentifier,
                        version.VersionIdentifier, name, version.VersionNumber, dataLoadTask));
                }
                else
                {
                    await editor.EditItem(args.Problem.ImageItemOrNull);
                }
            }
            else
            {
                _flowFindListDockable.SearchForTerm(args.Problem.SearchCondition);
            }
        }

        /// <summary>
        /// Waits for the event's data load under the progress display and puts the data into the
        /// editor, either as a model or, with loadSourceCodeOnly, as raw source in repair mode. The
        /// tab text, menu buttons, version view and preview are then set from the event's object
        /// and version.
        /// </summary>
        private async Task UpdateEditorContent(FlowCanvasDockable tab, WorkflowModelControl editor, OpenObjectEventArgs args, bool loadSourceCodeOnly = false)
        {
            var workflowTag = editor.WorkflowEditorTag;
            editor.UpdateConnectorProvider();
            var updateHelper = new UpdateHelper(_progressService, _presenter);
            var data = await _progressService.ExecuteWithProgress(args.DataLoadAsyncTask);
            if (loadSourceCodeOnly)
            {
                editor.InRepairMode = true;
                updateHelper.UpdateRawSourceCodeInEditor(editor, workflowTag, data);
            }
            else
            {
                await updateHelper.UpdateContentInEditor(editor, data);
            }
            tab.TabText = await _presenter.ObjectDisplayNameOrNullAsync(args.ObjectIdentifier, args.VersionIdentifier);
            await tab.UpdateMenuButtonState();
            // The version view follows the object, and the preview follows both the object and the
            // version from the event arguments.
            _flowObjectVersionView.SetWorkflowIdentifier(workflowTag.Identifier);

            _flowPreview.SetIdentifiers(workflowTag.Identifier, args.VersionIdentifier);
        }

        /// <summary>
        /// The handlers are tried in order and the first one that recognises the active document
        /// wins; a debugger tab leaves every side panel as it is.
        /// </summary>
        private async void MainDockPanelOnActiveDocumentChanged(object sender, EventArgs eventArgs)
        {
            if (await ActiveDocumentIsDebugger())
                return;

            if (await ActiveDocumentAsWorkflow())
                return;

            if (await ActiveDocumentAsMenu())
                return;

            if (await ActiveDocumentAsApplicationPackage())
                return;

            // Reached when no document is active or its type is not handled: the side panels are
            // emptied and the workflow panels are shown again.
            _flowPreview.ClearContent();
            await _flowObjectVersionView.ClearContent();
            _flowCanvasNavigator.Clear();
            _flowErrorListDockable.Problems = null;
            _flowErrorListDockable.Editor = null;
            _flowFindListDockable.SearchResult = null;
            _flowFindListDockable.Editor = null;
            _flowObjectVersionView.MarkAsActive(Guid.Empty);
            _flowServerContentDockable.MarkAsActive(Guid.Empty);

            _flowPreview.Show();
            _flowObjectVersionView.Show();
            _flowCanvasNavigator.Show();
            _flowElements.Show();
            _flowErrorListDockable.Show();
            _flowFindListDockable.Show();
            FlowApplicationPackageMetadataView.Hide();
        }


        /// <summary>
        /// Wrapped in a Task only so that every check in the active document chain has the same
        /// awaitable shape.
        /// </summary>
        private Task<bool> ActiveDocumentIsDebugger()
        {
            return Task.FromResult(_mainDockPanel.ActiveDocument is FlowDebuggerDockable);
        }

        private async Task<bool> ActiveDocumentAsWorkflow()
        {
            var tab = _mainDockPanel.ActiveDocument as FlowCanvasDockable;
            var editor = tab?.WorkflowEditor;
            if (editor == null)
                return false;

            // A new handler is attached each time this tab becomes active and none is ever
            // removed, so switching back and forth adds more handlers to the same editor.
            editor.ActiveCanvasChanged += (object o, EventArgs args) =>
            {
                _flowCanvasNavigator.SetCanvas(editor.GetFrontMostObjectCanvas());
            };

            // The navigator gets the editor's front-most canvas now; the handler above keeps it
            // updated when the editor changes its active canvas later.
            _flowCanvasNavigator.SetCanvas(editor.GetFrontMostObjectCanvas());
            if (editor.Tag is WorkflowEditorTag serverObjectTag)
            {
                // Preview and version list are reloaded silently for the tag's object, and both
                // the version list and the server tree mark what is shown.
                await _flowPreview.SilentReloadContent(serverObjectTag.Identifier, serverObjectTag.VersionIdentifier);
                await _flowObjectVersionView.SilentReloadContent(serverObjectTag.Identifier);
                _flowObjectVersionView.MarkAsActive(serverObjectTag.VersionIdentifier);
                _flowServerContentDockable.MarkAsActive(serverObjectTag.Identifier);
                // Keeps the current identifiers in step with the active tab, so
                // TryOpenServerObject skips a request for what is already shown.
                currentObjectIdentifier = serverObjectTag.Identifier;
                currentVersionIdentifier = serverObjectTag.VersionIdentifier;
                await tab.UpdateMenuButtonState();
            }
            // Binding both lists to this editor means EditorShowErrors and EditorHintErrorItem
            // accept events from this editor only, because they compare the sender with the error
            // list's editor.
            _flowFindListDockable.Editor = editor;
            _flowErrorListDockable.Editor = editor;

            // Both branches clear the error list first; only with runtime evaluation is the editor
            // asked to refill it.
            if (_runtimeEvaluation)
            {
                _flowErrorListDockable.Problems = Enumerable.Empty<WorkflowProblem>();
                editor.UpdateErrorList(highlight: true);
            }
            else
            {
                _flowErrorListDockable.Problems = Enumerable.Empty<WorkflowProblem>();
            }

            _flowPreview.Show();
            _flowObjectVersionView.Show();
            _flowCanvasNavigator.Show();
            _flowElements.Show();
            _flowErrorListDockable.Show();
            _flowFindListDockable.Show();
            FlowApplicationPackageMetadataView.Hide();
            // Re-enables the main area and recomputes whether the editor in front may be edited.
            EnableMain();

            // The editor's connector provider is refreshed after the panels are set for the new
            // tab.
            editor.UpdateConnectorProvider();

            return true;
        }

        private async Task<bool> ActiveDocumentAsMenu()
        {
            IDockContent document = _mainDockPanel.ActiveDocument;
            if (!(document is FlowMenuConfigurationDockable menuTab))
                return false;

            // When the menu content cannot be loaded, false is returned and the handler goes on to
            // the application package check and then the clearing of the side panels.
            if (!await menuTab.UpdateContent())
            {
                MessageBox.Show(
                    "Could not load menu items. Did you login from another device? Try closing the menu and re-open it.",
                    "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
            // The menu's identifier comes from the Guid stored in Tag when the tab was opened, and
            // the server tree marks it as active.
            _flowServerContentDockable.MarkAsActive((Guid)menuTab.Tag);
            // None of the workflow panels apply to a menu, so they are hidden, as is the metadata
            // panel.
            _flowPreview.Hide();
            _flowObjectVersionView.Hide();
            _flowCanvasNavigator.Hide();
            _flowElements.Hide();
            _flowErrorListDockable.Hide();
            _flowFindListDockable.Hide();
            FlowApplicationPackageMetadataView.Hide();

            return true;
        }

        /// <summary>
        /// The package tab is reloaded each time it becomes active, and this is the only handler
        /// that shows the metadata panel.
        /// </summary>
        private async Task<bool> ActiveDocumentAsApplicationPackage()
        {
            IDockContent document = _mainDockPanel.ActiveDocument;
            if (!(document is FlowApplicationPackageConfigurationDockable applicationPackageTab))
                return false;

            await applicationPackageTab.ReloadContent();
            _flowServerContentDockable.MarkAsActive(applicationPackageTab.ApplicationPackageIdentifier);
            _flowPreview.Hide();
            _flowObjectVersionView.Hide();
            _flowCanvasNavigator.Hide();
            _flowElements.Hide();
            _flowErrorListDockable.Hide();
            _flowFindListDockable.Hide();
            FlowApplicationPackageMetadataView.Show();

            return true;
        }

        /// <summary>
        /// Gives the same editor as CurrentEditor, read straight from the active document.
        /// </summary>
        public WorkflowModelControl FrontmostWorkflowEditor =>
            (_mainDockPanel.ActiveDocument as FlowCanvasDockable)?.WorkflowEditor;

        /// <summary>
        /// Evaluated again on each enumeration over all dock contents, so it always reflects the
        /// workflow tabs that are currently docked.
        /// </summary>
        public IEnumerable<WorkflowModelControl> OpenWorkflowEditors =>
            _mainDockPanel.Contents.OfType<FlowCanvasDockable>().Select(t => t.WorkflowEditor);

        public bool IsServerContentRefreshing => _flowServerContentDockable.IsRefreshing;

        #region Private dockable helpers

        /// <summary>
        /// The closing tab is saved before it may close; a failed save cancels the close unless
        /// the user chooses to close the tab anyway.
        /// </summary>
        private async void TabOnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var tab = sender as FlowCanvasDockable;
            if (tab == null)
            {
                // Anything other than a workflow tab that raises this event is never allowed to
                // close.
                e.Cancel = true;
                return;
            }

            // A tab owning the running debug session cannot close until that session ends.
            if (_debuggingService.CheckActiveSession(tab))
            {
                e.Cancel = true;
                MessageBox.Show("Cannot close editor with active debug session", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The current identifiers are cleared before the save so a later open of the same
            // object is not skipped.
            currentObjectIdentifier = Guid.Empty;
            currentVersionIdentifier = Guid.Empty;
            // The close is cancelled at once and the tab is closed again after a successful save,
            // or after a failed one when the user agrees to lose the edits.
            e.Cancel = true;
            // The dialog is shown only when the save returns false, because the second operand of
            // || is evaluated only then.
            if (await SaveServerObject(tab.WorkflowEditor) ||
                MessageBox.Show("The workflow could not be saved. Close it anyway?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // The handler is removed before the second Close, so that close is neither
                // cancelled again nor followed by another save.
                tab.Closing -= TabOnClosing;
                tab.Close();
            }
        }

        /// <summary>
        /// Builds an editor for the object and version in the event arguments; the editor is given
        /// a new header with newly generated identifiers, no swimlanes, and the current runtime
        /// evaluation setting.
        /// </summary>
        private WorkflowModelControl CreateNewWorkflowEditor(bool isMachineWorkflow, OpenObjectEventArgs e)
        {
            var tag = new WorkflowEditorTag
            {
                Name = e.Name,
                VersionIdentifier = e.VersionIdentifier,
                Identifier = e.ObjectIdentifier
            };
            var workflowModelControl = new WorkflowModelControl(_presenter, isMachineWorkflow, _mainDockPanel,
                NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>(),
                tag)
            {
                WorkflowHeader = new WorkflowHeader
                {
                    VersionId = Guid.NewGuid(),
                    Id = Guid.NewGuid().ToString()
                },
                Dock = DockStyle.Fill,
                RuntimeEvaluation = _runtimeEvaluation
            };
            workflowModelControl.SetupSwimlanes(new List<Swimlane>());
            // Error and hint events go to the error list, version requests go to
            // TryOpenServerVersion, and every change schedules a save through StartSave.
            workflowModelControl.ShowErrors += EditorShowErrors;
            workflowModelControl.HintItem += EditorHintErrorItem;
            workflowModelControl.TryOpenVersion += TryOpenServerVersion;
            workflowModelControl.Changed += StartSave;
            return workflowModelControl;
        }

        /// <summary>
        /// The editor in front is saved first, and its result is not checked. An empty object
        /// identifier makes the presenter find the version by its version identifier alone.
        /// </summary>
        private async void TryOpenServerVersion(object sender, OpenObjectEventArgs e)
        {
            if (FrontmostWorkflowEditor != null)
                await SaveServerObject(FrontmostWorkflowEditor);

            if (e.ObjectIdentifier == Guid.Empty)
            {
                await _progressService.ExecuteWithProgress(_presenter.TryOpenVersionAsync(e.VersionIdentifier));
            }
            else
            {
                await _progressService.ExecuteWithProgress(_presenter.TryOpenVersionAsync(e.ObjectIdentifier, e.VersionIdentifier));
            }
        }

        /// <summary>
        /// Runs on every change of the canvas. The serialization is wrapped in a delegate so that
        /// the presenter decides when it happens, and the data reflects the canvas at that time.
        /// </summary>
        private void StartSave(object sender, EventArgs eventArgs)
        {
            var editor = (WorkflowModelControl)sender;
            var tag = (WorkflowEditorTag)editor.Tag;

            Func<SharedFlowServerVersionData> prepareSave = () =>
            {
                // Direct dependencies are taken from the canvas items when the delegate runs, and
                // the full set is resolved from versions the presenter has already loaded, without
                // a server call.
                var firstLevelVersions = canvasItemDependencyCalculator.GetDirectDependentVersions(editor.ObjectCanvas.Items).ToList();
                var versionDependencies = _presenter.GetAllLoadedVersionDependencies(firstLevelVersions);
                return new SharedFlowServerVersionData
                {
                    Data = ModelSerializer.SerializeCanvas(editor),
                    VersionIdentifier = tag.VersionIdentifier,
                    VersionDependencies = versionDependencies,
                    DirectDependenciesOrNull = firstLevelVersions,
                };
            };

            // The save is scheduled under the tag's version identifier as it stands at the time of
            // the change.
            _presenter.ScheduleSave(tag.VersionIdentifier, prepareSave);
        }

        /// <summary>
        /// Hints from editors other than the one bound to the error list are dropped.
        /// </summary>
        private void EditorHintErrorItem(object sender, WorkflowModelControl.HintItemEventArgs e)
        {
            if ((WorkflowModelControl) sender == _flowErrorListDockable.Editor)
            {
                _flowErrorListDockable.HintItem(e.HintItem);
            }
        }

        private void EditorShowErrors(object sender, WorkflowProblem[] errors)
        {
            if ((WorkflowModelControl)sender == _flowErrorListDockable.Editor)
            {
                _flowErrorListDockable.Problems = errors;
                // The error list is brought forward when it receives at least one error; an empty
                // result only updates its contents.
                if (errors.Any())
                    _flowErrorListDockable.Show(_mainDockPanel);
            }
        }

        /// <summary>
        /// Reloads the server tree and the current object in the version list, then marks and
        /// previews the version of the workflow in front, or clears the mark and reloads the
        /// preview's current object when no workflow tab is in front.
        /// </summary>
        private async Task ReloadSidePanels()
        {
            await _flowServerContentDockable.ReloadContent();
            await _flowObjectVersionView.ReloadCurrentObject();
            if (CurrentTag != null)
            {
                _flowObjectVersionView.MarkAsActive(CurrentTag.VersionIdentifier);
                await _flowPreview.SilentReloadContent(CurrentTag.Identifier, CurrentTag.VersionIdentifier);
            }
            else
            {
                _flowObjectVersionView.MarkAsActive(Guid.Empty);
                await _flowPreview.ReloadCurrentObject();
            }
        }

        /// <summary>
        /// Runs through Invoke so it can be called from any thread; only the editor in front and
        /// the elements panel are disabled.
        /// </summary>
        private void DisableMain()
        {
            _mainForm.Invoke((MethodInvoker)(() =>
            {
                if (FrontmostWorkflowEditor != null)
                    FrontmostWorkflowEditor.Enabled = false;
                _flowElements.Enabled = false;
            }));
        }

        private void EnableMain()
        {
            // The async lambda is cast to MethodInvoker, so Invoke returns at its first await and
            // the elements panel is enabled after the editability check finishes.
            _mainForm.Invoke((MethodInvoker)(async () =>
            {
                if (FrontmostWorkflowEditor != null)
                    FrontmostWorkflowEditor.Enabled = true;
                // This may make the editor non-editable again for a read-only version, even though
                // it was just enabled.
                await UpdateEditorEnabled();
                _flowElements.Enabled = true;
            }));
        }

        private FlowCanvasDockable CreateFlowCanvasDockableTab(WorkflowModelControl editor)
        {
            // Without a debugging service, which ProvideSession sets up, no tab can be made and
            // null is returned; CreateTabToServerObject reports this as a failed tab creation.
            if (_debuggingService == null)
                return null;

            // The tab is told whether a debug session is already running at the time it is
            // created.
            bool isActiveDebugSession = _debuggingService.IsActiveSession();

            var tab = new FlowCanvasDockable(_applicationPackageService, _presenter, editor, isActiveDebugSession) { TabText = editor.FileName };
            // Starts a new debug session rooted at the editor's root workflow with the options
            // from the tab, attaches it to the editor, and runs it.
            tab.RunWorkflow += async (object sender, StartDebugSessionArgs debugSessionArgs) =>
            {
                var session = await _debuggingService.StartNewSession(editor.RootWorkflowIdentifier, _presenter, tab, impersonate: debugSessionArgs.Impersonate, pinnedDebugVariables: debugSessionArgs.PinnedDebugVariables);
                editor.DebugSession = session;
                await session.Execute();
            };

            tab.StopRunningWorkflow += (object sender, EventArgs args) =>
            {
                _debuggingService.EndCurrentSession(false);
            };

            tab.UpdatePanels += async (object o, EventArgs args) =>
            {
                await ReloadSidePanels();
            };

            tab.NewVersionStarted += OnNewVersionStarted;

            // A reload asked for by the tab marks the reloaded content as dirty.
            tab.ReloadServerObject += async (object o, Guid serverObjectIdentifier) =>
            {
                await UpdateEditor(serverObjectIdentifier, true);
            };

            tab.ToggleToVersion += async (object sender, DesignerVersionIdentifier identifier) => 
            { 
                await OnToggleToVersion(identifier);
            };

            // Every workflow tab made here saves itself through TabOnClosing before it closes.
            tab.Closing += TabOnClosing;
            return tab;
        }

        /// <summary>
        /// Switches the open editor of an object to another version: it does nothing when no editor
        /// for the object is open or when the editor already shows that version, and otherwise sets
        /// the tab text and tag before reloading.
        /// </summary>
        private async Task OnToggleToVersion(DesignerVersionIdentifier version)
        {
            var openEditor = OpenWorkflowEditors.FirstOrDefault(e => e.MyTagOrNull != null && e.MyTagOrNull.Identifier == version.ServerObjectIdentifier);
            if (openEditor == null)
                return;
            if (openEditor.MyTagOrNull.VersionIdentifier == version.VersionIdentifier)
                return; // No need to switch version

            var activeTab = _mainDockPanel.Contents.OfType<FlowCanvasDockable>().FirstOrDefault(
                 t =>
                 {
                     var tag = t.WorkflowEditor.Tag as WorkflowEditorTag;
                     return tag != null && tag.Identifier == version.ServerObjectIdentifier;
                 });
            // activeTab is the tab of the same object as openEditor, so it is not null once
            // openEditor was found.
            activeTab.TabText = await _presenter.ObjectDisplayNameOrNullAsync(version.ServerObjectIdentifier, version.VersionIdentifier);
            openEditor.MyTagOrNull.VersionIdentifier = version.VersionIdentifier;
            // UpdateEditor reads the tag's version, so the tag has to be moved first for the new
            // version's data to be loaded.
            await UpdateEditor(version.ServerObjectIdentifier);
        }

        private async Task CreateTabToServerObject(OpenObjectEventArgs e)
        {
            var fileName = e.Name;

            Logger.Log("START OpenFileAsync {0}", fileName);

            // The main area stays disabled during the load, and every exit path below calls
            // EnableMain again.
            DisableMain();
            // The machine workflow flag depends on the type the presenter reports for the object.
            var editor = CreateNewWorkflowEditor(_presenter.IsWorkflowType(e.ObjectIdentifier, ServerObjectType.MachineWorkflow), e);
            editor.FileName = fileName;

            // The editor is created before the tab; if the tab cannot be made, the editor is left
            // unused and the failure is published for the version.
            var tab = CreateFlowCanvasDockableTab(editor);
            if (tab == null)
            {
                EnableMain();
                await this.PublishAsync(new PubSubCanvasTabCreationFailed(e.VersionIdentifier));
                return;
            }

            // Revision tracking is off while the content is loaded.
            editor.ObjectCanvas.IsRevisionAware = false;
            await UpdateEditorContent(tab, editor, e);
            // A canvas with no bounded items after loading counts as a failed open. A null result
            // from the load means the server returned no data; otherwise the data could not be
            // parsed and the user may open the raw source instead.
            if (!editor.ObjectCanvas.Items.BoundedItems.Any())
            {
                // Result does not block here because UpdateEditorContent already awaited this
                // task.
                if (e.DataLoadAsyncTask.Result == null)
                {
                    var error = "There is a problem with opening the selected workflow: The server returned no data.  " +
                    Environment.NewLine + Environment.NewLine +
                    "Please make sure that:" + Environment.NewLine +
                    " - you have not moved or deleted the Flow Server data folder" + Environment.NewLine +
                    " - you have connection to the Flow Server" + Environment.NewLine +
                    "If this problem occurs more than once please contact your system or workflow administrator. ";
                    MessageBox.Show(error, "Opening workflow error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnableMain();
                    await this.PublishAsync(new PubSubCanvasTabCreationFailed(e.VersionIdentifier));
                }
                else
                {
                    var error = "There is a problem with opening the selected workflow. " +
                    Environment.NewLine + Environment.NewLine +
                    "Please make sure that:" + Environment.NewLine +
                    " - you have connection to the Flow Server" + Environment.NewLine +
                    " - the imported workflow is not corrupted" + Environment.NewLine +
                    Environment.NewLine + "If this problem occurs more than once please contact your system or workflow administrator." +
                    Environment.NewLine + Environment.NewLine +
                    "Do you want to open the workflow source code?";
                    if (DialogResult.Yes == MessageBox.Show(error, "Opening workflow error", MessageBoxButtons.YesNo, MessageBoxIcon.Error))
                    {
                        // Repair mode: the raw source is loaded into the editor instead of the
                        // model.
                        await UpdateEditorContent(tab, editor, e, true);
                        // In repair mode the tab is shown so the user can work on the raw source.
                        tab.Show(_mainDockPanel, DockState.Document);
                        EnableMain();
                    }
                    else
                    {
                        EnableMain();
                        await this.PublishAsync(new PubSubCanvasTabCreationFailed(e.VersionIdentifier));
                    }
                }

                return;
            }
            // The tab is shown only after a load with items; showing it activates it, which runs
            // the side panel refresh for the new workflow.
            tab.Show(_mainDockPanel, DockState.Document);
            editor.AdjustViewportToStartPosition();
            EnableMain();
        }

        /// <summary>
        /// Reloads the stored data of the tag's current version into the open editor of the object;
        /// nothing happens when no editor for it is open.
        /// </summary>
        private async Task UpdateEditor(Guid serverObjectIdentifier, bool isDirty = false)
        {
            var editor =
                OpenWorkflowEditors.FirstOrDefault(
                    x => x.Tag is WorkflowEditorTag tag && tag.Identifier == serverObjectIdentifier);
            if (editor == null)
                return;

            var updateHelper = new UpdateHelper(_progressService, _presenter);
            var workflowTag = (WorkflowEditorTag)editor.Tag;
            // The data is fetched again from the presenter for the tag's version, not taken from
            // an earlier load task.
            var xml = await _progressService.ExecuteWithProgress(_presenter.GetVersionDataAsync(workflowTag.VersionIdentifier));
            // isDirty is passed on, so the reload is marked dirty only when the caller asks for
            // it.
            await updateHelper.UpdateContentInEditor(editor, xml, isDirty);
        }

        /// <summary>
        /// Sets editability from the presenter's read-only answer for the workflow in front only;
        /// with no workflow tab in front, nothing changes.
        /// </summary>
        private async Task UpdateEditorEnabled()
        {
            var editor = FrontmostWorkflowEditor;
            if (!(editor?.Tag is WorkflowEditorTag tag))
                return;

            var readOnly = await _presenter.IsReadOnlyAsync(tag.Identifier, tag.VersionIdentifier);
            editor.IsEditable = !readOnly;
        }

        internal async Task<bool> SaveServerObject(WorkflowModelControl editor)
        {
            // Nothing changed since the last save when the saved revision equals the latest one,
            // and the save is skipped as a success.
            if (editor.LatestSavedRevisionId == editor.ObjectCanvas.RevisionManager.LatestRevisionChangeId)
                return true;

            var tag = (WorkflowEditorTag)editor.Tag;

            // Serialization runs on the thread pool while the progress display is shown.
            var serializeTask = Task.Run(() => ModelSerializer.SerializeCanvas(editor));
            var data = await _progressService.ExecuteWithProgress(serializeTask);

            var firstLevelVersions = canvasItemDependencyCalculator.GetDirectDependentVersions(editor.ObjectCanvas.Items);
            var versionDependencies = await _progressService.ExecuteWithProgress(_presenter.GetAllVersionDependenciesAsync(firstLevelVersions));

            // Read-only versions report success without writing. The serialization and dependency
            // lookup above still run before this check.
            if (await _presenter.IsReadOnlyAsync(tag.Identifier, tag.VersionIdentifier))
            {
                return true;
            }

            SharedFlowServerVersionPrerequisites prerequisites = ModelSerializer.GatherFirstLevelPrerequisites(editor);

            // The save sends the serialized data, the full and direct dependencies and the
            // prerequisites gathered from the canvas.
            var newVersionIdentifier = await _progressService.ExecuteWithProgress(_presenter.SaveVersionContentAsync(tag.Identifier, tag.VersionIdentifier, data, versionDependencies, firstLevelVersions.ToList(), prerequisites));

            // An empty Guid from the server means the save failed.
            bool success = newVersionIdentifier != Guid.Empty;

            // Saving may create a new version, and the tag then follows it so later saves and
            // lookups go to that version.
            if (success && newVersionIdentifier != tag.VersionIdentifier)
            {
                tag.VersionIdentifier = newVersionIdentifier;
                // The side panels are reloaded so the version list and preview show the new
                // version.
                await ReloadSidePanels();
            }

            return success;
        }

        /// <summary>
        /// Blocks the calling thread until the dependency lookup and the chained save finish. This
        /// is used when the session is unloaded.
        /// </summary>
        internal bool SaveServerObjectOnCallingThread(WorkflowModelControl editor)
        {
            var tag = (WorkflowEditorTag)editor.Tag;

            // Uses the presenter's synchronous read-only check, since this path must not wait on
            // an async call before the save.
            if (_presenter.IsReadOnlyFast(tag.Identifier, tag.VersionIdentifier))
            {
                return true;
            }

            // Unlike SaveServerObject there is no revision comparison, so every editor that is not
            // read-only is serialized and sent.
            var data = ModelSerializer.SerializeCanvas(editor);

            var firstLevelVersions = canvasItemDependencyCalculator.GetDirectDependentVersions(editor.ObjectCanvas.Items);
            SharedFlowServerVersionPrerequisites prerequisites = ModelSerializer.GatherFirstLevelPrerequisites(editor);

            var dependenciesTask = _presenter.GetVersionDependenciesAndPrerequisitesAsync(firstLevelVersions);
            // The save is chained onto the dependency lookup, and its prerequisites are the union
            // of the server's and the ones gathered from the canvas, or only the canvas ones when
            // the server returns none.
            var saveTask = dependenciesTask.ContinueWith(
                t => _presenter.SaveVersionContentAsync(tag.Identifier, tag.VersionIdentifier, data, t.Result.Dependencies, firstLevelVersions.ToList(), t.Result.Prerequisites != null ? t.Result.Prerequisites.Union(prerequisites) : prerequisites)).Unwrap();

            // Yes, this is bad, but only the editor is calling this method and in a special thread
            dependenciesTask.Wait();

            // This returns whether the chained save succeeded.
            return saveTask.Result != Guid.Empty;
        }

        #endregion

        #region New server objects
        /// <summary>
        /// Shows the new workflow dialog, creates the object on the server and opens its latest
        /// version. Returns false when the dialog is cancelled, the title is empty, or the creation
        /// or lookup fails.
        /// </summary>
        public async Task<bool> NewServerObject(Guid folder, Guid applicationPackageId)
        {
            var messageHandler = NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>();
            var newWorkflowDialog = new NewWorkflowForm();
            try
            {
                // The dialog is announced as opened to the realignable form handler before it is
                // shown modally.
                messageHandler.Publish(new Message<IRealignableForm>(newWorkflowDialog, MessageChangeType.Open));
                var newFolderDialogResult = newWorkflowDialog.ShowDialog();

                if (newFolderDialogResult != DialogResult.OK)
                    return false;
                
                var title = newWorkflowDialog.GetTitleText();
                var type = newWorkflowDialog.SelectedServerObjectType;
                
                if (string.IsNullOrEmpty(title))
                {
                    messageHandler.Publish(new Message<IRealignableForm>(newWorkflowDialog, MessageChangeType.Close));
                    MessageBox.Show("Missing workflow title", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                var workflowProperties = new WorkflowProperties
                {
                    IconStringName = newWorkflowDialog.SelectedIconString,
                    Type = type
                };
                // The initial content is built from the output type, input and properties chosen
                // in the dialog and passed to the server creation call.
                string initialWorkflowContent = ModelSerializer.InitialWorkflowContent(newWorkflowDialog.SelectedWorkflowOutputType, newWorkflowDialog.SelectedWorkflowInput, workflowProperties);

                var workflowOutputType = newWorkflowDialog.SelectedWorkflowOutputType;
                var serverObjectIdentifier = await _progressService.ExecuteWithProgress(
                    _presenter.CreateServerObjectFromTemplateAsync(title, newWorkflowDialog.SelectedServerObjectType,
                        newWorkflowDialog.SelectedWorkflowInput, workflowOutputType, folder,
                        newWorkflowDialog.BackgroundColorIndex, newWorkflowDialog.SelectedIconString, UserSettings.Instance.PrimaryLanguageCode, false, initialWorkflowContent, applicationPackageId));
                if (serverObjectIdentifier == Guid.Empty)
                {
                    messageHandler.Publish(new Message<IRealignableForm>(newWorkflowDialog, MessageChangeType.Close));
                    MessageBox.Show("Could not create workflow", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The side panels are reloaded before the new version is looked up, so the
                // presenter can find the object it just created.
                await ReloadSidePanels();

                var createdVersion = _presenter.GetLatestFlowServerObjectVersion(serverObjectIdentifier);
                if (createdVersion == null)
                {
                    messageHandler.Publish(new Message<IRealignableForm>(newWorkflowDialog, MessageChangeType.Close));
                    MessageBox.Show("Could find created version", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The new version is opened by version identifier alone through the presenter.
                await _progressService.ExecuteWithProgress(_presenter.TryOpenVersionAsync(createdVersion.VersionIdentifier));

                return true;
            }
            finally
            {
                // Runs on every return path, so the dialog is disposed whether creation succeeds,
                // fails or is cancelled.
                newWorkflowDialog?.Dispose();
            }
        }
        #endregion

        #region Subscriptions edition
        /// <summary>
        /// Checks the server tree for subscription updates before it reloads its content.
        /// </summary>
        internal async Task UpdateContentAndSubscriptionStatus()
        {
            await _flowServerContentDockable.CheckForSubscriptionUpdates();
            await _flowServerContentDockable.ReloadContent();
        }

        #endregion

        #region ISessionDependentObject

        /// <summary>
        /// The presenter is created per session and always before the debugging service, because
        /// the service is given the presenter's admin session. Until the awaited restore finishes,
        /// tabs cannot be created because the debugging service is still null.
        /// </summary>
        public async void ProvideSession(IAdminSession adminSession)
        {
            // Unsaved work is kept in a folder under the user's application data folder; the same
            // path is given to the presenter and scanned for recovery below.
            var localSaveFolder =
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "ElbeRix\\6.0.0\\TmpSave\\");

            _presenter =
                new WorkflowDocumentPresenter(
                    adminSession,
                    localSaveFolder,
                    NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedDistributedVersion>>());

            // The presenter's events connect it to this class: open requests, save and upload
            // progress of versions, and menu opening.
            _presenter.OpenObjectVersion += TryOpenServerObject;
            _presenter.ObjectVersionSaved += PresenterOnObjectVersionSaved;
            _presenter.ObjectVersionStartedUpload += PresenterOnObjectVersionStartedUpload;
            _presenter.OpenMenuConfiguration += OnOpenMenuConfiguration;

            // Recovery is awaited before the debugging service is created, so no workflow tab can
            // be made until it finishes.
            await TryRestoreAnyUnsavedFiles(localSaveFolder);

            _debuggingService = DebuggingService.Initialize(_presenter.AdminSession, _mainDockPanel);
        }

        public void SessionEnded(bool hard)
        {
            // On a hard end the closing handler is removed first, so tabs close without saving and
            // without the debug-session check. Otherwise a cancelled close keeps the tab open.
            foreach (var openTab in _mainDockPanel.Documents.OfType<FlowCanvasDockable>().ToList())
            {
                if (hard)
                {
                    openTab.Closing -= TabOnClosing;
                }

                openTab.Close();
            }

            if (_presenter != null)
            {
                _presenter.OpenObjectVersion -= TryOpenServerObject;
                _presenter.ObjectVersionSaved -= PresenterOnObjectVersionSaved;
                _presenter.ObjectVersionStartedUpload -= PresenterOnObjectVersionStartedUpload;
            }
        }

        /// <summary>
        /// Saves every open workflow tab with the blocking save and stops at the first failure,
        /// returning false; true is returned when all saves succeed or no workflow tab is open.
        /// </summary>
        public bool TryUnloadSessionDependencies()
        {
            foreach (var tab in _mainDockPanel.Documents.OfType<FlowCanvasDockable>())
            {
                if (!SaveServerObjectOnCallingThread(tab.WorkflowEditor)) return false;
            }
            return true;
        }
        #endregion

        #region Local Save

        /// <summary>
        /// Offers to upload workflows that were saved locally but never reached the server. It
        /// returns early when the folder does not exist.
        /// </summary>
        private async Task TryRestoreAnyUnsavedFiles(string localSaveFolder)
        {
            if (!Directory.Exists(localSaveFolder))
                return;

            // First try to restore any files
            string[] unsavedFiles = Directory.GetFiles(localSaveFolder);
            // Server objects are reloaded first so the presenter can judge which local files can
            // still be saved.
            if (unsavedFiles.Any())
                await _progressService.ExecuteWithProgress(_presenter.ReloadObjectsAsync());
            // The presenter picks the files it can still save; each pair's key is used below as
            // the file path.
            var localSavedPairs = _presenter.CanBeSaved(unsavedFiles).ToList();

            // Cancel is the default, so with no saveable files nothing is asked and nothing
            // uploaded. With one file a single-workflow question is shown; with three, the text
            // reads "3 workflows are saved local...".
            var localSavedFlag = DialogResult.Cancel;
            if (localSavedPairs.Count == 1)
            {
                localSavedFlag = MessageBox.Show(
                    "One workflow is saved local but not uploaded to server, do you want to upload it now?",
                    "Recovery", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            else if (localSavedPairs.Count > 1)
            {
                localSavedFlag = MessageBox.Show(
                   $"{localSavedPairs.Count} workflows are saved local but not uploaded to server, do you want to load them now?",
                    "Recovery", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }

            // Only Yes uploads; No and Cancel both leave the files in the folder untouched.
            if (localSavedFlag == DialogResult.Yes)
            {
                foreach (var kvp in localSavedPairs)
                {
                    // Each file is opened exclusively while it is read and uploaded; a failed
                    // upload is reported by its path and the loop goes on with the next file.
                    using (var fs = File.Open(kvp.Key, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        // Each file holds version data serialized as JSON, and it is read back
                        // into that type.
                        var data = new JsonDotNetSerializer().Deserialize<SharedFlowServerVersionData>(fs);
                        // The stream is closed before the upload, so the file is no longer open
                        // while the data is sent.
                        fs.Close();

                        if (await _progressService.ExecuteWithProgress(_presenter.SaveVersionContentAsync(data)) ==
                            Guid.Empty)
                        {
                            MessageBox.Show(kvp.Key + " could not be saved.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                }
            }
        }

        private void PresenterOnObjectVersionSaved(object sender, OpenObjectEventArgs openObjectEventArgs)
        {
            // The save events may come after the main form is gone, and Invoke on a disposed form
            // would throw, so the event is only logged.
            if (_mainForm.IsDisposed || _mainForm.Disposing)
            {
                Logger.Log("[WorkflowArea] Failed to mark object as saved, MainForm was disposed!");
                return;
            }

            _mainForm.Invoke(() =>
            {
                // Tabs are matched by version, not object, because a save is tied to one version.
                var savedTab =
                    _mainDockPanel.Documents.OfType<FlowCanvasDockable>()
                        .FirstOrDefault(
                            tab =>
                            {
                                var tag = tab.WorkflowEditor.Tag as WorkflowEditorTag;
                                return tag != null && tag.VersionIdentifier == openObjectEventArgs.VersionIdentifier;
                            });
                // The matching tab is marked as saved and its commit button enabled; with no tab
                // for that version nothing happens.
                savedTab?.MarkAsSaved();
                savedTab?.EnableCommitButton();
            });
        }

        /// <summary>
        /// Like PresenterOnObjectVersionSaved, but tells the tab of the matching version that its
        /// upload has started.
        /// </summary>
        private void PresenterOnObjectVersionStartedUpload(object sender, OpenObjectEventArgs openObjectEventArgs)
        {
            if (_mainForm.IsDisposed || _mainForm.Disposing)
            {
                Logger.Log("[WorkflowArea] Failed to upload saved object, MainForm was disposed!");
                return;
            }

            _mainForm.Invoke(() =>
            {
                var savedTab =
                    _mainDockPanel.Documents.OfType<FlowCanvasDockable>()
                        .FirstOrDefault(
                            tab =>
                            {
                                var tag = tab.WorkflowEditor.Tag as WorkflowEditorTag;
                                return tag != null && tag.VersionIdentifier == openObjectEventArgs.VersionIdentifier;
                            });

                savedTab?.UploadStarted();
            });
        }

        #endregion

        #region Export, import, debug, connectors

        public async Task ImportToServer()
        {
            // The helper is disposed when the import prompt finishes, and the side panels are
            // reloaded afterwards to show what was imported.
            using (var importExportService = new ExportImportHelper(new Framework.DotNet.Log.Log4NetLogger(), _progressService, _presenter, null))
            {
                await importExportService.PromptImport();
            }
            await ReloadSidePanels();
        }

        public void Setup()
        {
            _flowElements.Setup();
        }

        /// <summary>
        /// Ends the running debug session, if there is a debugging service, with the same argument
        /// that Reset uses.
        /// </summary>
        public void CloseDebugger()
        {
            _debuggingService?.EndCurrentSession(true);
        }

        /// <summary>
        /// Exports only the workflow in front; with no workflow tab active it returns without doing
        /// anything.
        /// </summary>
        public async Task ExportToFile()
        {
            if (FrontmostWorkflowEditor == null)
                return;

            var editor = FrontmostWorkflowEditor;

            using (var importExportService =
                new ExportImportHelper(new Framework.DotNet.Log.Log4NetLogger(), _progressService, _presenter, null))
            {
                await importExportService.ExportSingleObject(editor);
            }
        }

        /// <summary>
        /// Both edit commands act on the top-most editor inside the workflow in front, and do
        /// nothing when no workflow tab is active.
        /// </summary>
        public void EditOutputVariables()
        {
            FrontmostWorkflowEditor?.GetFrontTopMostEditor().EditOutputVariableCollection();
        }

        public void EditConnectors()
        {
            FrontmostWorkflowEditor?.GetFrontTopMostEditor().DoConnectorMapping();
        }

        #endregion

        /// <summary>
        /// Passes the action to the server content panel, which queues it for when its content has
        /// loaded.
        /// </summary>
        public void OnServerContentLoadedEnqueue(Action action)
        {
            _flowServerContentDockable.OnServerContentLoadedEnqueue(action);
        }

        public async Task RefreshServerContentAsync()
        {
            await _flowServerContentDockable.ReloadContent();
        }

        /// <summary>
        /// Editors opened later get the value from CreateNewWorkflowEditor.
        /// </summary>
        internal void SetRuntimeEvaluation(bool runtimeEvaluation)
        {
            // The stored value is updated first so that editors created later start with it, then
            // every open editor is updated.
            _runtimeEvaluation = runtimeEvaluation;
            foreach(var editor in OpenWorkflowEditors)
            {
                editor.RuntimeEvaluation = _runtimeEvaluation;
            }
        }
    }
}
