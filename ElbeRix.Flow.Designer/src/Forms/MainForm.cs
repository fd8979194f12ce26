/*
 * Hosts the studio's main window: a menu strip, a header menu that switches between three views
 * stacked in the same bounds, and handlers that send menu commands to the frontmost workflow
 * editor or to the focused control. The three views are the docking panel with workflow editors,
 * the environment administration area and the monitoring area. The constructor builds the
 * controls, the header items and the areas, then subscribes to session and license events;
 * AttachAdminSession must be called with a session before handlers that read AdminSession run.
 * Session take-back prompts are marshalled to the UI thread and serialized by two semaphores and a
 * reset event, which the closing token can abort. The docking layout is loaded from an XML file
 * under application data at start and saved on close, and a timer refreshes server content at an
 * interval that grows with how long the last refresh took.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Designer.Services;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;
using Elberix.Flow.Studio.Common;
using Elberix.Flow.Studio.Common.Logger;
using ElbeRix.Flow.Client;
using WeifenLuo.WinFormsUI.Docking;
using Elberix.Flow.Studio.Common.Forms;
using Elberix.Flow.Studio.Common.Forms.Handlers;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Communication.DC;
using PublishSubscribe.Extension;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// The core form for Elberix Flow classic workspace.
    /// </summary>
    /// <remarks>
    /// This form contains areas such as <see cref="AdministratorArea"/> and <see cref="WorkflowArea"/>.
    /// A terminology where the scenaria of the classic workspace is called "Workbench" is used in those
    /// areas.
    /// This form also contains the <see cref="MonitoringArea"/>.
    /// In addition, this form contains general operations of the application,
    /// e.g. logging out the user, exiting the application etc.
    /// </remarks>
    public sealed partial class MainForm : ExceptionHandleForm
    {
        /// <summary>
        /// Scans the open forms on every read and returns the first MainForm, or null when none is
        /// open, so callers must check for null.
        /// </summary>
        public static MainForm InstanceOrNull => Application.OpenForms.OfType<MainForm>().FirstOrDefault();

        #region Public Events

        /// <summary>
        /// This event is triggered when the user should be shown the
        /// login form.
        /// </summary>
        public event EventHandler ShowLogin;

        /// <summary>
        /// This event is triggered when a user has requested that a
        /// workflow will be opened.
        /// </summary>
        public event Action<OpenObjectEventArgs> OpenWorkflow;

        #endregion

        #region Public Methods

        /// <summary>
        /// Held by the take-back prompt that is handling the dialog; later prompts fail to take it
        /// with a zero timeout and go down the waiting path instead of opening a second dialog.
        /// </summary>
        private readonly SemaphoreSlim promptTakeBackSessionSemaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Held by the handling prompt from just before the take-back dialog until it has finished;
        /// waiting prompts take and release it at once, which only lets them return after that work
        /// is done.
        /// </summary>
        private readonly SemaphoreSlim takingBackSessionSemaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set once the handling prompt holds the inner semaphore, so a waiting prompt never takes
        /// the inner semaphore before the handler does; it is reset when the handler finishes.
        /// </summary>
        private readonly ManualResetEventSlim takingBackSessionMres = new ManualResetEventSlim(false);
        /// <summary>
        /// Cancelled once in OnClosing, which makes every pending wait in HandleTakeBackSession
        /// throw OperationCanceledException instead of blocking while the window closes.
        /// </summary>
        private readonly CancellationTokenSource applicationClosingTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Order matters: InitializeDockableForms creates administratorArea, so the OpenWorkflow
        /// subscription below must come after it, and the header items refer to the areas only when
        /// clicked.
        /// </summary>
        public MainForm()
        {
            progressService = new ProgressService(this, 3);
            InitializeComponent();
            InitializeHeaderMenu();
            InitializeDockableForms();

            // Opening a workflow from the environment area switches to the workflow view first,
            // through ShowWorkflow.
            administratorArea.OpenWorkflow += async (sender, e) => await ShowWorkflow(e);

            // Each top-level menu item gets a highlight colour on hover and goes back to the
            // default text colour when the pointer leaves.
            foreach (ToolStripItem item in menuStrip1.Items)
            {
                item.MouseEnter += (sender, e) => item.ForeColor = Color.FromArgb(0, 170, 229);
                item.MouseLeave += (sender, e) => item.ForeColor = Control.DefaultForeColor;
            }

            // The session handler is shared, so these subscriptions tie it to this form for the
            // form's lifetime.
            SessionHandler.Current.ShowLogin += CurrentShowLogin;
            SessionHandler.Current.PromptTakeBackSession += PromptTakeBackSession;
            LicenseViolationsCheckerService.Instance.LicenseViolationsChecked += (sender, list) => OnLicenseViolationsChecked(list);

            toolsToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Catches the system close command (the title-bar close button or the system menu) before
        /// the base handler starts closing, so the debugger is closed first.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_SYSCOMMAND && msg.WParam.ToInt32() == SC_CLOSE)
            {
                BeforeFormClose();
            }

            base.WndProc(ref msg);
        }

        /// <summary>
        /// Remove all unwanted directories (*With regards to current settings, they should be existent if 
        /// the last session crash occured) in the "Treasures" directory.
        /// This removal is done to prevent the "orphan" directories to linger in the directory and take up space.
        /// </summary>
        /// <param name="sittingKey">The sittingkey of the treasures user is holding on to.</param>
        public void RemoveOldTreasures(Guid sittingKey)
        {
            // Example: with sittingKey equal to some GUID g, every subfolder of Treasures is
            // deleted with its contents except the one whose name is g's string form; the method
            // returns without doing anything when Treasures does not exist.
            var treasuresPath = @Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ElbeRix\Studio\Treasures\";
            var neededTreasures = treasuresPath + @"\" + sittingKey.ToString();
            var directoryTreasures = new DirectoryInfo(treasuresPath);

            if (!Directory.Exists(treasuresPath))
                return;

            foreach (var dir in directoryTreasures.GetDirectories())
            {
                // Compares only the last path segment, so the kept folder is matched by its GUID
                // name alone; the comparison is case-sensitive.
                if(dir.Name != new DirectoryInfo(neededTreasures).Name)
                    dir.Delete(true);
            }
        }

        /// <summary>
        /// Do necessary handling before closing the form.
        /// </summary>
        public void BeforeFormClose()
        {
            // Shared by the window close command and the Exit menu item; sign-out closes the
            // debugger itself through workflowArea.
            WorkflowArea.CloseDebugger();
        }

        /// <summary>
        /// The workflow area is shown and its content reloaded before OpenWorkflow is raised, so
        /// subscribers find the docking panel visible and up to date.
        /// </summary>
        public async Task ShowWorkflow(OpenObjectEventArgs e)
        {
            await ShowWorkflowArea();
            OpenWorkflow?.Invoke(e);
        }

        /// <summary>
        /// Also called after the session is taken back, to reload the workflow content under the
        /// regained session.
        /// </summary>
        public async Task RefreshWorkflowUI()
        {
            await workflowArea.ReloadContent();
        }

        /// <summary>
        /// Handle closing documents and freeing up resources before the
        /// application closes.
        /// </summary>
        /// <param name="e">The generic event arguments</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Guards against running twice: once the flag is set, later Closing calls return
            // without calling the base handler, so they cannot be cancelled through it.
            if (_closed)
            {
                return;
            }
            _closed = true;
            // Cancelling before saving releases any take-back prompt still waiting, so it cannot
            // act while the form shuts down.
            applicationClosingTokenSource.Cancel();
            try
            {
                // Only IOException is caught here; any other failure while writing the layout
                // leaves the method before base.OnClosing runs.
                mainDockPanel.SaveAsXml(layoutSettingsFilePath);
            }

            catch (IOException ex)
            {
                Logger.Log("[MainForm] Exception on closing Flow Studio, message: " + ex.Message);
            }

            base.OnClosing(e);
        }

        internal void AttachAdminSession(IAdminSession adminSession)
        {
            // Puts the server installation's name into the window title.
            Text = $"Elberix Flow Classic Studio - {adminSession.FlowSession.FlowServerContact.InstallationName}";

            // The header menu gets a callback that signs out the same way the File > Sign out item
            // does.
            headerMenu.SetFlowSession(adminSession.FlowSession, () =>
                                                                logOutToolStripMenuItem_Click(this, EventArgs.Empty));

            // Error prompts from the server bus are handled by the form's user-message handler.
            adminSession.ServerBusState.PromptError += HandleUserMessageException;
            SessionHandler.Current.StartSession(adminSession);
            // AdminSession is set only after StartSession returns; the About box and the portal
            // link dialog read it and need this method to have run.
            AdminSession = adminSession;
        }

        internal WorkflowArea WorkflowArea
        {
            get
            {
                return workflowArea;
            }
        }

        /// <summary>
        /// The session handler may raise this event off the UI thread; BeginInvoke queues the
        /// handling on the UI thread and returns at once, and the async lambda runs as a
        /// fire-and-forget action.
        /// </summary>
        private void PromptTakeBackSession(object sender, string message)
        {
            this.BeginInvoke(new Action(async () => { await HandleTakeBackSession(message); }));
        }

        private async Task HandleTakeBackSession(string message)
        {
            // A zero timeout makes this a try-acquire: the first prompt goes on to handle the
            // dialog, any prompt that arrives meanwhile takes the waiting branch and returns
            // without a dialog.
            if (!await promptTakeBackSessionSemaphoreSlim.WaitAsync(0, applicationClosingTokenSource.Token))
            {
                // Wait here so we don't try to take back session while
                // the other thread is closing down everything.
                takingBackSessionMres.Wait(applicationClosingTokenSource.Token);
                // Taking and at once releasing the inner semaphore only waits until the handling
                // prompt has released it.
                await takingBackSessionSemaphoreSlim.WaitAsync(applicationClosingTokenSource.Token);
                takingBackSessionSemaphoreSlim.Release();
                return;
            }

            // Records whether the inner semaphore was taken, so the finally block releases only
            // what this call holds.
            var hasSecondLock = false;
            try
            {
                // The dialog opens only if DialogHandler grants the take-back notice slot and no
                // thief form is already up; otherwise nothing is shown and the locks are released.
                if (DialogHandler.TryOpenDialog(DialogType.TakeBackNotice) && !ThiefForm.IsThiefActive)
                {
                    await takingBackSessionSemaphoreSlim.WaitAsync(applicationClosingTokenSource.Token);
                    hasSecondLock = true;
                    takingBackSessionMres.Set();
                    // ShowTakeBack result: true takes the sitting back and reloads the workflow
                    // view, false signs the user out.
                    var takeBack = ThiefForm.Show(this, message);
                    DialogHandler.Close();
                    if (takeBack)
                    {
                        await SessionHandler.Current.TakeBackSitting();
                        await RefreshWorkflowUI();
                    }
                    else
                    {
                        logOutToolStripMenuItem_Click(this, EventArgs.Empty);
                    }
                }
            }
            finally
            {
                // Order of releasing semaphores/manual reset events is important so we don't get out of sync.
                if (hasSecondLock)
                    takingBackSessionSemaphoreSlim.Release();
                // Released inner first, then outer, then the event reset, so a new prompt can only
                // take the outer semaphore once the inner one is free again.
                promptTakeBackSessionSemaphoreSlim.Release();
                takingBackSessionMres.Reset();
            }
        }

        /// <summary>
        /// Any violation in the checked list shows the warning marker on the Environment header
        /// item; an empty list clears it.
        /// </summary>
        private void OnLicenseViolationsChecked(IEnumerable<SharedLicenseViolation> args)
        {
            environmentMenuItem.ShowWarning = args.Any();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Native call that returns the handle of the window holding keyboard focus for this
        /// thread, or zero when none has it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern IntPtr GetFocus();

        /// <summary>
        /// Builds the three header items; ShowWorkflowArea finds them by their Text, so renaming
        /// "Applications", "Environment" or "Monitoring" makes its First calls throw.
        /// </summary>
        private void InitializeHeaderMenu()
        {
            headerMenu.AddItem(new HeaderMenuItem(async (s, e) => await ShowWorkflowArea())
            {
                Text = "Applications",
                Image = new MultiScaleImage("applications", 16).GetImage(),
                ActiveImage = new MultiScaleImage("applications-selected", 16).GetImage(),
                IsActive = true
            });
            // Kept in a field so license checks can later set its warning marker.
            environmentMenuItem =
                 new HeaderMenuItem((s, e) =>
                 {
                     mainDockPanel.Visible = false;
                     // Publishes a message to clear the administration content search before the
                     // area is shown.
                     this.Publish<PubSubCleanAdminContentSearch>();
                     administratorArea.Visible = true;
                     monitoringArea.Visible = false;
                 })
                 {
                     Text = "Environment",
                     Image = new MultiScaleImage("environment", 16).GetImage(),
                     ActiveImage = new MultiScaleImage("environment-selected", 16).GetImage(),
                     IsActive = false
                 };
            headerMenu.AddItem(environmentMenuItem);
            // The Monitoring item hides the other two views and shows the monitoring area.
            headerMenu.AddItem(new HeaderMenuItem((s, e) =>
                                                  {
                                                      mainDockPanel.Visible = false;
                                                      administratorArea.Visible = false;
                                                      monitoringArea.Visible = true;
                                                  })
                               {
                                   Text = "Monitoring",
                                   Image = new MultiScaleImage("monitoring", 16).GetImage(),
                                   ActiveImage = new MultiScaleImage("monitoring-selected", 16).GetImage(),
                                   IsActive = false
                               });
        }

        /// <summary>
        /// Shows the docking panel, hides the other two views, marks only the Applications header
        /// item active, then reloads the workflow content.
        /// </summary>
        private async Task ShowWorkflowArea()
        {
            mainDockPanel.Visible = true;
            administratorArea.Visible = false;
            monitoringArea.Visible = false;

            headerMenu.GetHeaderItems().First(x => x.Text == "Applications").IsActive = true;
            headerMenu.GetHeaderItems().First(x => x.Text == "Environment").IsActive = false;
            headerMenu.GetHeaderItems().First(x => x.Text == "Monitoring").IsActive = false;

            await RefreshWorkflowUI();
        }

        /// <summary>
        /// The theme is assigned before any content is added to the dock panel.
        /// </summary>
        private void InitializeDockableForms()
        {
            mainDockPanel.Theme = new ElberixTheme();

            // The workflow area gets its own progress service and drives the dock panel's
            // documents and side panels.
            workflowArea = new WorkflowArea(this, mainDockPanel, new ProgressService(this, 6));
            flowHelpProvider.SetHelpKeyword(mainDockPanel, "flow-studio/applications");

            // When server objects are reported reloaded, the workflow area reloads the object with
            // the published identifier.
            this.SubscribeTask<PubSubServerObjectsReloaded>(data => this.RunFuncTaskAsync<Guid>(workflowArea.FlowServerContentDockableReloadServerObject, data.Identifier));

            // The monitoring and administration areas use the same location and size as
            // mainDockPanel, so they overlay it and only visibility decides which view is seen.
            monitoringArea =
                new MonitoringArea
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                    Location = new System.Drawing.Point(0, 83),
                    Margin = new Padding(3, 0, 3, 3),
                    Size = new System.Drawing.Size(1041, 509),
                    Visible = false
                };
            Controls.Add(monitoringArea);

            administratorArea =
                new AdministratorArea
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                    Location = new System.Drawing.Point(0, 83),
                    Margin = new Padding(3, 0, 3, 3),
                    Size = new System.Drawing.Size(1041, 509),
                    Visible = false
                };
            Controls.Add(administratorArea);

            // The layout file lives under the user's application data folder;
            // resetPanelLayoutToolStripMenuItem_Click deletes the same path.
            layoutSettingsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                  @"ElbeRix\6.0.0\LayoutSetting.xml");
            if (File.Exists(layoutSettingsFilePath))
            {
                try
                {
                    // Each saved dockable is rebuilt from its persist string by the workflow area;
                    // an unreadable XML file is deleted so the next start uses the default layout,
                    // while other exceptions propagate from the constructor.
                    mainDockPanel.LoadFromXml(layoutSettingsFilePath, workflowArea.GetContentFromPersistString);
                }
                catch (XmlException)
                {
                    File.Delete(layoutSettingsFilePath);
                }
            }

            // Shown after the layout load so content restored from the file is already in the dock
            // panel.
            workflowArea.Show();
        }

        /// <summary>
        /// Return the flow editor that should be handled by some
        /// sort of command.
        /// </summary>
        public WorkflowModelControl FrontmostWorkflowEditor
        {
            get
            {
                // Returns null when no document is active or the active document is not a workflow
                // canvas, which is why most handlers check for null first.
                var activeContent = mainDockPanel.ActiveDocument as FlowCanvasDockable;
                return activeContent?.WorkflowEditor;
            }
        }

        public bool IsServerContentRefreshing
        {
            get
            {
                return workflowArea.IsServerContentRefreshing;
            }
        }

        /// <summary>
        /// File items require an open editor with the workflow view visible, except Sign out and
        /// Exit, which are always enabled, and Import and New, which only need the workflow view.
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in fileToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
            {
                item.Enabled = FrontmostWorkflowEditor != null && mainDockPanel.Visible;
            }
            logOutToolStripMenuItem.Enabled = true;
            importToServerToolStripMenuItem.Enabled = mainDockPanel.Visible;
            exitToolStripMenuItem.Enabled = true;
            newToolStripMenuItem.Enabled = mainDockPanel.Visible;
        }

        /// <summary>
        /// Re-enabling on close keeps the items' shortcut keys working while the menu is shut,
        /// since WinForms ignores shortcuts of disabled items; the click handlers check for an
        /// editor themselves.
        /// </summary>
        private void fileToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in fileToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().Where(i => !i.Enabled))
            {
                item.Enabled = true;
            }
        }

        /// <summary>
        /// Closes the dock content that holds the frontmost editor.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null)
            {
                return;
            }

            // close the tab containing the flow editor
            GetTabStripItemOrNull(FrontmostWorkflowEditor).Close();
        }

        /// <summary>
        /// The editor is read once into a local so the same editor is saved even if the active
        /// document changes during the await.
        /// </summary>
        private async void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null)
            {
                return;
            }

            var editor = FrontmostWorkflowEditor;
            await workflowArea.SaveServerObject(editor);
        }

        /// <summary>
        /// Renders the frontmost canvas to a PDF file chosen by the user; the false argument
        /// selects the standard rendering, while the print item below passes true.
        /// </summary>
        private void exportAsPDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null)
            {
                return;
            }

            var editor = FrontmostWorkflowEditor;

            using (var dialog = new SaveFileDialog())
            {
                dialog.SetupSaveFileDialog((editor.Tag as WorkflowEditorTag)?.Name, "PDF files (*.pdf)|*.pdf", "pdf", "Export as PDF");

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    editor.ObjectCanvas.RenderAsPdf(dialog.FileName, false);
                }

                catch (Exception ex)
                {
                    // Any rendering error is reported in a message box rather than thrown out of
                    // the handler.
                    MessageBox.Show("Could not export workflow as PDF.\n " + ex.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Same flow as the PDF export above, but passes true to RenderAsPdf for the print variant.
        /// </summary>
        private void ExportAsPDFPrintFriendlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null)
            {
                return;
            }

            var editor = FrontmostWorkflowEditor;

            using (var dialog = new SaveFileDialog())
            {
                dialog.SetupSaveFileDialog((editor.Tag as WorkflowEditorTag)?.Name, "PDF files (*.pdf)|*.pdf", "pdf", "Export as PDF");

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    editor.ObjectCanvas.RenderAsPdf(dialog.FileName, true);
                }

                catch (Exception ex)
                {
                    MessageBox.Show("Could not export workflow as PDF.\n " + ex.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The canvas may render to several images; each is written as a PNG next to the chosen
        /// file name, with a suffix from its de-duplicated image name.
        /// </summary>
        private void ExportAsPictureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var editor = FrontmostWorkflowEditor;
            if (editor == null)
            {
                return;
            }

            var name = (editor.Tag as WorkflowEditorTag)?.Name;
            var imageCollection = editor.ObjectCanvas.ToImage(name);
            var names = CheckForDuplicatesName(imageCollection);

            using (var dialog = new SaveFileDialog())
            {
                dialog.SetupSaveFileDialog(name, "PNG Files (*.png)|*.png", "png", "Export as Pictures");
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Example: choosing C:\out\Flow.png gives strippedFileName C:\out\Flow and
                // fileName Flow; images named Flow and Sub are then written to C:\out\Flow.png and
                // C:\out\Flow_Sub.png.
                var strippedFileName = dialog.FileName.Replace(".png", "");
                var fileName = Path.GetFileNameWithoutExtension(dialog.FileName);

                // With more than one image, an image whose name equals the chosen file name is
                // written without a suffix.
                if (imageCollection.Count > 1)
                {
                    for (var index = 0; index < imageCollection.Count; index++)
                    {
                        string writeName;

                        if (fileName == names[index])
                        {
                            writeName = strippedFileName;
                        }
                        else
                        {
                            writeName = strippedFileName + "_" + names[index];
                        }
                        imageCollection[index].Image.Save(writeName + ".png",
                                                        System.Drawing.Imaging.ImageFormat.Png);
                    }
                }

                else if (imageCollection.Count == 1)
                {
                    imageCollection[0].Image.Save(strippedFileName + ".png",
                                                System.Drawing.Imaging.ImageFormat.Png);
                }

                // The completion message appears even when the canvas produced no images and
                // nothing was written.
                MessageBox.Show("PNG Export completed", "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Appends a running counter to names that equal another name, so several images with the
        /// same name get different file names.
        /// </summary>
        private string[] CheckForDuplicatesName(List<ExportImage> names)
        {
            var finalNames = new string[names.Count];

            for (var index = 0; index < names.Count; index++)
            {
                finalNames[index] = names[index].ImageName;
            }

            var finalLength = finalNames.Length;
            var counter = 0;

            // Trace for ["a","a","a"]: i=0 matches j=1 and becomes "a0"; i=1 matches j=2 and
            // becomes "a1"; i=2 now matches nothing; result ["a0","a1","a"].
            for (var i = 0; i < finalLength; i++)
            {
                for (var j = 0; j < finalLength; j++)
                {
                    if (i == j)
                        continue;

                    if (finalNames[i] != finalNames[j])
                        continue;

                    finalNames[i] += counter.ToString();
                    counter++;
                    finalLength = finalNames.Length;
                }
            }

            return finalNames;
        }

        /// <summary>
        /// Ends the session and closes the debugger before leaving the application.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BeforeFormClose();
            SessionHandler.Current.EndSession(false);
            // Mono's Application.Exit raises Closing on every form and stops at the first that cancels
            // (the dockables keep themselves): there the main form is closed, as its close button does.
            if (Type.GetType("Mono.Runtime") != null)
                Close();
            else
                Application.Exit();
        }

        /// <summary>
        /// Labels Undo and Redo with the canvas's pending action text when there is one, and
        /// enables them from CanUndo and CanRedo; without a visible editor every Edit item is
        /// disabled.
        /// </summary>
        private void editToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (mainDockPanel.Visible && FrontmostWorkflowEditor != null)
            {
                var text = FrontmostWorkflowEditor.ObjectCanvas.UndoText;

                if (string.IsNullOrEmpty(text))
                {
                    undoToolStripMenuItem.Text = "Undo";
                }

                else
                {
                    undoToolStripMenuItem.Text = "Undo " + text;
                }

                var redo = FrontmostWorkflowEditor.ObjectCanvas.RedoText;

                if (string.IsNullOrEmpty(redo))
                {
                    redoToolStripMenuItem.Text = "Redo";
                }

                else
                {
                    redoToolStripMenuItem.Text = "Redo " + redo;
                }

                undoToolStripMenuItem.Enabled = FrontmostWorkflowEditor.ObjectCanvas.CanUndo;
                redoToolStripMenuItem.Enabled = FrontmostWorkflowEditor.ObjectCanvas.CanRedo;
            }
            else
            {
                foreach (ToolStripMenuItem item in editToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
                {
                    item.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Re-enables all Edit items so their shortcuts work while the menu is closed.
        /// </summary>
        private void editToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in editToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
            {
                item.Enabled = true;
            }
        }

        /// <summary>
        /// Undo goes to whichever control has focus, so Ctrl+Z in a text box undoes text instead of
        /// canvas edits; focus elsewhere makes it do nothing.
        /// </summary>
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var control = FindFocusedControl(this);
            if (control is ObjectCanvas objectCanvas)
            {
                objectCanvas.Undo();
            }

            else if (control is TextBoxBase)
            {
                ((TextBoxBase)control).Undo();
            }
        }

        /// <summary>
        /// Redo, unlike undo, always goes to the frontmost editor's canvas regardless of focus.
        /// </summary>
        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrontmostWorkflowEditor?.ObjectCanvas.Redo();
        }

        /// <summary>
        /// While the canvas is editing a label, only the selected text is copied; otherwise the
        /// selected canvas items are copied through the workflow model control.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var control = FindFocusedControl(this);

            if (control is ObjectCanvas canvas)
            {
                if (canvas.IsEditingText)
                {
                    Clipboard.SetDataObject(canvas.GetTextBox.SelectedText, true);
                }

                else
                {
                    WorkflowModelControl.CopyItemsToClipBoard(canvas);
                }
            }

            else if (control is TextBoxBase)
            {
                ((TextBoxBase)control).Copy();
            }
        }

        /// <summary>
        /// Pasting into a canvas is skipped when the canvas is not editable.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var control = FindFocusedControl(this);

            if (control is ObjectCanvas canvas)
            {
                if (canvas.IsEditable)
                {
                    WorkflowModelControl.PasteFromClipBoard(canvas);
                }
            }

            else if (control is TextBoxBase)
            {
                ((TextBoxBase)control).Paste();
            }
        }

        /// <summary>
        /// Walks down through nested container controls by their ActiveControl until it reaches a
        /// non-container; returns null when a container has no active control.
        /// </summary>
        private static Control FindFocusedControl(Control control)
        {
            for (var container = control as IContainerControl;
                 container != null;
                 container = control as IContainerControl)
            {
                control = container.ActiveControl;
            }
            return control;
        }

        private void selectAllMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null)
            {
                return;
            }

            WorkflowModelControl.SelectAll(FrontmostWorkflowEditor.ObjectCanvas);
        }

        private void searchInCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Zoom In is enabled below a scale of 2.5 and Zoom Out above 0.5; the panel items depend
        /// only on the workflow view being visible.
        /// </summary>
        private void viewToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor == null || !mainDockPanel.Visible)
            {
                foreach (ToolStripMenuItem item in viewToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
                {
                    item.Enabled = false;
                }
            }
            else
            {
                ZoomInToolStripMenuItem.Enabled = FrontmostWorkflowEditor.ObjectCanvas.ViewScale < 2.5f;
                ZoomOutToolStripMenuItem.Enabled = FrontmostWorkflowEditor.ObjectCanvas.ViewScale > 0.5f;
            }

            hidePanelsToolStripMenuItem.Enabled = mainDockPanel.Visible;
            resetPanelLayoutToolStripMenuItem.Enabled = mainDockPanel.Visible;
        }

        /// <summary>
        /// Re-enables all View items so their shortcuts keep working while the menu is closed.
        /// </summary>
        private void viewToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in viewToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
            {
                item.Enabled = true;
            }
        }

        /// <summary>
        /// Zooms around the centre of the visible canvas. Example: view top-left at screen point
        /// (100, 50) on an 800 by 600 canvas zooms around (500, 350).
        /// </summary>
        private void ZoomInModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor != null)
            {
                var objectCanvas = FrontmostWorkflowEditor.ObjectCanvas;
                var topLeftScreenPoint = objectCanvas.ScreenPointAtWorkspacePoint(new PointF(objectCanvas.ViewLeft, objectCanvas.ViewTop));
                objectCanvas.ZoomIn(new Point(topLeftScreenPoint.X + (int)(objectCanvas.Width / 2f), topLeftScreenPoint.Y + (int)(objectCanvas.Height / 2f)));
            }
        }

        /// <summary>
        /// Same centre calculation as zoom in, applied to zoom out.
        /// </summary>
        private void ZoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FrontmostWorkflowEditor != null)
            {
                var objectCanvas = FrontmostWorkflowEditor.ObjectCanvas;
                var topLeftScreenPoint = objectCanvas.ScreenPointAtWorkspacePoint(new PointF(objectCanvas.ViewLeft, objectCanvas.ViewTop));
                objectCanvas.ZoomOut(new Point(topLeftScreenPoint.X + (int)(objectCanvas.Width / 2f), topLeftScreenPoint.Y + (int)(objectCanvas.Height / 2f)));
            }
        }

        /// <summary>
        /// Passes the current flag and then flips it. The flag starts false, so the first click
        /// passes false and sets the text to "Show panels"; the next passes true and restores "Hide
        /// panels".
        /// </summary>
        private void ShowHidePanelsMenuItem_Click(object sender, EventArgs e)
        {
            workflowArea.ShowHideSidePanels(sidePanelsVisible);
            hidePanelsToolStripMenuItem.Text = sidePanelsVisible ? "Hide panels" : "Show panels";
            sidePanelsVisible = !sidePanelsVisible;
        }

        /// <summary>
        /// Workflow menu items all need an open editor with the workflow view visible.
        /// </summary>
        private void serverToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in serverToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
            {
                item.Enabled = FrontmostWorkflowEditor != null && mainDockPanel.Visible;
            }
        }

        /// <summary>
        /// Re-enables all Workflow items so their shortcuts keep working while the menu is closed.
        /// </summary>
        private void serverToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in serverToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>())
            {
                item.Enabled = true;
            }
        }

        /// <summary>
        /// The fault-only continuation observes a failed error check, so its exception is not left
        /// unobserved and nothing is reported to the user.
        /// </summary>
        private void checkForErrorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrontmostWorkflowEditor?.UpdateErrorList(true, true)
                                    .ContinueWith(_ => {}, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Opens help for the focused control's keyword, falling back to the form's own keyword
        /// when no WinForms control has focus.
        /// </summary>
        private void viewUserManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            flowHelpProvider.ShowHelp(GetFocusedControl() ?? this);
        }

        private void viewJiraSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://support.example/servicedesk/customer/portals");
        }

        private void viewYoutubeVideosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://youtube.com/user/ElbeRixAB/videos");
        }

        /// <summary>
        /// Control.FromHandle returns null for a focused window that is not a WinForms control in
        /// this process.
        /// </summary>
        private System.Windows.Forms.Control GetFocusedControl()
        {
            Control ctrl = null;
            var focusedHandle = GetFocus();
            if (focusedHandle != IntPtr.Zero)
            {
                ctrl = Control.FromHandle(focusedHandle); // returns the control or null
            }

            return ctrl;
        }

        /// <summary>
        /// Reads the server contact from the session set in AttachAdminSession.
        /// </summary>
        private void aboutElbeRixFlowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var form = new AboutBoxForm(AdminSession.FlowSession.FlowServerContact))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Finds the dock content that hosts the given editor, or null if none does.
        /// </summary>
        private FlowCanvasDockable GetTabStripItemOrNull(WorkflowModelControl editor)
        {
            return mainDockPanel.Contents.OfType<FlowCanvasDockable>().FirstOrDefault(t => t.WorkflowEditor == editor);
        }

        #endregion

        /// <summary>
        /// Sets the static canvas label limits before any canvas is set up: 120 by 22 for the
        /// canvas and a 120 wide maximum for text labels.
        /// </summary>
        protected override void OnLoad(EventArgs loadArgs)
        {
            ObjectCanvas.MaxTextLabelSize = new SizeF(120, 22);
            TextLabelItem.MaximumSize = new Size((int)ObjectCanvas.MaxTextLabelSize.Width, 0);
            
            if (!DesignMode)
            {
                // The icon comes from an embedded resource; the workflow area's Setup is called in
                // the branch where the icon loaded.
                var stream = (typeof(MainForm).Assembly.GetManifestResourceStream("ElbeRix.Flow.Designer.Flow.ico"));

                if (stream == null)
                {
                    MessageBox.Show("Unable to load Designer Flow icon", "Icon load error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    Icon = new Icon(stream);
                    ShowIcon = true;
                    workflowArea.Setup();
                }
            }

            // base.OnLoad raises the Load event, so MainForm_Load's license check runs after the
            // setup above.
            base.OnLoad(loadArgs);
        }

        /// <summary>
        /// Forwards the session handler's login request to subscribers of this form's ShowLogin.
        /// </summary>
        private void CurrentShowLogin(object sender, EventArgs e)
        {
            ShowLogin?.Invoke(this, e);
        }

        /// <summary>
        /// Builds the list of public variable definitions from the editor's header and the workflow
        /// metadata, lets the user edit it, and writes it back on OK.
        /// </summary>
        private async void publicVariablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var editor = FrontmostWorkflowEditor;
            if (editor == null) return;

            IVariableSpace universe;
            try
            {
                // Getting the variable universe throws when the workflow has errors; any exception
                // here ends the command with a message.
                universe = await editor.GetVariableUniverseOrThrow();
            }

            catch
            {
                MessageBox.Show("There are errors in the workflow. Please fix these before configuring public variables.");
                return;
            }
            
            var metadata = editor.Presenter.GetMetaData(editor.RootWorkflowIdentifier);

            var publicVariableMappings = editor.WorkflowHeader.PublicVariables?.ToList() ?? new List<PublicVariableDefinition>();

            // Example: header definitions [A, B] and metadata public properties [B, C] give [B, C]
            // after the two loops: C is added with only its name and A is removed, while B keeps
            // its existing definition.
            foreach (var extraMetaDataVariable in metadata.PublicProperties
                                                          .Where(p => publicVariableMappings.All(m => m.Name != p.VariableName))
                                                          .ToList())
            {
                publicVariableMappings.Add(new PublicVariableDefinition
                {
                    Name = extraMetaDataVariable.VariableName
                });
            }

            // Definitions whose names no longer appear among the metadata's public properties are
            // dropped before the dialog opens.
            foreach (var publicVariable in publicVariableMappings.Where(m => metadata.PublicProperties.All(p => p.VariableName != m.Name))
                                                                 .ToList())
            {
                publicVariableMappings.Remove(publicVariable);
            }

            using (var form = new PublicVariablesMappingForm())
            {
                form.SetEditable(editor.IsEditable);
                form.Bind(publicVariableMappings, universe);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The header gets the dialog's list on OK and the editor is marked dirty;
                    // Cancel leaves both unchanged.
                    editor.WorkflowHeader.PublicVariables = form.VariableMappings.ToList();
                    editor.IsDirty = true;
                }
            }
        }

        private async void importToServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await workflowArea.ImportToServer();
        }

        private async void newServerObjectMenuItem_Click(object sender, EventArgs e)
        {
            await workflowArea.NewServerObject(Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Runs the refresh on the UI thread; the timer is stopped while it works so ticks cannot
        /// overlap.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            Invoke(new Action(async () =>
                    {
                        updateTimer.Stop();
                        var startTick = DateTime.Now.Ticks;

                        if (mainDockPanel.Visible)
                        {
                            await workflowArea.UpdateContentAndSubscriptionStatus();
                        }

                        // Whole seconds of work, clamped to 1 through 120, times 30000 ms.
                        // Example: 0.4 s gives 0, clamped to 1, so 30 s; 5 s gives 150 s; 200 s is
                        // clamped to 120, giving one hour.
                        var workTime = (DateTime.Now.Ticks - startTick)/(TimeSpan.TicksPerSecond);
                        updateTimer.Interval =
                            (int) (Math.Min(120, Math.Max(workTime, 1))*30000);
                        
                        updateTimer.Start();
                    }));
        }

        /// <summary>
        /// Also reached from the header menu's sign-out callback and when the user declines to take
        /// the session back.
        /// </summary>
        private void logOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            workflowArea.CloseDebugger();

            // Internal flag read outside this form to tell sign-out apart from other session ends.
            logout = true;
            SessionHandler.Current.EndSession(false);
        }

        private async void exportToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await workflowArea.ExportToFile();
        }

        private void outputVariablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            workflowArea.EditOutputVariables();
        }

        private void connectorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            workflowArea.EditConnectors();
        }

        /// <summary>
        /// Deleting the layout file means the next start uses the default layout too, not only this
        /// session.
        /// </summary>
        private void resetPanelLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (File.Exists(layoutSettingsFilePath))
            {
                File.Delete(layoutSettingsFilePath);
            }
            workflowArea.Reset();
        }

        private void flowCommunityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://forum.example/");
        }

        private void customConnectorManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var form = new CustomConnectorsForm())
                form.ShowDialog();
        }

        /// <summary>
        /// Waits synchronously on the UI thread for the public users, fetched on the thread pool,
        /// before showing the dialog.
        /// </summary>
        private void generatePortalLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var users = GetPublicUsers().Result;

            using (var form = new GeneratePortalLinkForm())
            {
                // Starts from the last used web client URL and an empty public user.
                IGenerateLinkConfiguration generateLinkConfiguration = new PortalGenerateLinkConfiguration
                {
                    WebClientUrl = UserSettings.Instance.PreviousWebClientUrl,
                    PublicUser = string.Empty
                };

                form.Bind(generateLinkConfiguration, users);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Runs the admin session call on a thread pool thread and returns its task.
        /// </summary>
        private Task<IEnumerable<SharedUserProfile>> GetPublicUsers()
        {
            return Task.Run(() => AdminSession.WorkflowAdminSession.GetPublicUsers());
        }

        /// <summary>
        /// Enqueue an <see cref="Action"/>s that will be executed after the initial loading of the server objects
        /// </summary>
        /// <param name="action">The action to be executed</param>
        public void OnServerContentLoadedEnqueue(Action action)
        {
            // Passed on to the workflow area, which runs the queued actions after its first server
            // content load.
            workflowArea.OnServerContentLoadedEnqueue(action);
        }

        /// <summary>
        /// Reload the list of server objects.
        /// </summary>
        public async Task RefreshServerContentAsync()
        {
            await workflowArea.RefreshServerContentAsync();
        }

        /// <summary>
        /// Opens the runtime options for the frontmost workflow; the dialog is owned by the
        /// editor's dock content when there is one.
        /// </summary>
        private void runtimeOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var editor = FrontmostWorkflowEditor;
            if (editor == null) return;

            using (var form = new ExecutionOptionsForm())
            {
                if (editor.Parent is FlowCanvasDockable dockable)
                {
                    form.Owner = dockable;
                }
                form.Bind(editor.WorkflowHeader.Properties.Type,
                          editor.WorkflowHeader.UseSQLiteTables,
                          editor.WorkflowHeader.Properties.PreventUserGoBack,
                          editor.WorkflowHeader.Properties.PreventUserToPause);
                form.SetEditable(editor.IsEditable);
                // Only the SQLite, go-back and pause settings are written back on OK; the workflow
                // type is shown but not changed. The editor is then marked dirty.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    editor.WorkflowHeader.UseSQLiteTables = form.UseSQLiteTables;
                    editor.WorkflowHeader.Properties.PreventUserGoBack = form.PreventUserGoBack;
                    editor.WorkflowHeader.Properties.PreventUserToPause = form.PreventUserToPause;
                    editor.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The check box starts checked and toggles on click; each change turns runtime problem
        /// evaluation on or off in the workflow area.
        /// </summary>
        private void workflowProblemEvaluationToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            workflowArea.SetRuntimeEvaluation(workflowProblemEvaluationToolStripMenuItem.Checked);
        }

        /// <summary>
        /// Wired to Load in InitializeComponent; the check reports through
        /// LicenseViolationsChecked, which updates the Environment warning.
        /// </summary>
        private async void MainForm_Load(object sender, EventArgs e)
        {
            await LicenseViolationsCheckerService.Instance.CheckLicenseAndShowViolations();
        }
        
        #region Designer generated Code

        /// <summary>
        /// Releases resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components, among them the update timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            updateTimer = new System.Windows.Forms.Timer(components);
            mainDockPanel = new DockPanel();
            panel2 = new System.Windows.Forms.Panel();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importToServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            exportAsPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportAsPDFprintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportAsPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            logOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            searchInCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ZoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ZoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            hidePanelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            serverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            publicVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            outputVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            connectorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            runtimeOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            checkForErrorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            workflowProblemEvaluationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            customConnectorManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            generatePortalLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            flowCommunityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewUserManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewJiraSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewYoutubeVideosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            aboutElbeRixFlowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            regenerateChecksumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            headerMenu = new HeaderMenu();
            flowHelpProvider = new FlowHelpProvider();
            resetPanelLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            panel2.SuspendLayout();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // updateTimer
            // 
            updateTimer.Enabled = true;
            updateTimer.Interval = 30000;
            updateTimer.Tick += updateTimer_Tick;
            // 
            // mainDockPanel
            // 
            mainDockPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mainDockPanel.BackgroundImage = ElbeRix.Flow.Designer.Properties.Resources.flow_logo_gray;
            mainDockPanel.BackgroundImageLayout = ImageLayout.Center;
            mainDockPanel.DockBottomPortion = 0.15D;
            mainDockPanel.DockLeftPortion = 0.15D;
            mainDockPanel.DockRightPortion = 0.15D;
            mainDockPanel.DockTopPortion = 0.15D;
            mainDockPanel.Location = new System.Drawing.Point(0, 83);
            mainDockPanel.Margin = new Padding(3, 0, 3, 3);
            mainDockPanel.Name = "mainDockPanel";
            mainDockPanel.Size = new System.Drawing.Size(1041, 509);
            mainDockPanel.TabIndex = 8;
            if (Type.GetType("Mono.Runtime") == null)
                mainDockPanel.DocumentStyle = DocumentStyle.DockingMdi;
            else
                // Documents inside the panel: Mono cuts no window to the Region through which DockingMdi shows the MDI client.
                mainDockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            // 
            // panel2
            // 
            panel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            panel2.Controls.Add(menuStrip1);
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Margin = new System.Windows.Forms.Padding(0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1041, 24);
            panel2.TabIndex = 14;
            // 
            // menuStrip1
            // 
            menuStrip1.BackColor = System.Drawing.Color.White;
            menuStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileToolStripMenuItem, editToolStripMenuItem, viewToolStripMenuItem, serverToolStripMenuItem, debugToolStripMenuItem, toolsToolStripMenuItem, helpToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(1041, 24);
            menuStrip1.TabIndex = 7;
            menuStrip1.Text = "menu";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { newToolStripMenuItem, toolStripMenuItem1, closeToolStripMenuItem, toolStripMenuItem2, saveToolStripMenuItem, exportToFileToolStripMenuItem, importToServerToolStripMenuItem, toolStripSeparator2, exportAsPDFToolStripMenuItem, exportAsPDFprintToolStripMenuItem, exportAsPictureToolStripMenuItem, toolStripMenuItem4, logOutToolStripMenuItem, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            fileToolStripMenuItem.Text = "File";
            fileToolStripMenuItem.DropDownClosed += fileToolStripMenuItem_DropDownClosed;
            fileToolStripMenuItem.DropDownOpening += fileToolStripMenuItem_DropDownOpening;
            // 
            // newToolStripMenuItem
            // 
            newToolStripMenuItem.Name = "newToolStripMenuItem";
            newToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control;
            newToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            newToolStripMenuItem.Text = "New";
            newToolStripMenuItem.Click += newServerObjectMenuItem_Click;
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(184, 6);
            // 
            // closeToolStripMenuItem
            // 
            closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            closeToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control;
            closeToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            closeToolStripMenuItem.Text = "Close";
            closeToolStripMenuItem.Click += closeToolStripMenuItem_Click;
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new System.Drawing.Size(184, 6);
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
            saveToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            saveToolStripMenuItem.Text = "Save";
            saveToolStripMenuItem.Visible = false;
            saveToolStripMenuItem.Click += saveToolStripMenuItem_Click;
            // 
            // exportToFileToolStripMenuItem
            // 
            exportToFileToolStripMenuItem.Name = "exportToFileToolStripMenuItem";
            exportToFileToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            exportToFileToolStripMenuItem.Text = "Export to file...";
            exportToFileToolStripMenuItem.Click += exportToFileToolStripMenuItem_Click;
            // 
            // importToServerToolStripMenuItem
            // 
            importToServerToolStripMenuItem.Name = "importToServerToolStripMenuItem";
            importToServerToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            importToServerToolStripMenuItem.Text = "Import to server...";
            importToServerToolStripMenuItem.Click += importToServerToolStripMenuItem_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(184, 6);
            // 
            // exportAsPDFToolStripMenuItem
            // 
            exportAsPDFToolStripMenuItem.Name = "exportAsPDFToolStripMenuItem";
            exportAsPDFToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            exportAsPDFToolStripMenuItem.Text = "Export as PDF...";
            exportAsPDFToolStripMenuItem.Click += exportAsPDFToolStripMenuItem_Click;
            // 
            // exportAsPDFprintToolStripMenuItem
            // 
            exportAsPDFprintToolStripMenuItem.Name = "exportAsPDFprintToolStripMenuItem";
            exportAsPDFprintToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            exportAsPDFprintToolStripMenuItem.Text = "Export as PDF (print)..";
            exportAsPDFprintToolStripMenuItem.Click += ExportAsPDFPrintFriendlyToolStripMenuItem_Click;
            // 
            // exportAsPictureToolStripMenuItem
            // 
            exportAsPictureToolStripMenuItem.Name = "exportAsPictureToolStripMenuItem";
            exportAsPictureToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            exportAsPictureToolStripMenuItem.Text = "Export as Picture...";
            exportAsPictureToolStripMenuItem.Click += ExportAsPictureToolStripMenuItem_Click;
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new System.Drawing.Size(184, 6);
            // 
            // logOutToolStripMenuItem
            // 
            logOutToolStripMenuItem.Name = "logOutToolStripMenuItem";
            logOutToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            logOutToolStripMenuItem.Text = "Sign out";
            logOutToolStripMenuItem.Click += logOutToolStripMenuItem_Click;
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt;
            exitToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { undoToolStripMenuItem, redoToolStripMenuItem, toolStripMenuItem5, copyToolStripMenuItem, pasteToolStripMenuItem, selectAllMenuItem, toolStripMenuItem3, searchInCodeToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            editToolStripMenuItem.Text = "Edit";
            editToolStripMenuItem.DropDownClosed += editToolStripMenuItem_DropDownClosed;
            editToolStripMenuItem.DropDownOpening += editToolStripMenuItem_DropDownOpening;
            // 
            // undoToolStripMenuItem
            // 
            undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            undoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control;
            undoToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            undoToolStripMenuItem.Text = "Undo";
            undoToolStripMenuItem.Click += undoToolStripMenuItem_Click;
            // 
            // redoToolStripMenuItem
            // 
            redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            redoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Y | System.Windows.Forms.Keys.Control;
            redoToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            redoToolStripMenuItem.Text = "Redo";
            redoToolStripMenuItem.Click += redoToolStripMenuItem_Click;
            // 
            // toolStripMenuItem5
            // 
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.Size = new System.Drawing.Size(199, 6);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
            copyToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            copyToolStripMenuItem.Text = "Copy";

            copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
            // 
            // pasteToolStripMenuItem
            // 
            pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            pasteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control;
            pasteToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            pasteToolStripMenuItem.Text = "Paste";
            pasteToolStripMenuItem.Click += pasteToolStripMenuItem_Click;
            // 
            // selectAllMenuItem
            // 
            selectAllMenuItem.Name = "selectAllMenuItem";
            selectAllMenuItem.ShortcutKeys = System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control;
            selectAllMenuItem.Size = new System.Drawing.Size(202, 22);
            selectAllMenuItem.Text = "Select All";
            selectAllMenuItem.Click += selectAllMenuItem_Click;
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new System.Drawing.Size(199, 6);
            toolStripMenuItem3.Visible = false;
            // 
            // searchInCodeToolStripMenuItem
            // 
            searchInCodeToolStripMenuItem.Name = "searchInCodeToolStripMenuItem";
            searchInCodeToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control;
            searchInCodeToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            searchInCodeToolStripMenuItem.Text = "Search in Code...";
            searchInCodeToolStripMenuItem.Visible = false;
            searchInCodeToolStripMenuItem.Click += searchInCodeToolStripMenuItem_Click;
            // 
            // viewToolStripMenuItem
            // 
            viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ZoomInToolStripMenuItem, ZoomOutToolStripMenuItem, hidePanelsToolStripMenuItem, resetPanelLayoutToolStripMenuItem });
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            viewToolStripMenuItem.Text = "View";
            viewToolStripMenuItem.DropDownClosed += viewToolStripMenuItem_DropDownClosed;
            viewToolStripMenuItem.DropDownOpening += viewToolStripMenuItem_DropDownOpening;
            // 
            // ZoomInToolStripMenuItem
            // 
            ZoomInToolStripMenuItem.Name = "ZoomInToolStripMenuItem";
            ZoomInToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+ +";
            ZoomInToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Oemplus;
            ZoomInToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            ZoomInToolStripMenuItem.Text = "Zoom In";
            ZoomInToolStripMenuItem.Click += ZoomInModeToolStripMenuItem_Click;
            // 
            // ZoomOutToolStripMenuItem
            // 
            ZoomOutToolStripMenuItem.Name = "ZoomOutToolStripMenuItem";
            ZoomOutToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+ -";
            ZoomOutToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.OemMinus;
            ZoomOutToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            ZoomOutToolStripMenuItem.Text = "Zoom Out";
            ZoomOutToolStripMenuItem.Click += ZoomOutToolStripMenuItem_Click;
            // 
            // hidePanelsToolStripMenuItem
            // 
            hidePanelsToolStripMenuItem.Name = "hidePanelsToolStripMenuItem";
            hidePanelsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            hidePanelsToolStripMenuItem.Text = "Hide panels";
            hidePanelsToolStripMenuItem.Click += ShowHidePanelsMenuItem_Click;
            // 
            // serverToolStripMenuItem
            // 
            serverToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { publicVariablesToolStripMenuItem, outputVariablesToolStripMenuItem, connectorsToolStripMenuItem, runtimeOptionsToolStripMenuItem, toolStripMenuItem9, checkForErrorsToolStripMenuItem, workflowProblemEvaluationToolStripMenuItem, runToolStripMenuItem });
            serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            serverToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
            serverToolStripMenuItem.Text = "Workflow";
            serverToolStripMenuItem.DropDownClosed += serverToolStripMenuItem_DropDownClosed;
            serverToolStripMenuItem.DropDownOpening += serverToolStripMenuItem_DropDownOpening;
            // 
            // publicVariablesToolStripMenuItem
            // 
            publicVariablesToolStripMenuItem.Name = "publicVariablesToolStripMenuItem";
            publicVariablesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            publicVariablesToolStripMenuItem.Text = "Public Variables...";
            publicVariablesToolStripMenuItem.Click += publicVariablesToolStripMenuItem_Click;
            // 
            // outputVariablesToolStripMenuItem
            // 
            outputVariablesToolStripMenuItem.Name = "outputVariablesToolStripMenuItem";
            outputVariablesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            outputVariablesToolStripMenuItem.Text = "Output Variables...";
            outputVariablesToolStripMenuItem.Click += outputVariablesToolStripMenuItem_Click;
            // 
            // connectorsToolStripMenuItem
            // 
            connectorsToolStripMenuItem.Name = "connectorsToolStripMenuItem";
            connectorsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            connectorsToolStripMenuItem.Text = "Connectors...";
            connectorsToolStripMenuItem.Click += connectorsToolStripMenuItem_Click;
            // 
            // runtimeOptionsToolStripMenuItem
            // 
            runtimeOptionsToolStripMenuItem.Name = "runtimeOptionsToolStripMenuItem";
            runtimeOptionsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            runtimeOptionsToolStripMenuItem.Text = "Runtime Options...";
            runtimeOptionsToolStripMenuItem.Click += runtimeOptionsToolStripMenuItem_Click;
            // 
            // toolStripMenuItem9
            // 
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.Size = new System.Drawing.Size(177, 6);
            // 
            // checkForErrorsToolStripMenuItem
            // 
            checkForErrorsToolStripMenuItem.Name = "checkForErrorsToolStripMenuItem";
            checkForErrorsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            checkForErrorsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            checkForErrorsToolStripMenuItem.Text = "Check for Errors";
            checkForErrorsToolStripMenuItem.Click += checkForErrorsToolStripMenuItem_Click;
            // 
            // workflowProblemEvaluationToolStripMenuItem
            // 
            workflowProblemEvaluationToolStripMenuItem.Checked = true;
            workflowProblemEvaluationToolStripMenuItem.CheckOnClick = true;
            workflowProblemEvaluationToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            workflowProblemEvaluationToolStripMenuItem.Name = "workflowProblemEvaluationToolStripMenuItem";
            workflowProblemEvaluationToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            workflowProblemEvaluationToolStripMenuItem.Text = "Workflow Problem Evaluation";
            workflowProblemEvaluationToolStripMenuItem.CheckedChanged += workflowProblemEvaluationToolStripMenuItem_CheckedChanged;
            // 
            // runToolStripMenuItem
            // 
            runToolStripMenuItem.Name = "runToolStripMenuItem";
            runToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            runToolStripMenuItem.Text = "Run...";
            runToolStripMenuItem.Visible = false;
            // 
            // toolsToolStripMenuItem
            // 
            toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { customConnectorManagerToolStripMenuItem, generatePortalLinkToolStripMenuItem });
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            toolsToolStripMenuItem.Text = "Tools";
            // 
            // customConnectorManagerToolStripMenuItem
            // 
            customConnectorManagerToolStripMenuItem.Name = "customConnectorManagerToolStripMenuItem";
            customConnectorManagerToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            customConnectorManagerToolStripMenuItem.Text = "Custom connector manager";
            customConnectorManagerToolStripMenuItem.Visible = false;
            customConnectorManagerToolStripMenuItem.Click += customConnectorManagerToolStripMenuItem_Click;
            // 
            // generatePortalLinkToolStripMenuItem
            // 
            generatePortalLinkToolStripMenuItem.Name = "generatePortalLinkToolStripMenuItem";
            generatePortalLinkToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            generatePortalLinkToolStripMenuItem.Text = "Generate Portal Link...";
            generatePortalLinkToolStripMenuItem.Click += generatePortalLinkToolStripMenuItem_Click;
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { flowCommunityToolStripMenuItem, viewUserManualToolStripMenuItem, viewJiraSupportToolStripMenuItem, viewYoutubeVideosToolStripMenuItem, toolStripMenuItem6, aboutElbeRixFlowToolStripMenuItem });
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            helpToolStripMenuItem.Text = "Help";
            // 
            // flowCommunityToolStripMenuItem
            // 
            flowCommunityToolStripMenuItem.Name = "flowCommunityToolStripMenuItem";
            flowCommunityToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            flowCommunityToolStripMenuItem.Text = "Flow Community";
            flowCommunityToolStripMenuItem.Click += flowCommunityToolStripMenuItem_Click;
            // 
            // viewUserManualToolStripMenuItem
            // 
            viewUserManualToolStripMenuItem.Name = "viewUserManualToolStripMenuItem";
            viewUserManualToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            viewUserManualToolStripMenuItem.Text = "Flow Help";
            viewUserManualToolStripMenuItem.Click += viewUserManualToolStripMenuItem_Click;
            // 
            // viewJiraSupportToolStripMenuItem
            // 
            viewJiraSupportToolStripMenuItem.Name = "viewJiraSupportToolStripMenuItem";
            viewJiraSupportToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            viewJiraSupportToolStripMenuItem.Text = "Contact Support";
            viewJiraSupportToolStripMenuItem.Click += viewJiraSupportToolStripMenuItem_Click;
            // 
            // viewYoutubeVideosToolStripMenuItem
            // 
            viewYoutubeVideosToolStripMenuItem.Name = "viewYoutubeVideosToolStripMenuItem";
            viewYoutubeVideosToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            viewYoutubeVideosToolStripMenuItem.Text = "Tutorials and Training";
            viewYoutubeVideosToolStripMenuItem.Click += viewYoutubeVideosToolStripMenuItem_Click;
            // 
            // toolStripMenuItem6
            // 
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new System.Drawing.Size(186, 6);
            // 
            // aboutElbeRixFlowToolStripMenuItem
            // 
            aboutElbeRixFlowToolStripMenuItem.Name = "aboutElbeRixFlowToolStripMenuItem";
            aboutElbeRixFlowToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            aboutElbeRixFlowToolStripMenuItem.Text = "About Flow Studio";
            aboutElbeRixFlowToolStripMenuItem.Click += aboutElbeRixFlowToolStripMenuItem_Click;
            // 
            // debugToolStripMenuItem
            // 
            debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { regenerateChecksumToolStripMenuItem });
            debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            debugToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
            debugToolStripMenuItem.Text = "Debug";
            debugToolStripMenuItem.Visible = false;
            // 
            // regenerateChecksumToolStripMenuItem
            // 
            regenerateChecksumToolStripMenuItem.Name = "regenerateChecksumToolStripMenuItem";
            regenerateChecksumToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            regenerateChecksumToolStripMenuItem.Text = "Regenerate Checksum";
            // 
            // headerMenu
            // 
            headerMenu.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            headerMenu.AutoSize = true;
            headerMenu.Location = new Point(0, 24);
            headerMenu.Margin = new Padding(0);
            headerMenu.Name = "headerMenu";
            headerMenu.Size = new System.Drawing.Size(1041, 59);
            headerMenu.TabIndex = 15;
            // 
            // resetPanelLayoutToolStripMenuItem
            // 
            resetPanelLayoutToolStripMenuItem.Name = "resetPanelLayoutToolStripMenuItem";
            resetPanelLayoutToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            resetPanelLayoutToolStripMenuItem.Text = "Reset Panel Layout";
            resetPanelLayoutToolStripMenuItem.Click += resetPanelLayoutToolStripMenuItem_Click;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(1041, 592);
            Controls.Add(headerMenu);
            Controls.Add(panel2);
            Controls.Add(mainDockPanel);
            flowHelpProvider.SetHelpKeyword(this, "flow-studio");
            IsMdiContainer = true;
            KeyPreview = true;
            MainMenuStrip = menuStrip1;
            MinimumSize = new System.Drawing.Size(850, 161);
            Name = "MainForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ElbeRix Flow";
            Load += MainForm_Load;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Created enabled with a 30 s interval; each tick replaces the interval from the measured
        /// refresh time.
        /// </summary>
        private System.Windows.Forms.Timer updateTimer;
        /// <summary>
        /// Shown only in the workflow view; the other two views overlay it in the same bounds.
        /// </summary>
        private DockPanel mainDockPanel;
        private System.Windows.Forms.Panel panel2;
        private HeaderMenu headerMenu;
        private FlowHelpProvider flowHelpProvider;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exportAsPDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsPDFprintToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsPictureToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem logOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem searchInCodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ZoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ZoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem publicVariablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem outputVariablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem checkForErrorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewJiraSupportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewYoutubeVideosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewUserManualToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem aboutElbeRixFlowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem regenerateChecksumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetPanelLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flowCommunityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customConnectorManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hidePanelsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generatePortalLinkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runtimeOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem workflowProblemEvaluationToolStripMenuItem;

        #endregion Designer generated Code

        #region Fields

        /// <summary>
        /// Null until AttachAdminSession runs.
        /// </summary>
        private IAdminSession AdminSession;
        private AdministratorArea administratorArea;
        private WorkflowArea workflowArea;
        private MonitoringArea monitoringArea;

        /// <summary>
        /// Set in InitializeDockableForms and used on load, on close and by the reset item.
        /// </summary>
        private string layoutSettingsFilePath;

        /// <summary>
        /// Passed to the workflow area and then flipped on each show/hide click.
        /// </summary>
        private bool sidePanelsVisible;

        internal bool logout;

        #endregion Fields

        /// <summary>
        /// Windows system-command value for closing a window, compared against the message's WParam
        /// in WndProc.
        /// </summary>
        public const int SC_CLOSE = 0xF060;
        /// <summary>
        /// Windows message for system-menu commands, checked in WndProc.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;

        private readonly ProgressService progressService;
        /// <summary>
        /// Set on the first OnClosing call so later calls return at once.
        /// </summary>
        private bool _closed = false;

        /// <summary>
        /// The Environment header item, kept to show license warnings.
        /// </summary>
        private HeaderMenuItem environmentMenuItem;
    }
}
