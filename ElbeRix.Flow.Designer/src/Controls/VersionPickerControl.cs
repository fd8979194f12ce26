/*
 * Shows a tree of object versions that a VersionPresenter fills once a session is provided, and
 * turns mouse clicks into open-version requests. ProvideSession creates the presenter and
 * subscribes to its open event, and SessionEnded unsubscribes and drops it. The click, reload and
 * clear handlers return early while no presenter exists. Loads and unloads are wrapped in the
 * ProgressService's ExecuteWithProgress. The view methods such as BindTree and the message methods
 * apply their changes on the UI thread through Invoke. OnOpenObjectVersion re-raises the
 * presenter's open event to this control's listeners.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.ServerContent;
using ElbeRix.Framework.DependencyInjection;
using Elberix.Flow.Studio.Common;

namespace ElbeRix.Flow.Designer.Controls
{
    public partial class VersionPickerControl : UserControl, IVersionView, ISessionDependentObject
    {
        private VersionPresenter presenter;
        private readonly ProgressService progressService;

        private readonly LineOrLabelTextControl lineOrLabelTextControl;

        /// <summary>
        /// Last identifier passed to ReloadContent; ReloadCurrentObject does nothing while it is
        /// still empty.
        /// </summary>
        private Guid versionId;

        public VersionPickerControl()
        {
            InitializeComponent();

            progressService = new ProgressService(this, 6);

            treeView.MouseClick += TreeViewOnMouseClick;

            treeView.NodeMouseDoubleClick += TreeViewOnNodeMouseDoubleClick;

            // Replaces the designer's single NodeTextBox with these node controls, kept in the
            // order added: publish state, timeline, text, comment and shared-version icons, then
            // group header text.
            treeView.NodeControls.Clear();
            treeView.NodeControls.Add(new PublishStateIcon());
            treeView.NodeControls.Add(new TimeLineIcon());
            // Kept in a field because MarkAsActive later sets its ActiveVersion.
            lineOrLabelTextControl = new LineOrLabelTextControl{DataPropertyName = "Text"};
            // Cancelling EditorShowing keeps the node text from entering edit mode.
            lineOrLabelTextControl.EditorShowing += delegate(object sender, CancelEventArgs args) { args.Cancel = true; };
            lineOrLabelTextControl.Font = treeView.Font;
            treeView.NodeControls.Add(lineOrLabelTextControl);
            treeView.NodeControls.Add(new CommentIcon());
            treeView.NodeControls.Add(new SharedVersionIcon());

            var headerControl = new GroupHeaderTextControl {DataPropertyName = "Text"};
            headerControl.EditorShowing += delegate(object sender, CancelEventArgs args) { args.Cancel = true; };
            headerControl.Font = treeView.Font;
            treeView.NodeControls.Add(headerControl);

            treeView.ShowNodeToolTips = true;
        }

        public bool CanOpenAcquired { get; set; }

        public bool OpenOnSingleClick { get; set; }

        public event Action<OpenObjectEventArgs> OnOpenObjectVersion;

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                SessionHandler.Current.RegisterSessionDependentObject(this);
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Double click opens only when single-click mode is off, so only one gesture opens a
        /// version in each mode. The node's Tag is passed as a Node, or as null if it is not one.
        /// </summary>
        private async void TreeViewOnNodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs node)
        {
            if (OpenOnSingleClick || presenter == null || treeView.CurrentNode == null)
            {
                return;
            }
            await presenter.TryOpenVersionAsync(treeView.CurrentNode.Tag as Aga.Controls.Tree.Node, CanOpenAcquired);
        }

        /// <summary>
        /// In single-click mode a click opens the current node only if that node is also selected.
        /// </summary>
        private async void TreeViewOnMouseClick(object sender, MouseEventArgs mouseEventArgs)
        {
            if (presenter == null
                || treeView.CurrentNode == null
                || !treeView.CurrentNode.IsSelected
                || !OpenOnSingleClick)
            {
                return;
            }
            await presenter.TryOpenVersionAsync(treeView.CurrentNode.Tag as Aga.Controls.Tree.Node, CanOpenAcquired);
        }

        public async Task ReloadContent(Guid objectIdentifier, bool silent = false)
        {
            // Stored before the guard, so the identifier is kept even when loading is skipped for
            // lack of a presenter.
            versionId = objectIdentifier;

            if (presenter == null || versionId == Guid.Empty)
            {
                return;
            }
            // silent chooses SilentLoadVersionsAsync over LoadVersionsAsync; both run under the
            // progress service.
            await progressService.ExecuteWithProgress(silent ? presenter.SilentLoadVersionsAsync(objectIdentifier) : presenter.LoadVersionsAsync(objectIdentifier));
        }

        public async Task ClearContent()
        {
            if (presenter == null)
            {
                return;
            }

            await progressService.ExecuteWithProgress(presenter.UnloadVersionsAsync());
        }

        public async Task ReloadCurrentObject()
        {
            if (presenter == null || versionId == Guid.Empty)
            {
                return;
            }

            await progressService.ExecuteWithProgress(presenter.SilentReloadCurrentObjectAsync());
        }

        private void OnOpenObjectVersionInternal(OpenObjectEventArgs e)
        {
            OnOpenObjectVersion?.Invoke(e);
        }

        public void BindTree(FlowObjectVersionModel model)
        {
            UpdateView(() => treeView.Model = model);
        }

        public void ShowNoActiveMessage()
        {
            UpdateView(() =>
            {
                BackColor = SystemColors.Control;
                treeView.BackColor = SystemColors.Control;
                treeView.Visible = false;
            });
        }
        public void ClearMessage()
        {
            UpdateView(() =>
            {
                BackColor = Color.White;
                treeView.BackColor = Color.White;
                treeView.Visible = true;
            });
        }


        /// <summary>
        /// Skips the action once the control is disposed; otherwise Invoke runs it on the UI thread
        /// and waits for it to finish.
        /// </summary>
        private void UpdateView(Action action)
        {
            if (IsDisposed)
            {
                return;
            }

            Invoke(action);
        }

        public void MarkAsActive(Guid versionIdentifier)
        {
            lineOrLabelTextControl.ActiveVersion = versionIdentifier;
            // Forces a repaint so the node for the new active version is drawn again.
            treeView.Invalidate();
        }

        public string GetWorkflowName(Guid objectIdentifier)
        {
            return presenter?.GetWorkflowName(objectIdentifier);
        }
        public void Redraw()
        {
            treeView.Invalidate();
        }

        /// <summary>
        /// Builds a new presenter for the session with this control as its view, then awaits its
        /// initial load. Being async void, callers cannot await it.
        /// </summary>
        public async void ProvideSession(IAdminSession adminSession)
        {
            presenter = new VersionPresenter(this, adminSession, NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedDistributedVersion>>());
            presenter.OnOpenObjectVersion += OnOpenObjectVersionInternal;
            await progressService.ExecuteWithProgress(presenter.OnLoadAsync());
        }

        public void SessionEnded(bool hard)
        {
            if (presenter == null)
            {
                return;
            }

            // A soft end starts UnloadVersionsAsync without awaiting it; a hard end skips
            // unloading entirely.
            if (!hard)
            {
                presenter.UnloadVersionsAsync();
            }

            // Detaching and clearing the presenter makes every later click, reload and clear
            // return early.
            presenter.OnOpenObjectVersion -= OnOpenObjectVersionInternal;
            presenter = null;
        }

        public bool TryUnloadSessionDependencies()
        {
            // Reports success unconditionally.
            return true;
        }
    }
}
