/*
 * Dialogs built on one base form that puts content in a padded panel above a right-aligned OK and
 * Cancel bar. Each subclass adds its controls through Add or the ContentPanel, fills them in a
 * Bind method or its constructor, and exposes the user's choices as properties read after the
 * dialog closes. OK and Cancel carry DialogResult values, so either one ends a modal dialog with
 * that result. Some forms add their own behaviour on top: the phase form raises Save from OK, the
 * connector list accepts a double-click, and the package form adds a third button that returns
 * Retry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>A plain dialog: content in the middle, OK and Cancel below.</summary>
    public class StudioDialog : Form
    {
        protected readonly Panel ContentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
        protected readonly FlowLayoutPanel ButtonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(4) };
        /// <summary>
        /// OK returns DialogResult.OK when clicked; subclasses rename it or hook its Click.
        /// </summary>
        public readonly Button _OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 26) };
        protected readonly Button CancelButton2 = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 26) };

        public StudioDialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 360);
            // The bar flows right to left, so Cancel, added first, sits at the far right with OK
            // to its left.
            ButtonPanel.Controls.Add(CancelButton2);
            ButtonPanel.Controls.Add(_OkButton);
            Controls.Add(ContentPanel);
            // Docking is laid out from the last control added: the button bar takes the bottom,
            // and the content fills what is left.
            Controls.Add(ButtonPanel);
            AcceptButton = _OkButton;
            // Enter presses OK and Escape presses Cancel.
            CancelButton = CancelButton2;
        }

        public void SetEditable(bool editable)
        {
            // Disabling the panel disables every control in it, and Cancel stays enabled so the
            // dialog can still be closed.
            ContentPanel.Enabled = editable;
            _OkButton.Enabled = editable;
        }

        public void SetCancelText(string text) => CancelButton2.Text = text;

        protected T Add<T>(T control) where T : Control
        {
            ContentPanel.Controls.Add(control);
            // BringToFront puts the control at the front of the z-order, and docking is laid out
            // from the back, so controls added later through this method are docked after earlier
            // ones.
            control.BringToFront();
            return control;
        }
    }

    /// <summary>Edits a list of texts, one per line.</summary>
    public class KeysEditorForm : StudioDialog
    {
        private readonly TextBox keys;

        public KeysEditorForm()
        {
            Text = "Keys";
            keys = Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical });
        }

        /// <summary>
        /// A null list shows an empty box.
        /// </summary>
        public void Bind(List<string> currentKeys) => keys.Lines = (currentKeys ?? new List<string>()).ToArray();

        /// <summary>
        /// Lines are trimmed and blank ones dropped: " a ", "" and "b" give ["a", "b"].
        /// </summary>
        public List<string> GetKeys() => keys.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
    }

    /// <summary>Picks the columns a scanned code is matched against.</summary>
    public class ScanningColumnListEditorForm : StudioDialog
    {
        private readonly CheckedListBox columns;

        public ScanningColumnListEditorForm()
        {
            Text = "Match columns";
            columns = Add(new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true });
        }

        public void Bind(IEnumerable<SimpleVariable> sourceColumns, List<string> matchColumns)
        {
            foreach (var column in sourceColumns)
            {
                // A column is checked when its name is in matchColumns; a null list checks none.
                columns.Items.Add(column.Name, matchColumns?.Contains(column.Name) == true);
            }
        }

        /// <summary>
        /// A new list of the checked names on each read.
        /// </summary>
        public IEnumerable<string> MatchColumns => columns.CheckedItems.Cast<string>().ToList();
    }

    /// <summary>Edits the script that maps a directory group's users.</summary>
    public class AdSyncScriptForm : StudioDialog
    {
        private readonly TextBox script;
        private readonly Label variables;

        public AdSyncScriptForm()
        {
            Text = "Synchronisation script";
            ClientSize = new Size(640, 420);
            script = Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9f) });
            variables = Add(new Label { Dock = DockStyle.Top, AutoSize = true });
        }

        public void Bind(string currentScript, WorkflowVariableCollection available)
        {
            script.Text = currentScript ?? string.Empty;
            // The variable names are joined with commas; a null collection lists none.
            variables.Text = "Variables: " + string.Join(", ", (available ?? WorkflowVariableCollection.Empty()).Select(v => v.Name));
        }

        public string Script => script.Text;
    }

    /// <summary>The name of a swim lane phase, shown next to the phase; Save is raised on OK.</summary>
    public class SwimLanePhaseForm : StudioDialog
    {
        private readonly TextBox name;

        public SwimLanePhaseForm()
        {
            Text = "Phase";
            ClientSize = new Size(300, 90);
            // A manual start position lets AnchorPoint place the dialog, which is just a way of
            // setting Location.
            StartPosition = FormStartPosition.Manual;
            name = Add(new TextBox { Dock = DockStyle.Top });
            // Raised from the OK button's click; the button's DialogResult still closes the
            // dialog.
            _OkButton.Click += (s, e) => Save?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Save;

        public Point AnchorPoint
        {
            get => Location;
            set => Location = value;
        }

        public string PhaseName => name.Text;

        public void Bind(string phaseName) => name.Text = phaseName ?? string.Empty;
    }

    /// <summary>What else to update when a dependency is moved to its latest version.</summary>
    public class VersionUpdateOptionsForm : StudioDialog
    {
        /// <summary>
        /// The four update boxes start checked, while publishing and the comment start off and
        /// empty.
        /// </summary>
        private readonly CheckBox transitive = new CheckBox { Text = "Update transitive dependencies", Checked = true, AutoSize = true };
        private readonly CheckBox included = new CheckBox { Text = "Update included workflows", Checked = true, AutoSize = true };
        private readonly CheckBox linked = new CheckBox { Text = "Update linked workflows", Checked = true, AutoSize = true };
        private readonly CheckBox suitcases = new CheckBox { Text = "Update suitcase items", Checked = true, AutoSize = true };
        private readonly CheckBox publish = new CheckBox { Text = "Publish updated workflows", AutoSize = true };
        private readonly TextBox comment = new TextBox { Width = 400 };

        public VersionUpdateOptionsForm()
        {
            Text = "Update options";
            var layout = Add(new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown });
            layout.Controls.AddRange(new Control[] { transitive, included, linked, suitcases, publish, new Label { Text = "Commit comment", AutoSize = true }, comment });
        }

        public bool UpdateTransitiveDependencies => transitive.Checked;
        public bool UpdateIncludedWorkflows => included.Checked;
        public bool UpdateLinkedWorkflows => linked.Checked;
        public bool UpdateSuitcaseItems => suitcases.Checked;
        public bool PublishWorkflows => publish.Checked;
        public string CommitComment => comment.Text;
    }

    /// <summary>How a workflow runs: its type (shown only) and the three run options.</summary>
    public class ExecutionOptionsForm : StudioDialog
    {
        private readonly Label type = new Label { AutoSize = true };
        private readonly CheckBox sqlite = new CheckBox { Text = "Use SQLite tables", AutoSize = true };
        private readonly CheckBox noGoBack = new CheckBox { Text = "Prevent user from going back", AutoSize = true };
        private readonly CheckBox noPause = new CheckBox { Text = "Prevent user from pausing", AutoSize = true };

        public ExecutionOptionsForm()
        {
            Text = "Execution options";
            var layout = Add(new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown });
            layout.Controls.AddRange(new Control[] { type, sqlite, noGoBack, noPause });
        }

        public void Bind(object workflowType, bool useSQLiteTables, bool preventUserGoBack, bool preventUserToPause)
        {
            // The type is shown through its string form and cannot be changed.
            type.Text = "Workflow type: " + workflowType;
            sqlite.Checked = useSQLiteTables;
            noGoBack.Checked = preventUserGoBack;
            noPause.Checked = preventUserToPause;
        }

        public bool UseSQLiteTables => sqlite.Checked;
        public bool PreventUserGoBack => noGoBack.Checked;
        public bool PreventUserToPause => noPause.Checked;
    }

    /// <summary>Asks for the link of a shared version to subscribe to.</summary>
    public class AddSubscriptionForm : StudioDialog
    {
        private readonly TextBox link;

        public AddSubscriptionForm()
        {
            Text = "Add subscription";
            ClientSize = new Size(480, 100);
            link = Add(new TextBox { Dock = DockStyle.Top });
            Add(new Label { Text = "Subscription link", Dock = DockStyle.Top });
        }

        /// <summary>
        /// Surrounding spaces are trimmed off.
        /// </summary>
        public string SubscriptionLink => link.Text.Trim();
    }

    /// <summary>Which users have a role: one check box per user.</summary>
    public class EditUsersByRoleForm : StudioDialog
    {
        private readonly CheckedListBox users;

        public EditUsersByRoleForm(IEnumerable<string> usernames, IEnumerable<string> usersOnRole)
        {
            Text = "Users";
            users = Add(new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true });
            // Null inputs count as empty; users follow the order of usernames, and a role member
            // missing from usernames gets no row.
            var members = new HashSet<string>(usersOnRole ?? Enumerable.Empty<string>());
            foreach (var user in usernames ?? Enumerable.Empty<string>())
            {
                users.Items.Add(user, members.Contains(user));
            }
        }

        /// <summary>Each user (Text) with whether the role is now given to them (Checked).</summary>
        public List<ListViewItem> GetUpdatedUserList()
            => Enumerable.Range(0, users.Items.Count).Select(i => new ListViewItem((string)users.Items[i]) { Checked = users.GetItemChecked(i) }).ToList();
    }

    /// <summary>The public workflow variables: each public name and the workflow variable behind it.</summary>
    public class PublicVariablesMappingForm : StudioDialog
    {
        private readonly DataGridView grid;
        private List<PublicVariableDefinition> mappings = new List<PublicVariableDefinition>();

        public PublicVariablesMappingForm()
        {
            Text = "Public variables";
            grid = Add(new DataGridView { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill });
        }

        public void Bind(IEnumerable<PublicVariableDefinition> variableMappings, IVariableSpace universe)
        {
            // The grid edits this form's own list of DeepClone.Clone results, and VariableMappings
            // returns that same list.
            mappings = (variableMappings ?? Enumerable.Empty<PublicVariableDefinition>()).Select(DeepClone.Clone).ToList();
            grid.DataSource = new BindingSource { DataSource = mappings };
        }

        public IEnumerable<PublicVariableDefinition> VariableMappings => mappings;
    }
}

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>Picks a connector among those offered.</summary>
    public class SelectConnectorForm : Forms.StudioDialog
    {
        private readonly ListBox list;

        public SelectConnectorForm()
        {
            Text = "Select connector";
            // DisplayMember shows each connector's Name property.
            list = Add(new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" });
            // A double-click on a connector closes the dialog as OK; with nothing selected it does
            // nothing.
            list.DoubleClick += (s, e) => { if (list.SelectedItem != null) DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// Items are appended to whatever the list already holds.
        /// </summary>
        public void Bind(IEnumerable<SharedDesignerConnector> connectors) => list.Items.AddRange(connectors.Cast<object>().ToArray());

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public SharedDesignerConnector SelectedConnector => list.SelectedItem as SharedDesignerConnector;
    }

}

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping
{
    /// <summary>An imported package exists already: replace it (OK), create a new one (Retry) or cancel.</summary>
    public class OverwriteApplicationPackageForm : StudioDialog
    {
        public OverwriteApplicationPackageForm()
        {
            Text = "Import application package";
            ClientSize = new Size(460, 150);
            CreateNewPackageBtn = new Button { Text = "Create new", DialogResult = DialogResult.Retry, Size = new Size(90, 26) };
            // Added after Cancel and OK to the right-to-left bar, so it sits leftmost, and it
            // closes the dialog with DialogResult.Retry.
            ButtonPanel.Controls.Add(CreateNewPackageBtn);
            // OK now reads Replace but still returns DialogResult.OK.
            _OkButton.Text = "Replace";
            CreateOrOverwriteNewPackageLabel = Add(new Label { Dock = DockStyle.Top, AutoSize = true, Text = "Do you want to replace the existing package or create a new one?" });
            AppPackageExistsLabel = Add(new Label { Dock = DockStyle.Top, AutoSize = true });
        }

        public Label AppPackageExistsLabel { get; }

        public Label CreateOrOverwriteNewPackageLabel { get; }

        public Button CreateNewPackageBtn { get; }
    }

}
