/*
 * Edits a swim lane's name, colour, mode, seeded-offline flag and role assignments in a pop-up
 * form that serves as the view for SwimlaneConfigPresenter. ProvideSession creates the presenter
 * and RolesService, so Bind and BindModel rely on a session having been provided first. Bind fills
 * the simple controls from the swim lane, fetches shared role domains asynchronously and passes
 * the roles to the presenter. BindModel builds the checkable role tree from a SwimlaneConfigModel.
 * Checked roles flow back to the presenter on every selection change.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Controls.ColorPallete;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.Services;
using Elberix.Flow.Studio.Common;
#endregion
#region
using Elberix.Flow.Studio.Common.Forms;
#endregion

namespace ElbeRix.Flow.Designer.Forms
{

    /// <inheritdoc cref="PopUpForm" />
    public partial class SwimLaneForm : PopUpForm, ISwimlaneConfigView, ISessionDependentObject
    {
        private SwimlaneConfigPresenter presenter;
        private readonly ProgressService progressService;
        private RolesService userRolesService;

        /// <summary>
        /// Constructor
        /// </summary>
        public SwimLaneForm()
        {
            this.InitializeComponent();

            // In the designer the constructor stops here, so progressService stays null and the
            // form never registers with the session handler.
            if (this.DesignMode) return;

            this.progressService = new ProgressService(this, 6);

            this.InitializePopUp(ArrowDirection.Left);
            SessionHandler.Current.RegisterSessionDependentObject(this);
            this.roleSelectionControl.SelectionChanged += this.RoleSelectionControlOnSelectionChanged;
            // Only nodes whose model is a SharedRole show a checkbox; the cast expects every node
            // Tag to be a Model.TreeNode.
            this.roleSelectionControl.IsCheckBoxVisibleValueNeeded += (s, e) => e.Value = (e.Node.Tag as Model.TreeNode).Model is SharedRole;
            this.modeComboBox.SelectedIndexChanged += this.ModeComboBoxChanged;
            this.Disposed += this.SwimLaneFormDisposed;
        }

        private void SwimLaneFormDisposed(object sender, EventArgs e)
        {
            SessionHandler.Current.UnregisterSessionDependentObject(this);
            // userRolesService is null until ProvideSession runs, so a form disposed without a
            // session skips disposal.
            if (this.userRolesService != null)
            {
                this.userRolesService.Dispose();
            }
        }

        /// <inheritdoc />
        public string SwimlaneName => this.swimLaneNameTextBox.Text;

        /// <inheritdoc />
        public IEnumerable<string> Roles => this.presenter.GetSelectedRoles();

        /// <inheritdoc />
        public Color SelectedColor => this.colorPalette.SelectedBoxColor;

        public bool RunSeedsOffline => this.seededOfflineCheckbox.Checked;

        public SwimlaneMode SwimlaneMode => this.GetSwimlaneMode();

        private void ModeComboBoxChanged(object sender, EventArgs eventArgs)
        {
            // Machine mode disables role and colour selection, and the seeded-offline option is
            // shown only for Offline and Both.
            this.roleSelectionControl.Enabled = this.SwimlaneMode != SwimlaneMode.Machine;
            this.colorPalette.Enabled = this.SwimlaneMode != SwimlaneMode.Machine;
            this.seededOfflineCheckbox.Visible = this.SwimlaneMode == SwimlaneMode.Offline || this.SwimlaneMode == SwimlaneMode.Both;
        }

        private void RoleSelectionControlOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            // Non-role nodes are filtered out, and the presenter receives the whole current
            // selection each time rather than a change.
            this.presenter.SetSelectedRoles(this.roleSelectionControl.GetChecked().Where(n => n.Model is SharedRole).Select(n => n.Model as SharedRole));
        }

        /// <inheritdoc />
        public void SetIsEditable(bool isEditable)
        {
            this.swimLaneNameTextBox.Enabled = isEditable;
            this.roleSelectionControl.Enabled = isEditable;
            this.modeComboBox.Enabled = isEditable;
            this.saveButton.Enabled = isEditable;
            this.seededOfflineCheckbox.Enabled = isEditable;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (this.DesignMode) return;

            // The same unregistration runs in SwimLaneFormDisposed, so the form leaves the session
            // handler whether it is closed or only disposed.
            SessionHandler.Current.UnregisterSessionDependentObject(this);
        }

        public event EventHandler Save;

        /// <inheritdoc />
        public void BindModel(SwimlaneConfigModel model)
        {
            var roleTrees = model.RoleDomains.SelectMany(x => x.RoleTrees);
            // Checked names are expanded to their inherited roles across every tree of every
            // domain; this is a deferred query that is enumerated again wherever it is used,
            // including inside the check-state callback below.
            var checkedRoles = roleTrees.SelectMany(x => x.GetInheritedRoles(model.CheckedNames));
            var t = this.userRolesService.GetTreeModel(model.RoleDomains.ToList(), checkedRoles);

            var inheritTestFunction = this.userRolesService.GetInheritChildrenFromRoleTreeFunction();

            // A node starts checked only when its SharedRole path equals the path of one of the
            // expanded checked roles.
            this.roleSelectionControl.Init(
            t,
            c => c.Model is SharedRole cr && checkedRoles.Any(cr2 => cr2.Path == (c.Model as SharedRole)?.Path) ? CheckState.Checked : CheckState.Unchecked,
            inheritTestFunction,
            m => false,
            true);

            // Only top-level nodes are expanded; deeper levels keep their own state.
            foreach (TreeNodeAdv n in this.roleSelectionControl.Nodes)
            {
                n.IsExpanded = true;
            }
        }

        internal async Task Bind(Swimlane clickedSwimlane, Guid? flowServerObjectId)
        {
            this.BindSwimlane(clickedSwimlane);
            var roles = clickedSwimlane.Roles ?? new List<string>();
            // A missing server object id is sent as Guid.Empty, and a swim lane without roles is
            // treated as having none.
            var sharedRoleDomains = await this.userRolesService.GetSharedRoleDomainsForFlowServerObject(flowServerObjectId ?? Guid.Empty);
            this.presenter.OnLoad(roles, sharedRoleDomains);
        }

        private void BindSwimlane(Swimlane clickedSwimlane)
        {
            this.colorPalette.LoadControl(SwimlaneColors.Colors, false);
            this.colorPalette.SetSelectedBoxColor(clickedSwimlane.BackColor);
            this.swimLaneNameTextBox.Text = clickedSwimlane.Name;
            this.seededOfflineCheckbox.Checked = clickedSwimlane.RunSeedsOffline;
            // The enum value is used directly as the item index, so the order Online, Offline,
            // Online/Offline, Machine must match the enum; assigning it raises
            // SelectedIndexChanged, which updates the dependent controls.
            this.modeComboBox.SelectedIndex = (int)clickedSwimlane.SwimlaneMode;
        }

        private SwimlaneMode GetSwimlaneMode()
        {
            var result = SwimlaneMode.Online;
            // An index of -1, when nothing is selected, falls through to the default and reads as
            // Online.
            switch (this.modeComboBox.SelectedIndex)
            {
                case 0:
                    result = SwimlaneMode.Online;
                    break;
                case 1:
                    result = SwimlaneMode.Offline;
                    break;
                case 2:
                    result = SwimlaneMode.Both;
                    break;
                case 3:
                    result = SwimlaneMode.Machine;
                    break;
                default:
                    result = SwimlaneMode.Online;
                    break;
            }
            return result;
        }

        private void TreeViewAdv1_Click(object sender, EventArgs e)
        {
            // Forces the tree to repaint after a click so that check states are redrawn.
            this.roleSelectionControl.Invalidate();
        }

        private void CommitButton_Click(object sender, EventArgs e)
        {
            // Handlers run before Close, so they read the property values while the form is still
            // open.
            this.Save?.Invoke(this, EventArgs.Empty);
            this.Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <inheritdoc />
        public void ProvideSession(IAdminSession adminSession)
        {
            this.presenter = new SwimlaneConfigPresenter(this, adminSession);
            this.userRolesService = new RolesService(this.progressService, new ApplicationPackageConfigurationPresenter());
        }

        /// <inheritdoc />
        public void SessionEnded(bool hard)
        {
            // Only the presenter is dropped; userRolesService remains until the form is disposed.
            this.presenter = null;
        }

        /// <inheritdoc />
        public bool TryUnloadSessionDependencies()
        {
            return true;
        }

        private void ModeComboBoxOnDrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1, used for the edit area when nothing is selected, draws the text of
            // the first item instead.
            var itemIndex = e.Index >= 0 ? e.Index : 0;
            var textBrush = Brushes.Black;
            e.DrawBackground();
            e.Graphics.DrawString(this.modeComboBox.Items[itemIndex].ToString(), e.Font, textBrush,
                        e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }
    }

}
