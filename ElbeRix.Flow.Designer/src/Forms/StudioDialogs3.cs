/*
 * Dialogs and controls for step editing, package import and debugging. They list the variables
 * available at a canvas item, choose a chart's data series, map an imported package's connectors,
 * edit one grid column, and sign in when a debugged run enters another swim lane. VariablesForm
 * analyses the editor to get its variable space, while ChartDataSeriesEditorForm receives one from
 * its caller. The mapping form builds one ConnectorMappingControl per distinct connector name and
 * reads the choices back through ApplyMappings. GridColumnEditorControl writes edits straight into
 * the bound Column and ignores the changes its own Bind makes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>The variables a step can use (its contract), with their types.</summary>
    public class VariablesForm : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public VariablesForm()
        {
            Text = "Variables";
            ClientSize = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            list.Columns.Add("Name", 220);
            list.Columns.Add("Type", 160);
            Controls.Add(list);
        }

        /// <summary>
        /// The whole workflow is analysed first, and then the variable space at the given item is
        /// read and listed by name.
        /// </summary>
        public async Task Bind(WorkflowModelControl editor, ImageItem item)
        {
            Text = "Variables at " + item.TextLabelItemText;
            var analysis = await WorkflowAnalysis.MakeAnalysis(editor);
            foreach (var variable in (await analysis.GetVariableSpace(item)).OrderBy(v => v.Name))
            {
                list.Items.Add(new ListViewItem(new[] { variable.Name, variable.Type.ToString() }));
            }
        }
    }

    /// <summary>The data series of a column chart: which columns of the source are drawn.</summary>
    public class ChartDataSeriesEditorForm : StudioDialog
    {
        private readonly CheckedListBox columns;

        public ChartDataSeriesEditorForm()
        {
            Text = "Data series";
            columns = Add(new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true });
        }

        /// <summary>
        /// A column is checked when an included series has a source path equal to the column's
        /// name. Only simple members of the source table are listed, and the category column is
        /// left out. Example: a table with Month, Sales and Cost, category Month and an included
        /// series on Sales lists Sales checked and Cost unchecked. A null source, or a variable
        /// that is not a table, gives an empty list.
        /// </summary>
        public void Bind(List<ChartDataSerieModel> series, IVariableSpace variableSpace, DesignerVariableUsage source, string categoryColumn)
        {
            var chosen = new HashSet<string>((series ?? new List<ChartDataSerieModel>()).Where(s => s.Include).Select(s => s.SourceColumn?.Path));
            var table = source == null ? null : variableSpace?.GetVariableOrNull(source.Path) as TableVariable;
            foreach (var column in table?.Members.Values.OfType<SimpleVariable>() ?? Enumerable.Empty<SimpleVariable>())
            {
                if (column.Name != categoryColumn)
                {
                    columns.Items.Add(column.Name, chosen.Contains(column.Name));
                }
            }
        }

        /// <summary>
        /// Rebuilt from the checklist on every read: one series per listed column, with unchecked
        /// columns kept as Include false; series whose columns are no longer listed do not appear.
        /// </summary>
        public IEnumerable<ChartDataSerieModel> Series
            => Enumerable.Range(0, columns.Items.Count).Select(i => new ChartDataSerieModel
            {
                SourceColumn = new DesignerVariableUsage(VariableUsage.Simple((string)columns.Items[i])),
                Include = columns.GetItemChecked(i)
            }).ToList();
    }

}

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping
{
    /// <summary>
    /// Maps the connectors an imported application package uses (its steps, its own connector
    /// names and its portal tabs) onto this environment's connectors.
    /// </summary>
    public class ApplicationPackageConnectorsMappingForm : ConnectorsMappingForm
    {
        public async Task Bind(List<SharedApplicationPackageConnector> packageConnectors, List<MachineStepConfiguration> stepConfigurations, List<ServerPortalTabConnectorInfo> tabConnectors)
        {
            var session = SessionHandler.Current.AdminSession;
            // Names come from the steps, which also carry type, id and version, then from the
            // package's connectors, then from the tabs. Empty names are dropped. Grouping is
            // case-insensitive and keeps the first entry, so a step's entry wins. Example: a
            // step's "Mail" and a tab's "mail" give one row with the step's id and version.
            var names = stepConfigurations.Where(c => c.ConnectorInstanceName != null)
                .Select(c => (Name: c.ConnectorInstanceName, Species: c.ConnectorTypeName, Id: c.ConnectorId, Version: c.ConnectorServiceVersion))
                .Concat(packageConnectors.Select(c => (Name: c.NewConnectorName, Species: (string)null, Id: (Guid?)null, Version: (string)null)))
                .Concat(tabConnectors.Select(t => (Name: t.ConnectorName, Species: t.Species, Id: (Guid?)null, Version: (string)null)))
                .Where(c => !string.IsNullOrEmpty(c.Name))
                .GroupBy(c => c.Name, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.First());
            foreach (var connector in names)
            {
                var row = new ConnectorMappingControl();
                // Rows are bound one after another, each awaiting its own lookups before the next
                // starts.
                await row.Bind(connector.Id, connector.Name, connector.Species, connector.Version, session.WorkflowAdminSession.ConnectorProvider, session.BasicAdminSession);
                // Adding a row and wiring it goes through Invoke so it runs on the UI thread after
                // the await. The flow break puts each row on its own line.
                Invoke(new Action(() =>
                {
                    mappingLayoutPanel.Controls.Add(row);
                    mappingLayoutPanel.SetFlowBreak(row, true);
                    row.MappingChanged += (s, e) => UpdateButtonEnabledness();
                }));
            }

            // Buttons are updated once after all rows exist, and again whenever any mapping
            // changes.
            Invoke(new Action(UpdateButtonEnabledness));
        }

        /// <summary>Each connector name of the package with the environment connector chosen for it.</summary>
        public Dictionary<string, string> ApplyMappings()
            => mappingLayoutPanel.Controls.OfType<ConnectorMappingControl>()
                .Where(c => c.SelectedTargetConnector != null)
                .ToDictionary(c => c.FromConnectorInstanceName, c => c.SelectedTargetConnector.Name);
    }
}

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>One column of a grid instruction: its source column, output name and whether it is output; it can move up and down.</summary>
    public class GridColumnEditorControl : UserControl
    {
        private readonly ComboBox source = new ComboBox { Width = 160 };
        private readonly TextBox outputName = new TextBox { Width = 140 };
        private readonly CheckBox output = new CheckBox { Text = "Output", AutoSize = true };
        private readonly Button up = new Button { Text = "▲", Width = 28 };
        private readonly Button down = new Button { Text = "▼", Width = 28 };

        public GridColumnEditorControl()
        {
            Height = 30;
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            row.Controls.AddRange(new Control[] { source, outputName, output, up, down });
            Controls.Add(row);
            up.Click += (s, e) => MoveUp?.Invoke(this, EventArgs.Empty);
            down.Click += (s, e) => MoveDown?.Invoke(this, EventArgs.Empty);
            // Every handler goes through Change, so nothing is written while no column is bound. A
            // source edit builds a new simple usage from the typed text on each change.
            source.TextChanged += (s, e) => Change(() => Column.SourceColumn = new DesignerVariableUsage(VariableUsage.Simple(source.Text)));
            outputName.TextChanged += (s, e) => Change(() => Column.OutputName = outputName.Text);
            output.CheckedChanged += (s, e) => Change(() => Column.IncludeInOutput = output.Checked);
        }

        public event EventHandler ConfigurationChanged;
        public event EventHandler MoveUp;
        public event EventHandler MoveDown;

        public Column Column { get; private set; }

        /// <summary>
        /// Column is cleared first, so setting the controls' values raises no ConfigurationChanged
        /// and does not write into the previous column. It is set only at the end. The combo offers
        /// the source variables' names, and its Text is set from the column's path even when that
        /// path is not in the list.
        /// </summary>
        public void Bind(Column column, IVariableSpace sourceColumns, IEnumerable<string> languageCodes, string defaultLanguage)
        {
            Column = null;
            source.Items.Clear();
            source.Items.AddRange((sourceColumns ?? Enumerable.Empty<WorkflowVariable>()).Select(v => (object)v.Name).ToArray());
            source.Text = column.SourceColumn?.Path ?? string.Empty;
            outputName.Text = column.OutputName ?? string.Empty;
            output.Checked = column.IncludeInOutput;
            Column = column;
        }

        /// <summary>
        /// Applies an edit to the bound column and then notifies listeners; it is skipped while no
        /// column is bound.
        /// </summary>
        private void Change(Action apply)
        {
            if (Column == null)
            {
                return;
            }

            apply();
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace ElbeRix.Flow.Designer.Debugging
{
    /// <summary>
    /// Before a debugged execution enters another swim lane: sign in as a user of that lane (a new
    /// or an earlier session), keep one's own session, or stop debugging.
    /// </summary>
    public class DebugLoginForm : Forms.StudioDialog
    {
        private readonly Action<bool> endDebugging;
        private readonly Label lane = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly ComboBox login = new ComboBox { Dock = DockStyle.Top };
        private readonly TextBox password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private IAdminSession current;
        private Dictionary<string, IAdminSession> sessions;

        public DebugLoginForm(Guid debugSessionId, Action<bool> endDebugging)
        {
            this.endDebugging = endDebugging;
            Text = "Sign in for swim lane";
            ClientSize = new Size(360, 170);
            Add(lane);
            Add(new Label { Text = "Login", Dock = DockStyle.Top });
            Add(login);
            Add(new Label { Text = "Password", Dock = DockStyle.Top });
            Add(password);
            // Stop closes the dialog with Abort, after which Show ends debugging.
            var stop = new Button { Text = "Stop", DialogResult = DialogResult.Abort, Size = new Size(75, 26) };
            ButtonPanel.Controls.Add(stop);
            // Cancel keeps its result and now stands for continuing in the user's own session.
            CancelButton2.Text = "Own session";
            // OK no longer closes by itself; SignIn sets DialogResult only when a session is
            // obtained.
            _OkButton.DialogResult = DialogResult.None;
            _OkButton.Click += async (s, e) => await SignIn();
        }

        public IAdminSession Session { get; private set; }

        /// <summary>
        /// When there is no impersonation, this returns Cancel without showing anything, the same
        /// result as choosing the own session. Session is set only when the result is OK.
        /// </summary>
        public DialogResult Show(bool impersonate, string swimlaneName, IAdminSession currentSession, Dictionary<string, IAdminSession> adminSessions)
        {
            if (!impersonate)
            {
                return DialogResult.Cancel;
            }

            current = currentSession;
            sessions = adminSessions;
            lane.Text = "Swim lane: " + swimlaneName;
            login.Items.AddRange(adminSessions.Keys.Cast<object>().ToArray());
            var result = ShowDialog();
            if (result == DialogResult.Abort)
            {
                endDebugging(false);
            }

            return result;
        }

        private async Task SignIn()
        {
            // A login matching an earlier session's key reuses that session without using the
            // password; matching follows the dictionary's comparer.
            if (sessions.TryGetValue(login.Text, out var known))
            {
                Session = known;
                DialogResult = DialogResult.OK;
                return;
            }

            try
            {
                // A new sign-in goes through the current session's server contact with no external
                // credentials, and its result is wrapped as an admin session.
                var flowSession = await current.FlowSession.FlowServerContact.StartSession(login.Text, password.Text, Enumerable.Empty<SharedExternalCredential>(), string.Empty);
                Session = new AdminSession(flowSession);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the dialog stays open for another try.
                MessageBox.Show(this, ex.Message, "Sign in", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
