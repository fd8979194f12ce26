/*
 * Edits one SharedAdSyncConfig as a single row: an AD group from a filterable combo box, a role
 * from a tree, a sync option, an exclude-disabled-users flag and a script. Bind stores the config,
 * fills the lists and restores the saved choices. It then hooks the change handlers, which write
 * each edit straight into Config and raise Changed only when the value really differs. Showing or
 * hiding an error label grows or shrinks the control's height, so the owner's layout sees rows of
 * changing height.
 */
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using Syncfusion.DataSource;
using Syncfusion.WinForms.Core;
using Syncfusion.WinForms.Core.Enums;
using Syncfusion.WinForms.ListView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls.Admin {
    public partial class AdMappingControl : UserControl {
        /// <summary>
        /// Holds the groups passed to Bind, which serve as the combo's data source and are searched
        /// to match Config.Group; null until Bind runs.
        /// </summary>
        private SharedActiveDirectoryGroups[] _allAdGroups = null;
        public SharedAdSyncConfig Config { get; private set; }
        /// <summary>
        /// Must be set before Bind, because Bind reads it to decide whether to drop the
        /// OnlyWhenGroupIsDefined option.
        /// </summary>
        public SharedSyncSource SyncSource { get; set; }
        private SharedActiveDirectoryGroups SelectedGroup => cbAdGroup.SelectedItem as SharedActiveDirectoryGroups;
        /// <summary>
        /// Relies on GetNodes storing each SharedRole in its node's Tag; null when no node is
        /// selected.
        /// </summary>
        private SharedRole SelectedRole => cbRoleTree.SelectedNode?.Tag as SharedRole;

        /// <summary>
        /// Only passed on to the owner; the control removes nothing itself.
        /// </summary>
        public event EventHandler Remove;
        /// <summary>
        /// Raised after Config already holds the new value.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The error labels are hidden directly, not through their properties, so the designer
        /// height is the height with no error shown, and the error setters add or take away label
        /// height from there.
        /// </summary>
        public AdMappingControl() {
            InitializeComponent();
            labelAdDuplicateError.Visible = false;
            labelAdGroupSelectionError.Visible = false;

            btnScript.Image = ScriptEditorIcons.FlowScriptIcon;
            btnScript.Click += (a, b) => {
                // Config.Script is replaced only on OK; cancelling leaves it and raises no
                // Changed.
                using (AdSyncScriptForm form = new AdSyncScriptForm()) {
                    // A role's children are roles again, which DLLConverter would nest without end, so
                    // Role is a record of the role's own fields.
                    form.Bind(Config.Script, new WorkflowVariableCollection(new WorkflowVariable[] { DLLConverter.Convert(typeof(SharedUserProfile), "Profile"), new RecordVariable("Role", nameof(SharedRole.DisplayName), nameof(SharedRole.Path)) }));
                    if (form.ShowDialog() == DialogResult.OK) {
                        Config.Script = form.Script;
                        Changed?.Invoke(this, new EventArgs());
                    }
                }
            };

            btnRemove.Click += (a, b) => Remove?.Invoke(this, new EventArgs());

            // Initialize SfComboBox properties
            cbAdGroup.DisplayMember = "FriendlyName";
            // The predicate runs per item against the current text.
            cbAdGroup.Filter = FilterAdGroupPredicate;

            // Bind unhooks this while restoring the saved group. Otherwise, a group matched by
            // FriendlyName would write its DistinguishedName back into Config.Group and raise
            // Changed during a plain load.
            cbAdGroup.SelectedIndexChanged += CbAdGroup_SelectedIndexChanged;
            cbAdGroup.KeyDown += CbAdGroup_KeyDown;
            Load += AdMappingControl_Load;
            cbAdGroup.Leave += CbAdGroup_Leave;
        }

        /// <summary>
        /// Each list is filled before its saved value is selected. The handlers for sync options,
        /// role and checkbox are hooked last, so on the first call, restoring values raises no
        /// Changed. The -= before each += keeps one subscription when Bind runs again.
        /// </summary>
        public void Bind(SharedAdSyncConfig config, SharedActiveDirectoryGroups[] adGroups, SharedRole[] roles) {
            Config = config;
            excludeDisabledUsersCheckBox.Checked = Config.ExcludeDisabledUsers;
            _allAdGroups = adGroups;

            // Bind data source to SfComboBox
            cbAdGroup.DataSource = _allAdGroups;

            cbRoleTree.Nodes.Clear();
            cbAdSyncOptions.Items.Clear();

            cbRoleTree.Nodes.AddRange(GetNodes(roles).ToArray());

            // The combo holds display strings, one per enum value; the handler turns them back
            // with ToAdSyncOptions.
            foreach (SharedAdSyncOptions type in Enum.GetValues(typeof(SharedAdSyncOptions)).Cast<SharedAdSyncOptions>()) {
                _ = cbAdSyncOptions.Items.Add(type.ToAdSyncOptionsString());
            }

            if (SyncSource == SharedSyncSource.SynchronizationGrid) {
                cbAdSyncOptions.Items.Remove(SharedAdSyncOptions.OnlyWhenGroupIsDefined.ToAdSyncOptionsString());
            }

            // Config.Group may hold a distinguished name or a friendly name, and both are compared
            // ignoring case. For example, "sales" matches a group whose FriendlyName is "Sales";
            // the first group matching either way wins.
            SharedActiveDirectoryGroups match = _allAdGroups?.FirstOrDefault(g =>
                (g.DistinguishedName != null && g.DistinguishedName.Equals(Config.Group, StringComparison.OrdinalIgnoreCase)) ||
                (g.FriendlyName != null && g.FriendlyName.Equals(Config.Group, StringComparison.OrdinalIgnoreCase)));

            cbAdGroup.SelectedIndexChanged -= CbAdGroup_SelectedIndexChanged;
            if (match != null) {
                cbAdGroup.SelectedItem = match;
                ValidateAdGroupSelection();
            } else if (!string.IsNullOrEmpty(Config.Group)) {
                cbAdGroup.Text = Config.Group;
                cbAdGroup.SelectedItem = null;
                ValidateAdGroupSelection();
            } else {
                // With no saved group, the box is emptied and the error is cleared directly.
                cbAdGroup.SelectedItem = null;
                cbAdGroup.Text = string.Empty;
                AdGroupSelectionError = false;
            }
            cbAdGroup.SelectedIndexChanged += CbAdGroup_SelectedIndexChanged;

            // The role is found by exact Path equality; with no match, no node is selected.
            cbRoleTree.SelectedNode = cbRoleTree.AllNodes.FirstOrDefault(n => n.Tag is SharedRole g && g.Path.Equals(Config.RolePath));

            cbAdSyncOptions.SelectedItem = Config.AdSyncOptions.ToAdSyncOptionsString();

            cbAdSyncOptions.SelectedIndexChanged -= CbAdSyncOptions_SelectedIndexChanged;
            cbAdSyncOptions.SelectedIndexChanged += CbAdSyncOptions_SelectedIndexChanged;

            cbRoleTree.SelectedNodeChanged -= CbRoleTree_SelectedNodeChanged;
            cbRoleTree.SelectedNodeChanged += CbRoleTree_SelectedNodeChanged;

            excludeDisabledUsersCheckBox.CheckedChanged -= ExcludeDisabledUsersCheckBox_CheckedChanged;
            excludeDisabledUsersCheckBox.CheckedChanged += ExcludeDisabledUsersCheckBox_CheckedChanged;
        }

        /// <summary>
        /// While the popup is open, Up and Down are swallowed when the filtered list is empty or
        /// the selected index lies past its displayed items. Any exception while reading the list
        /// view is ignored and the key passes through.
        /// </summary>
        private void CbAdGroup_KeyDown(object sender, KeyEventArgs e) {

            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) {
                ComboBoxPopup popup = cbAdGroup.DropDownControl;
                if (popup != null && popup.IsShowing()) {
                    SfListView listView = cbAdGroup.DropDownListView;
                    if (listView == null) return;
                    try {
                        DataSource view = listView.View;
                        if (view == null) return;
                        DisplayItems displayItems = view.DisplayItems;
                        if (displayItems == null) return;

                        int itemCount = displayItems.Count;
                        int currentIndex = listView.SelectedIndex;
                        if (itemCount == 0 || (currentIndex != -1 && currentIndex >= itemCount)) {
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    } catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues the focus call, so it runs after Load handling finishes.
        /// </summary>
        private void AdMappingControl_Load(object sender, EventArgs e) {
            // Use BeginInvoke to ensure focus after the control is fully loaded and rendered
            BeginInvoke(new MethodInvoker(() => { _ = cbAdGroup.Focus(); }));
        }

        /// <summary>
        /// If a group is selected but the text was edited away from its name (say "sal" after
        /// choosing "Sales"), the text is reset to "Sales". Leave is unhooked around that so the
        /// change cannot re-enter, and the error is cleared.
        /// </summary>
        private void CbAdGroup_Leave(object sender, EventArgs e) {
            if (sender is not SfComboBox combo) return;
            string text = combo.Text;
            SharedActiveDirectoryGroups selected = combo.SelectedItem as SharedActiveDirectoryGroups;

            if (selected != null && !string.IsNullOrEmpty(text) && !text.Equals(selected.FriendlyName, StringComparison.OrdinalIgnoreCase)) {
                try {
                    combo.Leave -= CbAdGroup_Leave;
                    combo.Text = selected.FriendlyName;
                } finally {
                    combo.Leave += CbAdGroup_Leave;
                }
                AdGroupSelectionError = false;
                return;
            }

            // For blank text, a selected item is only deselected here, leaving Config to the
            // selection handler. Without a selection, a non-null Config.Group is cleared and
            // Changed is raised.
            if (string.IsNullOrWhiteSpace(text)) {
                if (combo.SelectedItem != null) {
                    combo.SelectedItem = null;
                    return;
                }

                if (Config.Group != null) {
                    Config.Group = null;
                    Changed?.Invoke(this, new EventArgs());
                }
                ValidateAdGroupSelection();
                return;
            }

            ValidateAdGroupSelection();
        }

        /// <summary>
        /// It is an error only when text is typed and no item is selected; blank text with no
        /// selection is not.
        /// </summary>
        private void ValidateAdGroupSelection() {
            SfComboBox combo = cbAdGroup;
            bool hasError = combo.SelectedItem == null && !string.IsNullOrWhiteSpace(combo.Text);
            AdGroupSelectionError = hasError;
        }

        /// <summary>
        /// Blank text keeps every group. Otherwise a group stays if the text appears anywhere in
        /// its FriendlyName or DistinguishedName, ignoring case, so "ops" keeps "DevOps". A failed
        /// Text read counts as blank, and items that are not groups are dropped.
        /// </summary>
        private bool FilterAdGroupPredicate(object item) {
            string text = null;
            try {
                text = cbAdGroup?.Text;
            } catch { }

            if (string.IsNullOrWhiteSpace(text))
                return true;
            if (item is SharedActiveDirectoryGroups group) {
                bool matchesFriendly = group.FriendlyName != null && group.FriendlyName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                bool matchesDN = group.DistinguishedName != null && group.DistinguishedName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                return matchesFriendly || matchesDN;
            }
            return false;
        }

        /// <summary>
        /// Config.Group always receives the distinguished name, or null when the selection is
        /// cleared, never the friendly name shown.
        /// </summary>
        private void CbAdGroup_SelectedIndexChanged(object sender, EventArgs e) {
            SharedActiveDirectoryGroups selectedGroup = SelectedGroup;
            string selectedDN = selectedGroup?.DistinguishedName;

            if (Config.Group != selectedDN) {
                Config.Group = selectedDN;
                Changed?.Invoke(this, new EventArgs());
            }

            ValidateAdGroupSelection();
        }

        private void CbAdSyncOptions_SelectedIndexChanged(object sender, EventArgs e) {
            // A null selection is ignored, so Config keeps its last option.
            string selectedText = cbAdSyncOptions.SelectedItem?.ToString();
            if (selectedText != null) {
                SharedAdSyncOptions selectedOption = selectedText.ToAdSyncOptions();
                if (Config.AdSyncOptions != selectedOption) {
                    Config.AdSyncOptions = selectedOption;
                    Changed?.Invoke(this, new EventArgs());
                }
            }
        }


        private void CbRoleTree_SelectedNodeChanged(object sender, EventArgs e) {
            SharedRole selected = SelectedRole;
            string selectedPath = selected?.Path;

            // Config.RolePath becomes null when no node is selected.
            if (Config.RolePath != selectedPath) {
                Config.RolePath = selectedPath;
                Changed?.Invoke(this, new EventArgs());
            }
        }

        private void ExcludeDisabledUsersCheckBox_CheckedChanged(object sender, EventArgs e) {
            // The null check covers a toggle before Bind has set Config.
            if (Config != null && Config.ExcludeDisabledUsers != excludeDisabledUsersCheckBox.Checked) {
                Config.ExcludeDisabledUsers = excludeDisabledUsersCheckBox.Checked;
                Changed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// The setter returns early when nothing changes, so height is never added twice. Otherwise
        /// it grows or shrinks the control and moves line1 by the label's height; with a 13-pixel
        /// label, a 49-pixel control becomes 62 when the error is shown.
        /// </summary>
        public bool AdGroupSelectionError {
            get => labelAdGroupSelectionError.Visible;
            set {
                if (labelAdGroupSelectionError.Visible == value) return;
                int multiplier = value ? 1 : -1;
                labelAdGroupSelectionError.Visible = value;
                Height += labelAdGroupSelectionError.Height * multiplier;
                line1.Top += labelAdGroupSelectionError.Height * multiplier;
            }
        }

        public bool DuplicateError {
            get => labelAdDuplicateError.Visible;
            set {
                if (labelAdDuplicateError.Visible == value) return;
                int multiplier = value ? 1 : -1;
                labelAdDuplicateError.Visible = value;
                Height += labelAdDuplicateError.Height * multiplier;
                line1.Top += labelAdDuplicateError.Height * multiplier;
            }
        }

        /// <summary>
        /// Builds the nodes lazily and recursively from each role's Children, skipping null roles.
        /// A null list yields no nodes, and a missing DisplayName shows as "Unnamed Role".
        /// </summary>
        private IEnumerable<ComboTreeNode> GetNodes(IEnumerable<SharedRole> roles) {
            if (roles == null) yield break;
            foreach (SharedRole role in roles) {
                if (role != null) {
                    ComboTreeNode node = new ComboTreeNode(role.DisplayName ?? "Unnamed Role") { Tag = role };
                    node.Nodes.AddRange(GetNodes(role.Children));
                    yield return node;
                }
            }
        }
    }
}
