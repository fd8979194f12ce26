/*
 * A modal dialog that edits a workflow's start step: its start parameters, an optional seed table
 * with a key column, and a flag that lets the workflow start without input. The parameters can be
 * edited in two ways: as a tree on the Start tab, or as type-definition text in a Scintilla editor
 * on the Editor tab. Switching tabs converts one form into the other through the shared converter.
 * Bind must load a configuration before the dialog is used, and the Configuration property builds
 * a fresh configuration from whichever tab is visible. Choosing a seed table replaces the
 * parameters with the table's members and locks both editors. The OK and Edit buttons go through
 * FormClosing, which can keep the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.VariableTreeEditor;
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ScintillaNET;

namespace ElbeRix.Flow.Designer.Forms
{
    public class InitialStepEditorForm : Form, IEditableEditorForm
    {
        /// <summary>
        /// Passed as showNew whenever the saved start parameters are bound; seed table members are
        /// always bound with false.
        /// </summary>
        private bool allowNew;
        /// <summary>
        /// The object given to Bind; the seed table handlers read StartParameters and
        /// SeedTableKeyOrNull from it, and BindAutoVariableCollection assigns its
        /// AutoStartParameters.
        /// </summary>
        private InitialStepConfiguration config;
        /// <summary>
        /// The table variables given to Bind; a chosen seed table is looked up here by name.
        /// </summary>
        private IEnumerable<TableVariable> recordSetVariables;
        /// <summary>
        /// Stored by SetEditable so that UpdateStartableCheckboxState can restore the checkbox's
        /// enabled state when no rule forces it.
        /// </summary>
        private bool isEditable = true;
        /// <summary>
        /// Created here rather than in InitializeComponent; the constructor adds it to
        /// panelScintilla after SetupScintilla has configured it.
        /// </summary>
        private readonly Scintilla scintilla = new Scintilla();
        /// <summary>
        /// Converts both ways between a variable collection and the editor's type-definition text.
        /// </summary>
        private readonly WorkflowVariableConverter _converter = new WorkflowVariableConverter();

        /// <summary>
        /// The last tab the user actually settled on; OnSelectionChange compares against it to
        /// detect re-entry and restores it when a switch is refused.
        /// </summary>
        private TabPage currentTab;

        private IContainer components;
        private Panel editorPanel;
        private TabControl tabs;
        private Button cancelButton;
        private Button editButton;
        private Button okButton;
        private TabPage startPage;
        private TabPage editorPage;
        private Panel panelScintilla;
        private DataGridViewCheckBoxColumn RequiredCol;
        private DataGridViewTextBoxColumn NameCol;
        private VariableTreeEditorControl variableTreeEditorControl;
        private VariableBrowserControl seedTableVariableBrowserControl;
        private Label label1;
        private Label label2;
        private VariableBrowserControl seedTableKeyVariableBrowserControl;
        private FlowHelpProvider flowHelpProvider1;
        private CheckBox startableWithoutInputCheckbox;

        /// <summary>
        /// The subscriptions come after InitializeComponent because the controls they attach to are
        /// created there.
        /// </summary>
        public InitialStepEditorForm()
        {
            InitializeComponent();

            seedTableVariableBrowserControl.VariableReferenceChanged += SeedTableVariableBrowserControlOnVariableReferenceChanged;
            variableTreeEditorControl.Changed += VariableTreeEditorControl_Changed;
            tabs.Selected += OnSelectionChange;
            // The designer sets SelectedIndex to 0, so this starts as startPage.
            currentTab = tabs.SelectedTab;

            SetupScintilla();
            panelScintilla.Controls.Add(scintilla);
        }

        /// <summary>
        /// Sets up the text editor with cpp lexing, 4-column indentation using spaces, a
        /// line-number margin, margin resizing on key up and a debounced checkbox update on text
        /// change.
        /// </summary>
        private void SetupScintilla()
        {
            scintilla.Dock = DockStyle.Fill;
            scintilla.Indentation.ShowGuides = true;
            scintilla.Indentation.IndentWidth = 4;
            scintilla.Indentation.TabIndents = true;
            scintilla.Indentation.UseTabs = false;
            scintilla.Indentation.SmartIndentType = SmartIndent.CPP2;
            scintilla.Indicators[0].Style = IndicatorStyle.RoundBox;
            scintilla.Margins[0].Type = MarginType.Number;
            scintilla.Margins[0].Width = 23;
            scintilla.AutoComplete.IsCaseSensitive = false;
            scintilla.Font = new Font(FontFamily.GenericMonospace, 10);
            scintilla.Styles[StylesCommon.Default].Font = new Font("Consolas", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            scintilla.Styles[StylesCommon.Default].Size = 10;
            // Colorize applies the cpp lexer to any text already in the editor.
            scintilla.ConfigurationManager.Language = "cpp";
            scintilla.Lexing.Colorize();

            scintilla.KeyUp += ScintillaOnKeyUp;
            // Text changes are debounced to 500 ms, so the callback can run off the UI thread;
            // Invoke marshals the checkbox update back onto it.
            var debounceWrapper = new Action(() => Invoke(new MethodInvoker(UpdateStartableCheckboxState))).Debounce(500);
            // Every text change goes through the debounced wrapper rather than updating the
            // checkbox directly.
            scintilla.TextChanged += (_, _) => debounceWrapper?.Invoke();
        }

        /// <summary>
        /// Runs only on KeyUp, so setting the text from code keeps the old margin width until the
        /// next keystroke.
        /// </summary>
        private void ScintillaOnKeyUp(object sender, KeyEventArgs e)
        {
            // Margin width follows the digit count of the line count, at least 2 digits: 150 lines
            // gives 3 * 10 + 3 = 33 pixels.
            var lineNumberMinWidth = Math.Max(scintilla.Lines.Count.ToString().Length, 2);
            scintilla.Margins[0].Width = lineNumberMinWidth * 10 + 3;
        }

        /// <summary>
        /// Keeps the tree and the text in step: the text is parsed when leaving the editor, and the
        /// tree is serialized when entering it.
        /// </summary>
        private void OnSelectionChange(object sender, TabControlEventArgs e)
        {
            // Assigning SelectedTab back to currentTab raises Selected again; this guard makes
            // that re-entry a no-op.
            if (currentTab == e.TabPage)
            {
                return;
            }

            if (e.TabPage == startPage)
            {
                // With a seed table chosen, the tree shows the table's members read-only instead
                // of the parsed editor text.
                if (seedTableVariableBrowserControl.VariableUsage == null)
                {
                    // Leaving the editor tab with text that does not parse reverts the selection
                    // and keeps the user on the editor, so edits are never silently dropped.
                    if (!TryParseDefinition(scintilla.Text, out var collection))
                    {
                        tabs.SelectedTab = currentTab;
                        MessageBox.Show("Failed to parse editor values, please correct them before changing tab.");
                        return;
                    }

                    // Replaces the tree's contents with the parsed variables.
                    variableTreeEditorControl.Bind(collection, allowNew);
                }
                else
                {
                    BindAutoVariableCollection(seedTableVariableBrowserControl.VariableUsage);
                }
            }
            else if (e.TabPage == editorPage)
            {
                // Entering the editor tab regenerates the text from the tree, overwriting any
                // earlier unsaved editor text.
                scintilla.Text = _converter.ToTypeDefinition(variableTreeEditorControl.GetCollection());
            }

            // Updated only after a successful switch; the reverted selection above hits the early
            // return on re-entry because currentTab is unchanged.
            currentTab = e.TabPage;
        }

        /// <summary>
        /// Empty or null text yields an empty collection and true; any parser exception yields null
        /// and false.
        /// </summary>
        private bool TryParseDefinition(string text, out WorkflowVariableCollection collection)
        {
            // The try also covers building the collection, and it catches every exception type.
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    collection = new WorkflowVariableCollection();
                    return true;
                }

                var result = _converter.ParseTypeDefinition(text);
                collection = new WorkflowVariableCollection(result);
                return true;
            }
            catch
            {
                collection = null;
                return false;
            }
        }

        /// <summary>
        /// Tree edits update the checkbox at once, whereas text edits go through the debounce.
        /// </summary>
        private void VariableTreeEditorControl_Changed(object sender, EventArgs e)
        {
            UpdateStartableCheckboxState();
        }

        /// <summary>
        /// A seed table forces the checkbox off; an empty, valid variable list forces it on;
        /// otherwise the user decides, if the form is editable.
        /// </summary>
        private void UpdateStartableCheckboxState()
        {
            if (seedTableVariableBrowserControl.VariableUsage != null)
            {
                startableWithoutInputCheckbox.Enabled = false;
                startableWithoutInputCheckbox.Checked = false;
                return;
            }
            
            if (CanStartWithoutInputCalculation())
            {
                startableWithoutInputCheckbox.Enabled = false;
                startableWithoutInputCheckbox.Checked = true;
                return;
            }

            // Only Enabled is restored here; Checked keeps its last value, so a value that was
            // forced on stays checked until the user clears it.
            startableWithoutInputCheckbox.Enabled = isEditable;
        }

        /// <summary>
        /// Only true when the current tab's input is valid and defines no variables; a parse
        /// failure counts as false.
        /// </summary>
        private bool CanStartWithoutInputCalculation()
        {
            // On the Start tab, a valid tree with no variables returns true, and the checkbox is
            // then forced checked.
            if (tabs.SelectedTab == startPage)
            {
                return variableTreeEditorControl.ValidateOutput() && !variableTreeEditorControl.Result().Any();
            }

            // Blank editor text parses to an empty collection, ValidCollection of an empty
            // sequence is true, and !Any() is true, so an empty editor counts as startable.
            return tabs.SelectedTab == editorPage 
                   && TryParseDefinition(scintilla.Text, out var collection) 
                   && ValidCollection(collection) 
                   && !collection.Any();
        }

        /// <summary>
        /// Clearing the seed table rebinds the saved start parameters and re-enables manual
        /// editing; choosing one replaces them with the table's members.
        /// </summary>
        private void SeedTableVariableBrowserControlOnVariableReferenceChanged(object sender, EventArgs eventArgs)
        {
            // The key browser is emptied and disabled because a key only makes sense with a table.
            if (seedTableVariableBrowserControl.VariableUsage == null)
            {
                seedTableKeyVariableBrowserControl.Bind(WorkflowVariableCollection.Empty(), null, false);
                seedTableKeyVariableBrowserControl.Enabled = false;

                variableTreeEditorControl.Enabled = true;
                scintilla.Enabled = true;
                // This rebinds the parameters saved in config, so edits made to them since Bind
                // are replaced.
                BindCollection(config.StartParameters.WorkflowVariableCollection, allowNew);
            }
            else
            {
                BindAutoVariableCollection(seedTableVariableBrowserControl.VariableUsage);
            }

            UpdateStartableCheckboxState();
        }

        /// <summary>
        /// An unknown table name (case-insensitive match) binds an empty collection rather than
        /// failing.
        /// </summary>
        private void BindAutoVariableCollection(VariableUsage variableUsage)
        {
            seedTableKeyVariableBrowserControl.Enabled = true;
            // When several tables match apart from case, the first one in the list is used.
            var recordset = recordSetVariables.FirstOrDefault(t => t.Name.Equals(variableUsage.RootName, StringComparison.InvariantCultureIgnoreCase));
            var richCollection = recordset != null
                ? new WorkflowVariableCollection(recordset.Members.Values)
                : WorkflowVariableCollection.Empty();

            // The key browser offers the table's members of every variable type and preselects the
            // key saved in config.
            seedTableKeyVariableBrowserControl.Bind(
                richCollection,
                config.SeedTableKeyOrNull,
                false,
                WorkflowVariable.VariableType.All);

            // AutoStartParameters is overwritten from the table's current members each time this
            // runs.
            config.AutoStartParameters = new SerializableWorkflowVariableCollection(richCollection);
            BindCollection(config.AutoStartParameters.WorkflowVariableCollection, false);
            // Both editors are locked while a seed table supplies the parameters.
            variableTreeEditorControl.Enabled = false;
            scintilla.Enabled = false;
        }

        /// <summary>
        /// Only the visible tab is refreshed; the other is rebuilt from this one when the user
        /// switches to it.
        /// </summary>
        private void BindCollection(WorkflowVariableCollection collection, bool showNew)
        {
            if (tabs.SelectedTab == startPage)
            {
                variableTreeEditorControl.Bind(collection, showNew);
            }

            if (tabs.SelectedTab == editorPage)
            {
                // Setting the text raises TextChanged, so the debounced checkbox update follows.
                scintilla.Text = _converter.ToTypeDefinition(collection);
            }
        }

        /// <summary>
        /// Toggles between read-only and editable modes: the Edit button is shown only in read-only
        /// mode, and disabling editorPanel also disables the tabs and both browsers inside it.
        /// </summary>
        public void SetEditable(bool isEditable)
        {
            this.isEditable = isEditable;
            editButton.Visible = !isEditable;
            editorPanel.Enabled = isEditable;
            okButton.Enabled = isEditable;
            // This sets Enabled directly; the next UpdateStartableCheckboxState call may force it
            // off again.
            startableWithoutInputCheckbox.Enabled = isEditable;
        }

        /// <summary>
        /// Must be called before the form is shown; tab switches and seed table events read config
        /// and recordSetVariables.
        /// </summary>
        public void Bind(InitialStepConfiguration configuration, List<TableVariable> variables, bool allowAddingNewVariables, bool allowSeedTable)
        {
            config = configuration;
            allowNew = allowAddingNewVariables;
            recordSetVariables = variables;
            // BindAutoVariableCollection re-enables the key browser when a seed table is saved,
            // even if allowSeedTable was false.
            seedTableVariableBrowserControl.Enabled = allowSeedTable;
            seedTableKeyVariableBrowserControl.Enabled = allowSeedTable;
            // Loaded before UpdateStartableCheckboxState, which may then override the saved value.
            startableWithoutInputCheckbox.Checked = configuration.IsStartableWithoutParameters;
            // The seed table browser is offered the given tables, restricted to the RecordSet
            // variable type, with the saved seed table preselected.
            seedTableVariableBrowserControl.Bind(
                new WorkflowVariableCollection(variables),
                configuration.SeedTableSourceOrNull,
                true,
                WorkflowVariable.VariableType.RecordSet);

            // The enabled states set above are then adjusted: a bound seed table disables manual
            // editing.
            if (configuration.SeedTableSourceOrNull == null)
            {
                BindCollection(configuration.StartParameters.WorkflowVariableCollection, allowAddingNewVariables);
            }
            else
            {
                BindAutoVariableCollection(configuration.SeedTableSourceOrNull);
            }

            UpdateStartableCheckboxState();
        }

        /// <summary>
        /// Builds a new configuration from the controls each time; with a seed table,
        /// StartParameters keeps the bound config's value and the displayed collection goes to
        /// AutoStartParameters.
        /// </summary>
        public InitialStepConfiguration Configuration
        {
            get
            {
                if (seedTableVariableBrowserControl.VariableUsage == null)
                {
                    // GetCollection reads the visible tab, so on the Editor tab text that does not
                    // parse produces empty start parameters.
                    return new InitialStepConfiguration
                    {
                        SeedTableSourceOrNull = null,
                        SeedTableKeyOrNull = null,
                        IsStartableWithoutParameters = startableWithoutInputCheckbox.Checked,
                        StartParameters = new SerializableWorkflowVariableCollection(GetCollection()),
                    };
                }

                // With a seed table, the key is taken from the key browser and may be null;
                // ValidateOutput rejects that case on OK.
                return new InitialStepConfiguration
                {
                    SeedTableSourceOrNull = (DesignerVariableUsage)seedTableVariableBrowserControl.VariableUsage,
                    StartParameters = config.StartParameters,
                    IsStartableWithoutParameters = startableWithoutInputCheckbox.Checked,
                    SeedTableKeyOrNull = (DesignerVariableUsage)seedTableKeyVariableBrowserControl.VariableUsage,
                    AutoStartParameters = new SerializableWorkflowVariableCollection(GetCollection())
                };
            }
        }

        /// <summary>
        /// Falls back to an empty collection when the editor text does not parse or no known tab is
        /// selected.
        /// </summary>
        private WorkflowVariableCollection GetCollection()
        {
            // The tree's Result is returned without calling its ValidateOutput.
            if (tabs.SelectedTab == startPage)
            {
                return variableTreeEditorControl.Result();
            }

            if (tabs.SelectedTab == editorPage && TryParseDefinition(scintilla.Text, out var collection))
            {
                return collection;
            }

            return new WorkflowVariableCollection();
        }

        /// <summary>
        /// Load runs after Owner is assigned, which lets the edit button and the edit-status
        /// subscription depend on the owning canvas.
        /// </summary>
        private void InitialStepEditorForm_OnLoad(object sender, EventArgs e)
        {
            this.Reposition();

            // Only a canvas owner can report edit status; the subscription is removed in OnClosed.
            if (Owner is FlowCanvasDockable canvasDockable)
            {
                // The Edit button is enabled only if the canvas reports that editing can start
                // from this dialog.
                editButton.Enabled = canvasDockable.IsEditableFromTaskEditor();
                canvasDockable.EditStatusChanged += FlowCanvasDockableOnEditStatusChanged;
            }
        }

        /// <summary>
        /// Lets the canvas switch the dialog between read-only and editable while it is open.
        /// </summary>
        private void FlowCanvasDockableOnEditStatusChanged(object sender, bool value)
        {
            SetEditable(value);
        }

        /// <summary>
        /// Removes the subscription made in OnLoad so that the canvas no longer calls into a closed
        /// form.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (Owner is FlowCanvasDockable canvasDockable)
            {
                canvasDockable.EditStatusChanged -= FlowCanvasDockableOnEditStatusChanged;
            }
        }

        private async void InitialStepEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Retry comes from the Edit button, whose DialogResult is set to Retry in
            // InitializeComponent.
            if (DialogResult == DialogResult.Retry)
            {
                // Without a canvas owner the close goes ahead, with Retry as the result.
                if (Owner is not FlowCanvasDockable canvasDockable)
                {
                    return;
                }

                e.Cancel = true;
                // The handler is async, so the close is cancelled before awaiting; reassigning
                // e.Cancel after the await cannot reopen a close that has already been decided, so
                // the dialog stays open unless the start-edit call succeeds and the form is closed
                // again.
                e.Cancel = (await FormStartEditService.PerformStartEditFromTaskEditor(this, canvasDockable))
                           != StartEditResult.Success;
            }
            else if (DialogResult == DialogResult.None)
            {
                // OkButtonOnClick sets DialogResult to None when validation fails; cancelling here
                // keeps the dialog open instead of closing with that result.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The OK button's DialogResult of OK is already set when Click runs; resetting it to None
        /// on failed validation stops the modal dialog from closing.
        /// </summary>
        private void OkButtonOnClick(object sender, EventArgs e)
        {
            if (!ValidateOutput())
            {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// A seed table without a key column is rejected silently, with no message.
        /// </summary>
        private bool ValidateOutput()
        {
            // This check comes before the tab checks, so a missing key fails on either tab.
            if (seedTableVariableBrowserControl.VariableUsage != null 
                && seedTableKeyVariableBrowserControl.VariableUsage == null)
            {
                return false;
            }

            // On the Start tab, only the tree's own validation runs; the name and keyword check in
            // ValidCollection is applied only to parsed editor text.
            if (tabs.SelectedTab == startPage)
            {
                return variableTreeEditorControl.ValidateOutput();
            }

            if (tabs.SelectedTab == editorPage)
            {
                if (!TryParseDefinition(scintilla.Text, out var collection))
                {
                    MessageBox.Show("Failed to parse editor values, unable to save.");
                    return false;
                }

                // Names are checked recursively through complex variables' members.
                if (!ValidCollection(collection))
                {
                    MessageBox.Show(
                        $"Cannot save because either one or more of the defined variables are not valid named, or is a reserved keyword.");
                }

                // Gives the same result that triggered the message above.
                return ValidCollection(collection);
            }

            // Reached only if neither known tab is selected.
            return false;
        }

        /// <summary>
        /// Recursive check: for a complex variable, its own name is checked first and then each
        /// member, down through nested complex members; an empty sequence passes.
        /// </summary>
        private bool ValidCollection(IEnumerable<WorkflowVariable> variables)
        {
            return variables.All(variable =>
                ValidWorkflowVariableName(variable.Name)
                && (variable is not ComplexVariable complex || ValidCollection(complex.Members.Values)));
        }
        
        /// <summary>
        /// A name must be valid for a workflow variable and must not be a script reserved keyword.
        /// </summary>
        private bool ValidWorkflowVariableName(string name)
        {
            return WorkflowVariable.IsValidName(name) &&
                   !FlowScriptExpression.IsReservedKeyword(name);
        }

        /// <summary>
        /// Disposes the designer container when there is one, and then lets the base class dispose
        /// the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout; the OK and Edit buttons share a location and are told apart only by
        /// the visibility that SetEditable sets, and the Load and FormClosing handlers are attached
        /// here rather than in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editorPanel = new Panel();
            this.label2 = new Label();
            this.seedTableKeyVariableBrowserControl = new VariableBrowserControl();
            this.label1 = new Label();
            this.seedTableVariableBrowserControl = new VariableBrowserControl();
            this.tabs = new TabControl();
            this.startPage = new TabPage();
            this.editorPage = new TabPage();
            this.panelScintilla = new Panel();
            this.variableTreeEditorControl = new VariableTreeEditorControl();
            this.cancelButton = new Button();
            this.editButton = new Button();
            this.okButton = new Button();
            this.RequiredCol = new DataGridViewCheckBoxColumn();
            this.NameCol = new DataGridViewTextBoxColumn();
            this.startableWithoutInputCheckbox = new CheckBox();
            this.flowHelpProvider1 = new FlowHelpProvider();
            this.editorPanel.SuspendLayout();
            this.tabs.SuspendLayout();
            this.startPage.SuspendLayout();
            this.editorPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // editorPanel
            // 
            this.editorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editorPanel.Controls.Add(this.label2);
            this.editorPanel.Controls.Add(this.seedTableKeyVariableBrowserControl);
            this.editorPanel.Controls.Add(this.label1);
            this.editorPanel.Controls.Add(this.seedTableVariableBrowserControl);
            this.editorPanel.Controls.Add(this.tabs);
            this.editorPanel.Location = new Point(0, 0);
            this.editorPanel.Margin = new Padding(0);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new Size(435, 333);
            this.editorPanel.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(13, 47);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(67, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Table Key:";
            // 
            // seedTableKeyVariableBrowserControl
            // 
            this.seedTableKeyVariableBrowserControl.AllWhite = false;
            this.seedTableKeyVariableBrowserControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.seedTableKeyVariableBrowserControl.Location = new Point(98, 42);
            this.seedTableKeyVariableBrowserControl.Margin = new Padding(4, 5, 4, 5);
            this.seedTableKeyVariableBrowserControl.Name = "seedTableKeyVariableBrowserControl";
            this.seedTableKeyVariableBrowserControl.Size = new Size(323, 26);
            this.seedTableKeyVariableBrowserControl.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(13, 14);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(75, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Seed Table:";
            // 
            // seedTableVariableBrowserControl
            // 
            this.seedTableVariableBrowserControl.AllWhite = false;
            this.seedTableVariableBrowserControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.seedTableVariableBrowserControl.Location = new Point(98, 9);
            this.seedTableVariableBrowserControl.Margin = new Padding(4, 5, 4, 5);
            this.seedTableVariableBrowserControl.Name = "seedTableVariableBrowserControl";
            this.seedTableVariableBrowserControl.Size = new Size(323, 26);
            this.seedTableVariableBrowserControl.TabIndex = 3;
            // 
            // tabs
            // 
            this.tabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabs.Controls.Add(this.startPage);
            this.tabs.Controls.Add(this.editorPage);
            this.tabs.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabs.Location = new Point(13, 76);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new Size(410, 253);
            this.tabs.TabIndex = 0;
            // 
            // startPage
            // 
            this.startPage.Controls.Add(this.variableTreeEditorControl);
            this.startPage.Location = new Point(4, 22);
            this.startPage.Name = "startPage";
            this.startPage.Padding = new Padding(3);
            this.startPage.Size = new Size(402, 227);
            this.startPage.TabIndex = 0;
            this.startPage.Text = "Start";
            this.startPage.UseVisualStyleBackColor = true;
            // 
            // editorPage
            // 
            this.editorPage.Controls.Add(this.panelScintilla);
            this.editorPage.Location = new Point(4, 22);
            this.editorPage.Name = "editorPage";
            this.editorPage.Padding = new Padding(3);
            this.editorPage.Size = new Size(402, 227);
            this.editorPage.TabIndex = 0;
            this.editorPage.Text = "Editor";
            this.editorPage.UseVisualStyleBackColor = true;
            // 
            // panelScintilla
            // 
            this.panelScintilla.Dock = DockStyle.Fill;
            this.panelScintilla.Location = new Point(0, 0);
            this.panelScintilla.Margin = new Padding(6);
            this.panelScintilla.Name = "panelScintilla";
            this.panelScintilla.Size = new Size(402, 227);
            // 
            // variableTreeEditorControl
            // 
            this.variableTreeEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.variableTreeEditorControl.Location = new Point(3, 3);
            this.variableTreeEditorControl.Margin = new Padding(4, 5, 4, 5);
            this.variableTreeEditorControl.Name = "variableTreeEditorControl";
            this.variableTreeEditorControl.Size = new Size(396, 221);
            this.variableTreeEditorControl.TabIndex = 0;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cancelButton.Location = new Point(344, 363);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.okButton.Location = new Point(263, 363);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OkButtonOnClick);
            // 
            // editButton
            // 
            this.editButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.editButton.DialogResult = DialogResult.Retry;
            this.editButton.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.editButton.Location = new Point(263, 363);
            this.editButton.Name = "editButton";
            this.editButton.Size = new Size(75, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "Edit";
            this.editButton.UseVisualStyleBackColor = true;
            // 
            // RequiredCol
            // 
            this.RequiredCol.HeaderText = "Required";
            this.RequiredCol.Name = "RequiredCol";
            // 
            // NameCol
            // 
            this.NameCol.HeaderText = "Name";
            this.NameCol.Name = "NameCol";
            // 
            // startableWithoutInputCheckbox
            // 
            this.startableWithoutInputCheckbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.startableWithoutInputCheckbox.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.startableWithoutInputCheckbox.Location = new Point(17, 336);
            this.startableWithoutInputCheckbox.Name = "startableWithoutInputCheckbox";
            this.startableWithoutInputCheckbox.Size = new Size(149, 17);
            this.startableWithoutInputCheckbox.TabIndex = 3;
            this.startableWithoutInputCheckbox.Text = "Startable Without Input";
            this.startableWithoutInputCheckbox.UseVisualStyleBackColor = true;
            // 
            // InitialStepEditorForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(435, 398);
            this.Controls.Add(this.startableWithoutInputCheckbox);
            this.Controls.Add(this.editorPanel);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/workflow/start-step");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InitialStepEditorForm";
            this.flowHelpProvider1.SetShowHelp(this, true);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Start Step";
            this.Load += new EventHandler(this.InitialStepEditorForm_OnLoad);
            this.FormClosing += new FormClosingEventHandler(this.InitialStepEditorForm_FormClosing);
            this.editorPanel.ResumeLayout(false);
            this.editorPanel.PerformLayout();
            this.tabs.ResumeLayout(false);
            this.startPage.ResumeLayout(false);
            this.editorPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
