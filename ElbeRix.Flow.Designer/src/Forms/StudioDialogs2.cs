/*
 * Pop-up and dialog forms and small controls of the designer. They cover picking a server item and
 * reporting its Guid, remapping a menu's or swim lanes' roles onto a package's roles, locking or
 * unlocking a package, reporting an unhandled error, listing connectors, showing tags, editing a
 * role tree, editing identity-provider scopes and relaying messages to a connector service. Most
 * dialogs derive from StudioDialog and place their controls through Add. Some set the OK button's
 * DialogResult to None so that an async handler decides when the dialog closes. RemapRolesForm
 * needs Bind before either Remap, because Replace reads the grid rows that Bind creates.
 * RoleStructureControl edits the SharedRoleTree's lists in place, keeps the tree nodes in step
 * with them and raises StructureChanged after each edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using Elberix.Flow.Studio.Common;
using Elberix.Flow.Studio.Common.Forms;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Picks an item of the server's content (e.g. a menu) next to a button; Pick is raised with its identifier.</summary>
    public class ServerContentPickForm : PopUpForm
    {
        /// <summary>
        /// Fills the whole pop-up; which kinds of server content it offers is set from the
        /// constructor's flags.
        /// </summary>
        private readonly ServerContentPickerControl picker = new ServerContentPickerControl { Dock = DockStyle.Fill };

        public ServerContentPickForm(ServerContentPickerControl.ItemFlags items, ArrowDirection arrowDirection)
        {
            InitializePopUp(arrowDirection);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Size = new Size(320, 420);
            picker.Items = items;
            // Both the menu-configuration event and the server-object event feed Pick, so a caller
            // handles one event whatever kind of item is chosen.
            picker.OpenMenuConfiguration += identifier => Pick?.Invoke(identifier);
            picker.OnOpenServerObject += e => Pick?.Invoke(e.ObjectIdentifier);
            Controls.Add(picker);
        }

        public event Action<Guid> Pick;

        /// <summary>Versions are not offered, only the objects.</summary>
        public bool ExcludeVersion { get; set; }

        /// <summary>
        /// Content is loaded only once the form is visible, so the pop-up appears before the server
        /// answers; async void is needed because this overrides an event method.
        /// </summary>
        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            await picker.ReloadContent();
        }
    }

    /// <summary>Roles of a menu that the package does not have: each is mapped onto one of the package's roles (or dropped).</summary>
    public class RemapRolesForm : StudioDialog
    {
        private readonly DataGridView grid;

        public RemapRolesForm()
        {
            Text = "Map roles";
            grid = Add(new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill });
        }

        /// <summary>
        /// Column 0 lists the absent roles read-only, and column 1 is a combo of the package's
        /// roles headed by an empty entry meaning "drop". Distinct keeps each available role once
        /// in the combo. Every row starts on the empty entry, so a role the user leaves untouched
        /// is removed by Remap.
        /// </summary>
        public void Bind(IEnumerable<string> absentRoles, IEnumerable<string> availableRoles)
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Role", ReadOnly = true });
            var target = new DataGridViewComboBoxColumn { HeaderText = "Maps to" };
            target.Items.Add(string.Empty);
            target.Items.AddRange(availableRoles.Distinct().Cast<object>().ToArray());
            grid.Columns.Add(target);
            foreach (var role in absentRoles)
            {
                grid.Rows.Add(role, string.Empty);
            }
        }

        /// <summary>Replaces each mapped role in the menu's roles by its target; roles mapped to nothing are removed.</summary>
        public void Remap(SharedFlowMenuConfiguration menu, List<string> menuRoles = null)
        {
            // A list passed in takes precedence; otherwise the menu's own list is edited, or a new
            // empty one when the menu has none. The result is always written back, so a menu with
            // null roles ends up with an empty list.
            menuRoles ??= menu.RoleNames ?? new List<string>();
            Replace(menuRoles);

            menu.RoleNames = menuRoles;
        }

        /// <summary>Replaces each mapped role in the swim lanes' roles; roles mapped to nothing are removed.</summary>
        public void Remap(List<ElbeRix.Flow.Designer.Canvas.Swimlanes.Swimlane> swimlanes)
        {
            foreach (var swimlane in swimlanes)
            {
                // Each lane's roles are copied, edited and assigned back rather than changed in
                // place; null roles become an empty list.
                var roles = swimlane.Roles?.ToList() ?? new List<string>();
                Replace(roles);
                swimlane.Roles = roles;
            }
        }

        /// <summary>
        /// For each row, the role is removed from the list, and only if it was present and a target
        /// is chosen is the target appended, unless the list already has it. Example: roles [A, B]
        /// with row A→B gives [B], because A is removed and B is already there. A row C→B leaves
        /// the list unchanged because C was absent. The target is appended at the end, not at the
        /// removed role's position.
        /// </summary>
        private void Replace(List<string> roles)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                var role = (string)row.Cells[0].Value;
                var target = row.Cells[1].Value as string;
                if (roles.Remove(role) && !string.IsNullOrEmpty(target) && !roles.Contains(target))
                {
                    roles.Add(target);
                }
            }
        }
    }

    /// <summary>Locks an application package with a key (typed twice), or unlocks it with its key.</summary>
    public class PackageLockForm : StudioDialog
    {
        private readonly TextBox key = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly TextBox confirmKey = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly Label confirmLabel = new Label { Text = "Repeat key", Dock = DockStyle.Top };
        private readonly ApplicationPackageConfigurationPresenter presenter = new ApplicationPackageConfigurationPresenter();
        private IProgressService progressService;
        private bool lockStatus;
        private ServerApplicationPackageFolderTreeNode node;

        public PackageLockForm()
        {
            ClientSize = new Size(360, 160);
            Add(new Label { Text = "Key", Dock = DockStyle.Top });
            Add(key);
            Add(confirmLabel);
            Add(confirmKey);
            // OK no longer closes the dialog by itself; Apply sets DialogResult only on success,
            // so a failed attempt keeps the dialog open for another try.
            _OkButton.DialogResult = DialogResult.None;
            _OkButton.Click += async (s, e) => await Apply();
        }

        public void ProgressServiceSet(IProgressService service) => progressService = service;

        /// <summary>
        /// Must run before OK is clicked, because Apply reads the mode and node set here. The
        /// repeat-key field is shown only when locking.
        /// </summary>
        public void Bind(bool lockPackage, ServerApplicationPackageFolderTreeNode packageNode, ServerContentPickerControl picker)
        {
            lockStatus = lockPackage;
            node = packageNode;
            Text = (lockPackage ? "Lock " : "Unlock ") + packageNode.Text;
            confirmLabel.Visible = confirmKey.Visible = lockPackage;
        }

        private async Task Apply()
        {
            // The package's identifier is both the request's target and the only entry of its node
            // list.
            var nodes = new List<Guid> { node.Identifier };
            // Locking sends the key and its repetition; unlocking sends only the key.
            var work = lockStatus
                ? presenter.UserLockPackage(new DesignerLockPackageRequest(node.Identifier, nodes, key.Text, confirmKey.Text))
                : presenter.UserUnlockPackage(new DesignerLockStatusApplicationPackage(node.Identifier, key.Text, nodes));
            // With a progress service the work runs under its progress display; otherwise it is
            // awaited directly. Either way the outcome is a bool.
            var done = progressService != null ? await progressService.ExecuteWithProgress(work) : await work;
            if (!done)
            {
                MessageBox.Show(this, lockStatus ? "The package could not be locked (do both keys match?)." : "The package could not be unlocked (is the key right?).",
                    "Package lock", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>Tells the user the Studio met an error it could not handle: what failed and on which server.</summary>
    public class StudioCrashReportForm : StudioDialog
    {
        private readonly TextBox report;

        public StudioCrashReportForm(object logger)
        {
            Text = "ElbeRix Flow Studio - error";
            ClientSize = new Size(600, 360);
            // Only OK is offered, since the report has nothing to cancel.
            CancelButton2.Visible = false;
            report = Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both });
        }

        /// <summary>
        /// The text is a fixed heading, a blank line, then a server line only when server info is
        /// not null, and finally the exception's ToString, which includes its type, message and
        /// stack trace.
        /// </summary>
        public void Bind(object serverInfoOrNull, Exception exception)
        {
            report.Text = "The Studio met an error it could not handle and will close." + Environment.NewLine + Environment.NewLine
                          + (serverInfoOrNull != null ? "Server: " + serverInfoOrNull + Environment.NewLine + Environment.NewLine : string.Empty)
                          + exception;
        }
    }

    /// <summary>The connectors the server offers beyond the built-in ones.</summary>
    public class CustomConnectorsForm : StudioDialog
    {
        public CustomConnectorsForm()
        {
            Text = "Custom connectors";
            CancelButton2.Visible = false;
            var list = Add(new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" });
            // Without an admin session the list stays empty instead of throwing. DisplayMember
            // makes the list show each configuration's Name property.
            var session = ElbeRix.Flow.Client.Admin.SessionHandler.Current.AdminSession;
            var connectors = session?.WorkflowAdminSession.ConnectorProvider.Configurations ?? Enumerable.Empty<ElbeRix.Flow.Communication.DC.SharedDesignerConnector>();
            list.Items.AddRange(connectors.Cast<object>().ToArray());
        }
    }
}

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>A label drawn as a tag (rounded, coloured).</summary>
    public class TagControl : Label
    {
        public TagControl()
        {
            // AutoSize with padding makes each tag as wide as its text plus six pixels on each
            // side.
            AutoSize = true;
            Padding = new Padding(6, 3, 6, 3);
            Margin = new Padding(3);
        }
    }

    /// <summary>Tags side by side; clicking the cloud opens their editor.</summary>
    public class TagCloudControl : FlowLayoutPanel
    {
        /// <summary>
        /// Clicks on any tag, and on the panel's empty space, call the same edit action.
        /// </summary>
        public TagCloudControl(IEnumerable<TagControl> tags, Action edit)
        {
            Dock = DockStyle.Fill;
            AutoScroll = true;
            foreach (var tag in tags)
            {
                tag.Click += (s, e) => edit();
                Controls.Add(tag);
            }

            Click += (s, e) => edit();
        }
    }

    /// <summary>
    /// The roles of a role tree as a tree; roles can be added below the selected one, renamed and
    /// removed; the users of the selected role are shown in the users control.
    /// </summary>
    public class RoleStructureControl : UserControl
    {
        private readonly SharedRoleTree roleTree;
        private readonly UsersByRoleControl users;
        /// <summary>
        /// LabelEdit allows renaming a role in the tree itself; HideSelection false keeps the
        /// selected role visible while focus is on the buttons.
        /// </summary>
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, LabelEdit = true, HideSelection = false };

        public RoleStructureControl(SharedRoleTree roleTree, UsersByRoleControl users, ElbeRix.Flow.Designer.Presenter.IBasicAdminPresenter presenter)
        {
            this.roleTree = roleTree;
            this.users = users;
            Height = 260;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            var add = new Button { Text = "Add role", AutoSize = true };
            var remove = new Button { Text = "Remove role", AutoSize = true };
            buttons.Controls.AddRange(new Control[] { add, remove });
            Controls.Add(tree);
            Controls.Add(buttons);
            add.Click += (s, e) => AddRole();
            remove.Click += (s, e) => RemoveRole();
            // Label is null when the edit is cancelled, and then nothing changes. Only DisplayName
            // is updated; the role's Path keeps its value.
            tree.AfterLabelEdit += (s, e) =>
            {
                if (e.Label != null && e.Node.Tag is SharedRole role)
                {
                    role.DisplayName = e.Label;
                    StructureChanged?.Invoke(this, EventArgs.Empty);
                }
            };
            // Every selection fetches all profiles from the presenter again; a null result falls
            // back to an empty list.
            tree.AfterSelect += async (s, e) =>
            {
                // Every user is listed, those with the selected role checked.
                var profiles = await presenter.GetUserProfilesAsync() ?? Enumerable.Empty<SharedUserProfile>();
                users.Reload(profiles.Select(p => p.Login), e.Node.Tag as SharedRole);
            };
            // Null role lists are replaced by empty lists stored back into the model, so AddRole
            // and RemoveRole can always add to and remove from them.
            Fill(tree.Nodes, roleTree.Roles ?? (roleTree.Roles = new List<SharedRole>()));
            tree.ExpandAll();
        }

        public event EventHandler StructureChanged;

        /// <summary>
        /// Each node shows the role's DisplayName, or its Path when that is null, and carries the
        /// role in Tag. Children are filled recursively, and a null child list is stored back as an
        /// empty one.
        /// </summary>
        private static void Fill(TreeNodeCollection nodes, IEnumerable<SharedRole> roles)
        {
            foreach (var role in roles)
            {
                var node = nodes.Add(role.DisplayName ?? role.Path);
                node.Tag = role;
                Fill(node.Nodes, role.Children ?? (role.Children = new List<SharedRole>()));
            }
        }

        /// <summary>
        /// With a node selected, the new role becomes its child; otherwise it becomes top-level.
        /// The name counts siblings plus one. Example: a parent "Sales" with two children gives
        /// "Role 3" with Path "Sales/Role 3". At top level, the tree's Name is used as the path
        /// prefix.
        /// </summary>
        private void AddRole()
        {
            var parent = tree.SelectedNode?.Tag as SharedRole;
            var siblings = parent?.Children ?? roleTree.Roles;
            var name = "Role " + (siblings.Count + 1);
            var role = new SharedRole { DisplayName = name, Path = (parent?.Path ?? roleTree.Name) + "/" + name, Children = new List<SharedRole>() };
            siblings.Add(role);
            // The node goes under the same parent as the model entry. Selecting it raises
            // AfterSelect, which reloads the users for the new role.
            var node = (tree.SelectedNode?.Nodes ?? tree.Nodes).Add(name);
            node.Tag = role;
            tree.SelectedNode = node;
            StructureChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveRole()
        {
            // Does nothing unless a node holding a role is selected.
            if (!(tree.SelectedNode?.Tag is SharedRole role))
            {
                return;
            }

            ((tree.SelectedNode.Parent?.Tag as SharedRole)?.Children ?? roleTree.Roles).Remove(role);
            // The model entry is removed from the parent's Children, or from the tree's top-level
            // roles, before the node is removed. Removing the node also drops its subtree from the
            // view.
            tree.SelectedNode.Remove();
            StructureChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    /// <summary>The scopes asked for from an external identity provider, one per line.</summary>
    public class ScopesEditorForm : Forms.StudioDialog
    {
        private readonly TextBox scopes;

        /// <summary>
        /// Because the provider is passed by ref, a null one is replaced by a new provider written
        /// back to the caller, so the caller holds the object the OK handler fills.
        /// </summary>
        public ScopesEditorForm(ref SharedExternalProvider externalProvider)
        {
            var provider = externalProvider ??= new SharedExternalProvider();
            scopes = Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical });
            scopes.Lines = (provider.Scopes ?? new List<SharedScope>()).Select(s => s.Name).ToArray();
            // On OK, lines are trimmed, blank ones are dropped, and each remaining line becomes a
            // new SharedScope that replaces the whole list; Cancel leaves Scopes untouched.
            _OkButton.Click += (s, e) => provider.Scopes = scopes.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => new SharedScope { Name = l }).ToList();
        }
    }

    /// <summary>
    /// The management screen of an out-of-process connector service: messages typed here are relayed
    /// to the service, its answers shown below.
    /// </summary>
    public class ConnectorMgmtForm : Forms.StudioDialog
    {
        public ConnectorMgmtForm(SharedConnectorConfiguration configuration, ElbeRix.Flow.Communication.DC.SharedConnectorTaskUI managementUi, Func<string, Guid, Task<string>> relay)
        {
            Text = "Manage " + configuration?.Name;
            ClientSize = new Size(560, 380);
            CancelButton2.Visible = false;
            var answers = Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical });
            var send = new Button { Text = "Send", Dock = DockStyle.Right };
            var message = new TextBox { Dock = DockStyle.Fill };
            // The input line docks at the top: the send button sits on the right and the message
            // box fills the rest.
            var line = new Panel { Dock = DockStyle.Top, Height = 26 };
            line.Controls.Add(message);
            line.Controls.Add(send);
            Add(line);
            send.Click += async (s, e) =>
            {
                // The relay gets the typed text and the connector service's id, or Guid.Empty when
                // the configuration or its service is missing.
                var answer = await relay(message.Text, configuration?.ConnectorService ?? Guid.Empty);
                // Each exchange is appended as the message prefixed with "> " followed by the
                // answer; the input box keeps its text.
                answers.AppendText("> " + message.Text + Environment.NewLine + answer + Environment.NewLine);
            };
        }
    }
}
