/*
 * Dialogs that each edit one kind of workflow step, built on a generic configuration editor base
 * whose ContentPanel hosts the editing control. The property grid dialogs show their configuration
 * through a reflecting adapter set in ShowConfiguration. Their Bind methods call the base Bind
 * first, then adjust the bound Configuration (languages, flags, links), and most then call
 * ShowConfiguration so the grid shows the adjusted object. The remaining forms host a control of
 * their own, leave ShowConfiguration empty and are read back through that control or through
 * properties such as RouteText. The user step editor keeps its list rows matched to the
 * Instructions array and to the optional Layout index rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.UserStepProperties;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Localization;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>A settings dialog that shows its configuration's properties in a property grid.</summary>
    public abstract class PropertyGridEditorForm<T> : ConfigurationEditorForm<T> where T : class, new()
    {
        /// <summary>
        /// It fills the content panel, and ShowConfiguration swaps its adapter, so the grid shows
        /// the configuration last passed in.
        /// </summary>
        protected readonly AmazingPropertyGrid PropertyGrid = new AmazingPropertyGrid { Dock = DockStyle.Fill, AutoScroll = true };

        protected PropertyGridEditorForm()
        {
            ContentPanel.Controls.Add(PropertyGrid);
        }

        /// <summary>
        /// A new adapter over the object passed in replaces any earlier one.
        /// </summary>
        protected override void ShowConfiguration(T configuration) => PropertyGrid.PropertyGridAdapter = new ReflectingPropertyGridAdapter(configuration);
    }

    /// <summary>The rules and the text of a route out of a decision step.</summary>
    public class DecisionPathEditorForm : ConfigurationEditorForm<FlowRuleCollection>
    {
        private readonly PathEditorControl editor = new PathEditorControl { Dock = DockStyle.Fill };

        public DecisionPathEditorForm()
        {
            Text = "Route";
            ContentPanel.Controls.Add(editor);
        }

        public string RouteText => editor.LabelText;

        public FlowRuleCollection RuleCollection => editor.RuleCollection;

        public void Bind(IVariableSpace variableSpace, string routeText, FlowRuleCollection rules, ImageItem target)
        {
            // A null variable space becomes an empty variable set, and a null rule collection
            // becomes a new one holding a single SimplifiedRule, so a new route opens with one
            // rule to fill in.
            editor.Bind(new WorkflowVariableCollection(variableSpace ?? Enumerable.Empty<WorkflowVariable>()), rules ?? new FlowRuleCollection { Rules = { new SimplifiedRule() } });
            editor.LabelText = routeText ?? string.Empty;
            // With no target step, the editor gets an empty name.
            editor.TargetStepName = target?.TextLabelItemText ?? string.Empty;
        }

        /// <summary>
        /// Nothing to show here: Bind fills the editor, and RouteText and RuleCollection read it
        /// back.
        /// </summary>
        protected override void ShowConfiguration(FlowRuleCollection configuration)
        {
        }
    }

    /// <summary>A way out of a user step: its text per language, condition, priority and flags.</summary>
    public class UserStepExitEditorForm : PropertyGridEditorForm<UserStepExitConfiguration>
    {
        public void Bind(UserStepExitConfiguration configuration, IVariableSpace variableSpace, IEnumerable<string> languageCodes, string defaultLanguageCode)
        {
            // The base Bind comes first, so Configuration below is the object just passed in.
            Bind(configuration);
            (Configuration.Text ??= new DesignerLocalizedString(languageCodes)).SetLanguages(languageCodes);
            // Text may have been created just above, so the grid is refreshed to show it.
            ShowConfiguration(Configuration);
        }
    }

    /// <summary>An end step: the workflow it links to and the variables handed over.</summary>
    public class TerminatorEditorForm : PropertyGridEditorForm<TerminateConfiguration>
    {
        private readonly Button outputButton = new Button { Text = "Output variables...", AutoSize = true, Dock = DockStyle.Top };
        /// <summary>
        /// Set by Bind and called on each click of the output button to get the current output
        /// variables.
        /// </summary>
        private Func<WorkflowVariableCollection> outputVariables;

        public TerminatorEditorForm()
        {
            ContentPanel.Controls.Add(outputButton);
            // Order matters: the output editor action runs first, and only then are the mappings
            // rebuilt from what the function returns; with no bound configuration the mappings are
            // left alone.
            outputButton.Click += (s, e) =>
            {
                ShowOutputEditorFormAction?.Invoke();
                Configuration?.UpdateOutputWorkflowVariableMappings(outputVariables?.Invoke());
            };
        }

        public Guid ObjectIdentifier { get; set; }

        public Action ShowOutputEditorFormAction { get; set; }

        public TerminateConfiguration TerminateConfiguration => Configuration;

        public void Bind(TerminateConfiguration configuration, IVariableSpace variableSpace, Func<WorkflowVariableCollection> outputVariables, bool allowLinkedWorkflow)
        {
            this.outputVariables = outputVariables;
            Bind(configuration);
            // When linked workflows are not allowed, both the workflow and the version identifier
            // are reset to Guid.Empty.
            if (!allowLinkedWorkflow)
            {
                Configuration.LinkedWorkflowIdentifier = Guid.Empty;
                Configuration.LinkedVersionIdentifier = Guid.Empty;
            }
        }
    }

    /// <summary>Edits a log point: its name and the variables it logs.</summary>
    public class LogPointEditorControl : UserControl
    {
        private readonly TextBox name = new TextBox { Dock = DockStyle.Top };
        private readonly CheckedListBox variables = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public LogPointEditorControl()
        {
            Controls.Add(variables);
            Controls.Add(name);
        }

        public void Bind(LogPointConfiguration configuration, IVariableSpace variableSpace)
        {
            name.Text = configuration.Name ?? string.Empty;
            // Paths of the variables already logged; a null list counts as empty.
            var logged = new HashSet<string>((configuration.Variables ?? new List<DesignerVariableUsage>()).Select(v => v.Path));
            variables.Items.Clear();
            // Each variable of the space gets a row, checked when its name is a logged path. With
            // logged paths {"Amount"} and variables Amount and Name, Amount is checked and Name is
            // not; a logged path that matches no variable gets no row, so it is absent from
            // Configuration afterwards.
            foreach (var variable in variableSpace ?? Enumerable.Empty<WorkflowVariable>())
            {
                variables.Items.Add(variable.Name, logged.Contains(variable.Name));
            }
        }

        /// <summary>
        /// A new object is built from the controls on each read; the configuration given to Bind is
        /// not changed. Each checked name is parsed by VariableUsage.Parse.
        /// </summary>
        public LogPointConfiguration Configuration => new LogPointConfiguration
        {
            Name = name.Text,
            Variables = variables.CheckedItems.Cast<string>().Select(n => new DesignerVariableUsage(VariableUsage.Parse(n))).ToList()
        };
    }

    /// <summary>
    /// Callers bind and read the log point through Editor; the form itself shows nothing.
    /// </summary>
    public class LogPointEditorForm : ConfigurationEditorForm<LogPointConfiguration>
    {
        public LogPointEditorForm()
        {
            Editor = new LogPointEditorControl { Dock = DockStyle.Fill };
            ContentPanel.Controls.Add(Editor);
        }

        public LogPointEditorControl Editor { get; }

        protected override void ShowConfiguration(LogPointConfiguration configuration)
        {
        }
    }

    /// <summary>A checkpoint step: its title and text per language.</summary>
    public class CheckPointEditorForm : PropertyGridEditorForm<CheckpointConfiguration>
    {
        public void Bind(CheckpointConfiguration configuration, string defaultLanguageCode, IVariableSpace variableSpace, IEnumerable<string> languageCodes)
        {
            Bind(configuration);
            // Unlike the exit and crossing forms, a null Title or Text stays null here.
            Configuration.Title?.SetLanguages(languageCodes);
            Configuration.Text?.SetLanguages(languageCodes);
            ShowConfiguration(Configuration);
        }
    }

    /// <summary>The settings of a user step crossing into another swim lane.</summary>
    public class SwimlaneCrossingForm : PropertyGridEditorForm<SwimlaneSwitchConfiguration>
    {
        public void Bind(SwimlaneSwitchConfiguration configuration, IVariableSpace variableSpace, IEnumerable<string> languageCodes, string defaultLanguageCode, bool toMachine)
        {
            Bind(configuration);
            (Configuration.TaskName ??= new DesignerLocalizedString(languageCodes)).SetLanguages(languageCodes);
            (Configuration.GroupPushNotification ??= new DesignerLocalizedString(languageCodes)).SetLanguages(languageCodes);
            // A crossing into a machine lane has group push notifications switched off whatever
            // was saved.
            if (toMachine)
            {
                Configuration.SendGroupPushNotifications = false;
            }

            ShowConfiguration(Configuration);
        }
    }

    /// <summary>A workflow included (or linked) as a step: which version and its variable mappings.</summary>
    public class IncludedWorkflowStepEditorForm : PropertyGridEditorForm<DependentVersionConfiguration>
    {
        private readonly Button openButton = new Button { Text = "Open", AutoSize = true, Dock = DockStyle.Top };

        public IncludedWorkflowStepEditorForm()
        {
            ContentPanel.Controls.Add(openButton);
            // Raises OpenVersion with the version identifier the bound configuration holds at
            // click time; with no subscriber nothing happens.
            openButton.Click += (s, e) => OpenVersion?.Invoke(this, new Presenter.Helpers.OpenObjectEventArgs(Configuration.VersionIdentifier));
        }

        public event EventHandler<Presenter.Helpers.OpenObjectEventArgs> OpenVersion;

        public bool AllowMachineWorkflows { get; set; }

        public Guid ObjectIdentifier { get; set; }

        public IVariableSpace VariableSpace { get; set; }
    }

    /// <summary>A suitcase step: the suitcase version it opens.</summary>
    public class SuitcaseItemEditorForm : PropertyGridEditorForm<SuitcaseConfiguration>
    {
        private readonly Button openButton = new Button { Text = "Open", AutoSize = true, Dock = DockStyle.Top };

        public SuitcaseItemEditorForm()
        {
            ContentPanel.Controls.Add(openButton);
            // Passes the bound configuration's version identifier at click time.
            openButton.Click += (s, e) => OpenVersion?.Invoke(this, Configuration.VersionIdentifier);
        }

        public event EventHandler<Guid> OpenVersion;

        public Guid ObjectIdentifier { get; set; }
    }

    /// <summary>A machine step: its connector task, edited by the machine step editor.</summary>
    public class MachineStepEditorForm : ConfigurationEditorForm<MachineStepConfiguration>
    {
        public MachineStepEditorForm()
        {
            Editor = new MachineStepEditorControl { Dock = DockStyle.Fill };
            ContentPanel.Controls.Add(Editor);
            // Larger than the base dialog's default size, set after the editor is added.
            ClientSize = new Size(760, 560);
        }

        internal MachineStepEditorControl Editor { get; }

        public ImageItem Item { get; private set; }

        public SwimlaneMode Mode { get; private set; }

        public string[] Languages { get; set; }

        public string DefaultLanguage { get; set; }

        public void SetItem(ImageItem item) => Item = item;

        /// <summary>The lane's mode decides the editor's tabs: online only (a machine lane's named Machine), offline only, or both.</summary>
        public void SetMode(SwimlaneMode mode)
        {
            Mode = mode;
            // Any other mode leaves the editor's tabs as they are.
            switch (mode)
            {
                case SwimlaneMode.Machine:
                    Editor.EnableMachineMode();
                    break;
                case SwimlaneMode.Offline:
                    Editor.EnableOfflineOnlyMode();
                    break;
                case SwimlaneMode.Online:
                    Editor.EnableOnlineOnlyMode();
                    break;
            }
        }

        /// <summary>OK takes the step only when the editor accepts it (the editor tells the user what is missing); the dialog stays open otherwise.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK close is checked; Cancel and closing the window skip IsAcceptable.
            if (DialogResult == DialogResult.OK && !Editor.IsAcceptable())
            {
                e.Cancel = true;
                // Resetting DialogResult keeps a dialog that stays open from reading as accepted.
                DialogResult = DialogResult.None;
            }
            else
            {
                // Runs only when the close goes ahead.
                Editor.OnClosing();
            }
            // The base runs in both cases, so FormClosing handlers see e.Cancel as set here.
            base.OnFormClosing(e);
        }

        protected override void ShowConfiguration(MachineStepConfiguration configuration)
        {
        }
    }

    /// <summary>
    /// The layout of a user step: its instructions, added by type, removed and each edited in the grid, and the step's own settings
    /// (the first row of the list). The list is written back to <see cref="UserInstructionCollection.Instructions"/> on every change.
    /// </summary>
    public class VisualUserStepEditorForm : PropertyGridEditorForm<UserInstructionCollection>
    {
        private readonly ComboBox types = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// Row 0 is the step's settings, and row i + 1 shows instruction i of
        /// Configuration.Instructions.
        /// </summary>
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Empty until Bind; used for localized texts created in the grid.
        /// </summary>
        private string[] languageCodes = new string[0];
        private string defaultLanguageCode;
        /// <summary>
        /// True while a row is being renamed, so the list's selection event does not rebuild the
        /// grid.
        /// </summary>
        private bool refreshing;

        public VisualUserStepEditorForm()
        {
            ClientSize = new Size(820, 500);
            // The instructions a step can hold: public, concrete, made without arguments and not kept only to upgrade old workflows.
            types.Items.AddRange(typeof(InstructionBase).Assembly.GetTypes()
                .Where(t => typeof(InstructionBase).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
                    && !t.IsDefined(typeof(ObsoleteAttribute), false))
                .Select(t => new Row(t)).OrderBy(r => r.ToString()).ToArray<object>());
            // Stays null when that type is not among the rows.
            types.SelectedItem = types.Items.Cast<Row>().FirstOrDefault(r => r.Type == typeof(TextInputInstruction));
            var add = new Button { Text = "Add", Dock = DockStyle.Right, Width = 70 };
            var remove = new Button { Text = "Remove", Dock = DockStyle.Right, Width = 70 };
            var bar = new Panel { Dock = DockStyle.Top, Height = 28 };
            // Docking is laid out from the last control added, so Remove sits at the far right,
            // Add to its left, and the type list fills the rest.
            bar.Controls.AddRange(new Control[] { types, add, remove });
            var left = new Panel { Dock = DockStyle.Left, Width = 300, Padding = new Padding(0, 0, 8, 0) };
            left.Controls.AddRange(new Control[] { list, bar });
            ContentPanel.Controls.Add(left);

            add.Click += (s, e) =>
            {
                if (types.SelectedItem is Row row)
                {
                    // Every listed type has a parameterless constructor, as the filter above
                    // requires.
                    var instruction = (InstructionBase)Activator.CreateInstance(row.Type);
                    // A layout of its own gets the new instruction as a row of its own; without one each instruction is a row.
                    Configuration.Layout = Configuration.Layout?.Concat(new[] { new[] { Configuration.Instructions.Length } }).ToArray();
                    // Layout reads Instructions.Length before the array grows, so the new row
                    // holds the new instruction's index. With three instructions and Layout
                    // [[0,1],[2]], Layout becomes [[0,1],[2],[3]].
                    Configuration.Instructions = Configuration.Instructions.Concat(new[] { instruction }).ToArray();
                    // Selecting the new row shows it in the grid through SelectedIndexChanged.
                    list.SelectedIndex = list.Items.Add(new Row(instruction));
                }
            };
            remove.Click += (s, e) =>
            {
                // The instruction index is the list row minus the settings row, so the settings
                // row (k = -1) and no selection (k = -2) remove nothing.
                var k = list.SelectedIndex - 1;
                if (k >= 0)
                {
                    // Index k is dropped from the layout, higher indices move down by one, and
                    // rows left empty are removed: with Layout [[0,1],[2]], removing k = 1 gives
                    // [[0],[1]], and removing k = 2 gives [[0,1]].
                    Configuration.Layout = Configuration.Layout?.Select(r => r.Where(i => i != k).Select(i => i > k ? i - 1 : i).ToArray()).Where(r => r.Length > 0).ToArray();
                    Configuration.Instructions = Configuration.Instructions.Where((_, i) => i != k).ToArray();
                    list.Items.RemoveAt(k + 1);
                    // Selects the row that now holds the next instruction, or the last row when
                    // the last one was removed: with three instructions, removing row 3 (k = 2)
                    // leaves four rows and selects Math.Min(3, 3) = 3.
                    list.SelectedIndex = Math.Min(k + 1, list.Items.Count - 1);
                }
            };
            list.SelectedIndexChanged += (s, e) =>
            {
                // Skipped while refreshing, since the rename in ShowInGrid re-selects the row it
                // is editing.
                if (!refreshing && list.SelectedItem is Row row)
                {
                    ShowInGrid(row);
                }
            };
        }

        public UserInstructionCollection InstructionCollection => Configuration;

        public Task Bind(UserInstructionCollection instructions, string defaultLanguageCode, IVariableSpace variableSpace, Language[] languages,
            SubworkflowHandler subworkflowHandler, List<ConnectedStepInfo> connectedSteps, WorkflowProperties properties)
        {
            this.defaultLanguageCode = defaultLanguageCode;
            // Null languages leave no codes, and texts created in the grid then have no languages.
            languageCodes = (languages ?? new Language[0]).Select(l => l.Code).ToArray();
            Bind(instructions);
            // The work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        protected override void ShowConfiguration(UserInstructionCollection configuration)
        {
            // A new step's layout starts with no instructions (its callers read the list).
            configuration.Instructions ??= new InstructionBase[0];
            list.Items.Clear();
            // A null instruction marks the settings row.
            list.Items.Add(new Row((InstructionBase)null));
            list.Items.AddRange(configuration.Instructions.Select(i => new Row(i)).ToArray<object>());
            // After Clear the selection is -1, so selecting row 0 raises SelectedIndexChanged and
            // shows the step settings in the grid.
            list.SelectedIndex = 0;
        }

        private void ShowInGrid(Row row)
        {
            // The settings row edits the collection itself.
            var owner = row.Instruction ?? (object)Configuration;
            // For the settings row, Instructions and Layout are filtered out as well, because the
            // list and its buttons keep them.
            var adapter = new ReflectingPropertyGridAdapter(owner);
            // The list edits the instructions; what can only be read is left out.
            adapter.IgnoreProperties.AddRange(owner.GetType().GetProperties().Where(p => !p.CanWrite
                || owner is UserInstructionCollection && p.Name is nameof(UserInstructionCollection.Instructions) or nameof(UserInstructionCollection.Layout)));
            // A text in the workflow's languages is edited in the default language.
            adapter.BeforeDisplayProperty += (s, e) =>
            {
                // Only writable localized string properties get the text box; every other property
                // keeps the grid's own editor.
                if (e.PropertyInfo.PropertyType != typeof(DesignerLocalizedString) || !e.PropertyInfo.CanWrite)
                {
                    return;
                }
                // Starts from the default-language text, or empty when there is none.
                var box = new TextBox { Text = (e.PropertyInfo.GetValue(e.Owner) as DesignerLocalizedString)?.GetDefaultText(defaultLanguageCode) ?? string.Empty, BorderStyle = BorderStyle.None };
                box.TextChanged += (o, a) =>
                {
                    // On each keystroke the current value is used, or a new text in the workflow's
                    // languages when the property is null.
                    var text = e.PropertyInfo.GetValue(e.Owner) as DesignerLocalizedString ?? new DesignerLocalizedString(languageCodes);
                    var item = text.GetLanguageStringOrNull(defaultLanguageCode);
                    if (item == null)
                    {
                        // A text with no entry for the default language gets one added.
                        text.Strings.Add(item = new DesignerLocalizedStringItem { LanguageCode = defaultLanguageCode });
                    }
                    item.Text = box.Text;
                    // Written back so that a newly created text reaches the property.
                    e.PropertyInfo.SetValue(e.Owner, text);
                    // Notifying raises the adapter's PropertyChanged, which renames the row.
                    e.Adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
                };
                e.Control = box;
            };
            // The list shows each instruction's target, so a change renames its row.
            adapter.PropertyChanged += (s, e) =>
            {
                var i = list.Items.IndexOf(row);
                // Index 0 is the settings row, which has no target to show, and -1 is a row no
                // longer in the list.
                if (i > 0)
                {
                    refreshing = true;
                    // Assigning the same row again makes the list redraw its text from ToString.
                    list.Items[i] = row;
                    list.SelectedIndex = i;
                    refreshing = false;
                }
            };
            PropertyGrid.PropertyGridAdapter = adapter;
        }

        /// <summary>A row of the type list or of the instruction list (the step's settings for none).</summary>
        private sealed class Row
        {
            public Row(Type type) => Type = type;

            public Row(InstructionBase instruction) => Instruction = instruction;

            public Type Type { get; }

            public InstructionBase Instruction { get; }

            /// <summary>
            /// A type row shows the type's name, the settings row shows "(Step settings)", an input
            /// with a target shows type name and target (for example "&lt;type name&gt;: Amount"),
            /// and any other instruction shows its type name.
            /// </summary>
            public override string ToString() => Type != null ? InstructionBase.GetInstructionTypeName(Type)
                : Instruction == null ? "(Step settings)"
                : Instruction is InputInstructionBase input && !string.IsNullOrEmpty(input.Target) ? $"{Instruction.GetTypeName()}: {input.Target}"
                : Instruction.GetTypeName();
        }
    }

    /// <summary>Picks output variables among the variables of the workflow.</summary>
    public class OutputVariablesEditorForm : ConfigurationEditorForm<List<string>>
    {
        private readonly CheckedListBox variables = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public OutputVariablesEditorForm()
        {
            Text = "Output variables";
            ContentPanel.Controls.Add(variables);
        }

        /// <summary>
        /// A new list of the checked names, in list order, on each read.
        /// </summary>
        public IEnumerable<string> SelectedVariables => variables.CheckedItems.Cast<string>().ToList();

        public void Bind(IEnumerable<string> selected, bool preSelectAll, IVariableSpace variableSpace)
        {
            var chosen = new HashSet<string>(selected ?? Enumerable.Empty<string>());
            variables.Items.Clear();
            foreach (var variable in variableSpace ?? Enumerable.Empty<WorkflowVariable>())
            {
                // With preSelectAll every variable is checked. Otherwise only names in selected
                // are checked, and selected names that match no variable get no row.
                variables.Items.Add(variable.Name, preSelectAll || chosen.Contains(variable.Name));
            }
        }

        protected override void ShowConfiguration(List<string> configuration)
        {
        }
    }
}
