/*
 * Edits one database step of a flow. Bind reads the step's XML into a DatabaseTaskConfig and fills
 * the command-type, iterator, run-as, default-value and Scintilla code controls.
 * CommandElementContents turns the live control state back into one XML element in the connector's
 * namespace. Choosing a command type enables the editor, sets its lexer, shows or hides the
 * iterator controls and rebuilds the autocomplete lists that Scintilla_KeyPress offers on the
 * parameter prefix or '{'. Text, type and iterator changes raise AcceptableChanged and
 * RootOutputTypeChanged so the host can re-read IsAcceptable and RootOutputType. The validate
 * button merges validator, unknown-variable, prohibited and inadvisable results into one sorted
 * list, which the warning bar, caret moves and the next and previous buttons then walk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using ElbeRix.Controls;
using ElbeRix.Controls.SplitButtonControls;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.Database.Validation;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.UI.Properties;
using ScintillaNET;

namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>
    /// Implements IFlowConnectorTaskEditor for database steps: the host reads IsAcceptable,
    /// RootOutputType, IsReversible and CommandElementContents, and listens to AcceptableChanged,
    /// RootOutputTypeChanged and HelpContextChanged. Each member that casts
    /// commandTypeComboBox.SelectedItem to CommandType relies on the combo box holding only
    /// CommandType items, which Bind ensures by clearing it and refilling it from
    /// commandTypeLocalNames.
    /// </summary>
    public class DatabaseCommandEditor : UserControl, IFlowConnectorTaskEditor
    {
        /// <summary>
        /// Names offered after the parameter prefix, stored without the prefix and sorted
        /// ordinally; besides the flow variables it includes the selected iterator's row members.
        /// </summary>
        private List<string> paramAutoCompleteList = new List<string>();
        /// <summary>
        /// Names offered after '{', stored bare and wrapped in braces only when shown.
        /// </summary>
        private List<string> flowVariableAutoCompleteList = new List<string>();
        /// <summary>
        /// Stored by Bind and null before it, in which case RefreshAutoCompleteList leaves both
        /// lists empty; ValidateSql passes it to FindErrors.
        /// </summary>
        private IVariableSpace variableSpace;


        /// <summary>
        /// The list order becomes the combo box order, so index 0 is the type a new step starts
        /// with. Bind also looks up a saved element's type here with FirstOrDefault on LocalName,
        /// so a duplicate LocalName would always resolve to its first entry.
        /// </summary>
        private readonly List<CommandType> commandTypeLocalNames = new List<CommandType>
        {
            new CommandType("script", "Script"),
            new CommandType("query", "SQL Query (multiple records)"),
            new CommandType("singleRecordQuery", "SQL Query (single record)"),
            new CommandType("singleValueQuery", "SQL Query (single value)")
        };


        /// <summary>
        /// Pairs the XML element name of a call type with the text the combo box shows through
        /// ToString.
        /// </summary>
        class CommandType
        {
            private readonly string displayName;

            public CommandType(string localName, string displayName)
            {
                LocalName = localName;
                this.displayName = displayName;
            }

            /// <summary>
            /// The key compared against the literals script, query, singleRecordQuery and
            /// singleValueQuery throughout the editor, and the local name of the element
            /// CommandElementContents writes.
            /// </summary>
            public string LocalName
            {
                get;
                private set;
            }


            public override string ToString()
            {
                return displayName;
            }
        }

        /// <summary>
        /// Supplies the database type, XML namespace, parameter prefix and ParseTask used across
        /// the editor; in design mode the constructor returns before assigning it, so it stays null
        /// there.
        /// </summary>
        private readonly DatabaseConnector connector;
        /// <summary>
        /// Built in the constructor rather than in InitializeComponent, so it is null in design
        /// mode.
        /// </summary>
        private readonly Scintilla scintilla;
        /// <summary>
        /// Starts as an empty config and is replaced in Bind by the parsed step, with the previous
        /// value passed to ParseTaskConfig as its third argument.
        /// </summary>
        private DatabaseTaskConfig TaskConfig { get; set; }
        /// <summary>
        /// Typing this character opens parameter completion in the editor.
        /// </summary>
        public char ParameterPrefix { get { return connector.ParameterPrefix; } }
        /// <summary>
        /// Holds the sorted errors of the last validation that found any. ValidateSql sets it to
        /// null at the start of each run, and the current, next, toggle and total methods treat
        /// null as having no errors.
        /// </summary>
        private DatabaseValidationErrorHandler databaseValidationErrorHandler;
        /// <summary>
        /// Read only inside ValidateSql, which replaces it on every run with one made for the
        /// connector's current database type.
        /// </summary>
        private IDatabaseCommandSqlUtils databaseCommandSqlValidator;
        /// <summary>
        /// Set when the user closes the warning bar, and cleared by each validation that finds
        /// errors.
        /// </summary>
        private bool userClosedSqlErrorBar;

        /// <summary>
        /// Owns the designer's toolTip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds only CommandType items. SelectedIndex -1 means no type is chosen, which
        /// CommandElementContents, RootOutputType and the validate button each check before
        /// casting.
        /// </summary>
        private ExtendedComboBox commandTypeComboBox;
        private CheckBox defaultValueCheckbox;
        private TextBox defaultValueTextBox;
        private Label connectorTypeLabel;
        private Panel scintillaPanel;
        private Label iteratorLabel;
        /// <summary>
        /// Index 0 is the &lt;None&gt; entry; every other item is a table variable name added by
        /// Bind.
        /// </summary>
        private ComboBox iteratorComboBox;
        /// <summary>
        /// Anchored to the bottom directly below scintillaPanel; its Top and Bottom decide the
        /// editor's height in SetErrorPanelVisible.
        /// </summary>
        private ColoredPanel sqlWarningPanel;
        private Button closeSqlWarningPanelButton;
        private Button showNextSqlWarningButton;
        private Label sqlWarningLabel;
        private Button showPreviousSqlWarningButton;
        private ToolTip toolTip;
        /// <summary>
        /// Holds either a variable usage or a literal; CommandElementContents writes whichever one
        /// is set.
        /// </summary>
        private VariableOrLiteralControl runAsField;
        private Label runAsLabel;
        private Button validateSqlButton;

        /// <summary>
        /// Builds and configures the Scintilla editor in code after the designer controls exist,
        /// then hooks the extra acceptability handler onto the command type combo box.
        /// </summary>
        public DatabaseCommandEditor(DatabaseConnector connector)
        {
            InitializeComponent();

            // In the designer the connector-dependent setup is skipped, which leaves scintilla
            // null.
            if (DesignMode)
            {
                return;
            }

            this.connector = connector;
            TaskConfig = new DatabaseTaskConfig();

            scintilla = new Scintilla();
            scintilla.BeginInit();
            scintilla.BackColor = SystemColors.ControlLight;
            // Points the ConfigurationManager at the Styles location; the Language it applies is
            // set later, in commandTypeComboBox_SelectedIndexChanged.
            scintilla.ConfigurationManager.CustomLocation = "Styles";
            // The editor stays disabled and greyed until a command type is chosen, which enables
            // it.
            scintilla.Enabled = false;
            // Docked to fill scintillaPanel, so the editor's height is whatever height
            // SetErrorPanelVisible gives that panel.
            scintilla.Dock = DockStyle.Fill;
            scintilla.TextChanged += scintilla_TextChanged;
            scintilla.KeyUp += scintilla_KeyUp;
            scintilla.KeyPress += Scintilla_KeyPress;
            scintilla.EndInit();
            scintilla.SelectionChanged += scintilla_SelectionChanged;


            scintilla.Indentation.ShowGuides = true;

            // Indenting
            scintilla.Indentation.IndentWidth = 4;
            scintilla.Indentation.TabIndents = true;
            scintilla.Indentation.UseTabs = false;
            scintilla.Indentation.SmartIndentType = SmartIndent.Simple;

            // Configure the indicator style used to mark errors
            scintilla.Indicators[0].Style = IndicatorStyle.RoundBox;

            // Configure the line margin
            scintilla.Margins[0].Type = MarginType.Number;
            // 23 is the width for two digits, the same result UpdateScintillaLineNumberMarginWidth
            // gives for fewer than 100 lines.
            scintilla.Margins[0].Width = 23;

            // Autocompletion
            scintilla.AutoComplete.IsCaseSensitive = false;

            scintillaPanel.Controls.Add(scintilla);

            // This is in addition to the designer's handler, so the host hears about acceptability
            // on every type change.
            commandTypeComboBox.SelectedIndexChanged += (e, m) =>
            {
                OnAcceptableChanged();
            };

            // Focus returns false while the control cannot yet take focus, and OnCreateControl
            // calls it again once the control has been created.
            scintilla.Focus();
        }

        /// <summary>
        /// Loads a saved step, or a new one when the element is null, into the controls.
        /// variableSpace is stored first because setting iteratorComboBox.SelectedIndex and
        /// commandTypeComboBox.SelectedItem raises their SelectedIndexChanged handlers, which
        /// rebuild the autocomplete lists from it. The command type is selected after the code is
        /// loaded, so that handler's Colorize call restyles the loaded text.
        /// </summary>
        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            this.variableSpace = variableSpace;

            TaskConfig = DatabaseConnectorTask.ParseTaskConfig(commandElementOrNull, connector.Namespace, TaskConfig);

            // Index 0 is reserved for "<None>", and IsIteratorSelected relies on every real
            // iterator having an index above 0.
            iteratorComboBox.Items.Add("<None>");
            // On a fresh combo box this moves the index from -1 to 0 and raises
            // iteratorComboBox_SelectedIndexChanged_1.
            iteratorComboBox.SelectedIndex = 0;

            // Only table variables can drive an iterator.
            iteratorComboBox.Items.AddRange(variableSpace.OfType<TableVariable>().Select(v => (object)v.Name).ToArray());

            // Cleared before refilling, so the offered types depend only on the connector's
            // database type.
            commandTypeComboBox.Items.Clear();
            switch (connector.DatabaseType)
            {
                case DatabaseType.IBMDB2iSeries:
                case DatabaseType.IBMDB2:
                    // DB2 (iSeries and LUW) is never offered the script type.
                    foreach (var t in commandTypeLocalNames.Where(t => t.LocalName != "script"))
                    {
                        commandTypeComboBox.Items.Add(t);
                    }
                    break;
                default:
                    foreach (var t in commandTypeLocalNames)
                    {
                        commandTypeComboBox.Items.Add(t);
                    }
                    break;
            }

            // Only IFS and IFS10 show the run-as controls. Other types keep the designer's hidden
            // state, though CommandElementContents still writes the runAs attribute from the
            // field.
            if (connector.DatabaseType == DatabaseType.IFS || connector.DatabaseType == DatabaseType.IFS10)
            {
                runAsLabel.Visible = true;
                runAsField.Visible = true;
            }

            // A run-as value wrapped in braces is a variable reference and anything else is a
            // literal, mirroring how CommandElementContents writes it. For example, "{userID}"
            // binds the variable userID, and "{}" binds an empty reference.
            if (TaskConfig.RunAs.StartsWith("{"))
            {
                var varRefString = TaskConfig.RunAs.TrimStart('{').TrimEnd('}');
                // A whitespace-only name counts as empty, so "{ }" also binds no variable:
                // trimming the braces leaves " ", which IsNullOrWhiteSpace rejects.
                var varRef = !string.IsNullOrWhiteSpace(varRefString) ? VariableUsage.Simple(varRefString) : null;

                runAsField.BindVariableReference(this.variableSpace, varRef);
            }
            else
            {
                runAsField.BindLiteral(this.variableSpace, TaskConfig.RunAs);
            }

            // Setting Text raises TextChanged, which announces acceptability and output type. The
            // margin is then sized for the loaded line count, for example 4 digits and 43 pixels
            // for 1200 lines.
            scintilla.Text = TaskConfig.Code;
            UpdateScintillaLineNumberMarginWidth(scintilla);

            // The checkbox state is restored here, but UpdateDefaultValueControlsEnabled keeps
            // both controls disabled unless the type is singleValueQuery.
            defaultValueCheckbox.Checked = TaskConfig.DefaultValueCbChecked;
            defaultValueTextBox.Text = TaskConfig.DefaultValue;

            // A saved iterator that no longer names a table variable in this variable space is
            // dropped, which leaves <None> selected.
            if (!string.IsNullOrWhiteSpace(TaskConfig.Iterator) && iteratorComboBox.Items.Contains(TaskConfig.Iterator))
            {
                iteratorComboBox.SelectedItem = TaskConfig.Iterator;
            }

            // A saved element selects the type whose LocalName equals the element's local name. A
            // name that is not in commandTypeLocalNames gives null, and no type is selected.
            if (commandElementOrNull != null)
            {
                // The element's local name is the command type key, the same name
                // CommandElementContents writes.
                commandTypeComboBox.SelectedItem = commandTypeLocalNames.FirstOrDefault(t => t.LocalName == commandElementOrNull.Name.LocalName);
            }
            else
            {
                // A new step starts with the first listed type, which is script, or query for
                // Snowflake and Db2.
                commandTypeComboBox.SelectedIndex = 0;
            }

            // Called again so the lists reflect the final iterator and type, even when neither
            // selection changed and raised its handler.
            RefreshAutoCompleteList(variableSpace);


            OnAcceptableChanged();
            UpdateControlLocations();
            // After each bind, the help context is reset to an empty string.
            if (HelpContextChanged != null)
            {
                this.HelpContextChanged(this, string.Empty);
            }
        }

        /// <summary>
        /// Built lazily from the live controls on each enumeration, yielding at most one element.
        /// For example, a single-value query with the default box ticked, the text 0 and the
        /// literal run-as value app gives singleValueQuery with defaultValue="0" and runAs="app"
        /// and a code child holding the SQL as CDATA. The elements are in the connector's
        /// namespace, and the attributes are unqualified.
        /// </summary>
        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                // With no command type chosen, the step produces no elements at all.
                if (commandTypeComboBox.SelectedIndex == -1)
                {
                    yield break;
                }

                XNamespace ns = connector.Namespace;
                // The code goes into CDATA so SQL characters such as < and & need no escaping.
                var dc = new XElement(ns + ((CommandType)commandTypeComboBox.SelectedItem).LocalName,
                    new XElement(ns + "code", new XCData(scintilla.Text)));
                if (defaultValueCheckbox.Checked)
                {
                    dc.Add(new XAttribute("defaultValue", defaultValueTextBox.Text));
                }
                // The iterator is stored only for scripts, even if one is still selected in the
                // hidden combo box.
                if (iteratorComboBox.SelectedIndex > 0 && ((CommandType)commandTypeComboBox.SelectedItem).LocalName == "script")
                {
                    dc.Add(new XAttribute("iterator", iteratorComboBox.SelectedItem.ToString()));
                }
                // A variable usage is stored wrapped in braces, the form that Bind recognises when
                // reading it back.
                var credentialsUserName = runAsField.IsVariableUsage ? "{" + (runAsField.VariableUsage)?.ToString() + "}" : runAsField.Literal;
                dc.Add(new XAttribute("runAs", credentialsUserName));
                yield return dc;
            }
        }

        /// <summary>
        /// False only for scripts; all three query types count as reversible.
        /// </summary>
        public bool IsReversible => ((CommandType)commandTypeComboBox.SelectedItem).LocalName != "script";


        public bool IsTrigger => false;


        /// <summary>
        /// Maps straight onto Scintilla's read-only flag; the other controls are not affected.
        /// </summary>
        public bool IsEditable
        {
            get { return !scintilla.IsReadOnly; }
            set { scintilla.IsReadOnly = !value; }
        }

        public Control Control => this;


        /// <summary>
        /// Any text counts as acceptable, including whitespace alone.
        /// </summary>
        public bool IsAcceptable => scintilla.TextLength > 0;


        public event EventHandler<EventArgs> AcceptableChanged;
        /// <summary>
        /// Raised with null event args, so handlers get no EventArgs instance.
        /// </summary>
        protected void OnAcceptableChanged()
        {
            if (this.AcceptableChanged != null)
            {
                this.AcceptableChanged(this, null);
            }
        }


        /// <summary>
        /// Rebuilds both lists from scratch on each call, so a change of iterator or type leaves no
        /// names from the previous selection. It is called from Bind, from each type change and
        /// from each iterator change.
        /// </summary>
        private void RefreshAutoCompleteList(IVariableSpace variableSpace)
        {
            paramAutoCompleteList.Clear();
            flowVariableAutoCompleteList.Clear();

            if (variableSpace == null)
            {
                return;
            }

            // This copy lets iterator row members be appended below without touching the variable
            // space.
            var allVariables = variableSpace.ToList();

            // Flow-variable completion is built before the iterator members are added, so it never
            // offers them. Parameter completion does.
            flowVariableAutoCompleteList.AddRange(GetAutoCompleteList(allVariables));

            // Sorting ordinally after the culture-aware OrderBy in GetAutoCompleteList makes the
            // final order follow character codes: "B" now comes before "a", although OrderBy
            // placed "a" first.
            flowVariableAutoCompleteList.Sort(StringComparer.Ordinal);

            // Case for loop context
            if (IsIteratorSelected && variableSpace.ContainsTableVariable(SelectedIterator))
            {
                var recordVariable = variableSpace.GetTableVariable(SelectedIterator);
                allVariables.AddRange(recordVariable.Members.Values);
            }


            paramAutoCompleteList.AddRange(GetAutoCompleteList(allVariables));

            paramAutoCompleteList.Sort(StringComparer.Ordinal);
        }

        /// <summary>
        /// Simple variables contribute their ToString text, and records contribute their flattened
        /// member paths. Table variables and any other kinds contribute nothing directly.
        /// </summary>
        private static IOrderedEnumerable<string> GetAutoCompleteList(IEnumerable<WorkflowVariable> variables)
        {
            // Only simple and record variables are offered, and records are flattened into
            // name__member entries. For example, record cust with simple member id and record
            // member addr holding zip yields "cust__id" and "cust__addr__zip".
            return variables
                    .Where(v => v is SimpleVariable || v is RecordVariable)
                    .SelectMany(v =>
                        (v is SimpleVariable)
                        ? (Enumerable.Repeat(v.ToString(), 1))
                        : (GetRecordMembers((RecordVariable)v))
                    )
                    .OrderBy(s => s);
        }

        /// <summary>
        /// Recurses depth first, prefixing each level with the enclosing record's name and a double
        /// underscore. Members that are neither simple nor record variables are skipped. The result
        /// keeps the order in which Members is enumerated, and the callers sort it.
        /// </summary>
        private static IEnumerable<string> GetRecordMembers(RecordVariable r)
        {
            List<string> names = new List<string>();

            foreach (var member in r.Members)
            {
                if (member.Value is SimpleVariable)
                {
                    names.Add(r.Name + "__" + member.Key);
                }

                // Nested records with no members add nothing.
                if (member.Value is RecordVariable recordMember && recordMember.Members.Count > 0)
                {
                    names.AddRange(
                        GetRecordMembers(recordMember)
                            .Select(innerRecord => r.Name + "__" + innerRecord)
                    );
                }
            }

            return names;
        }


        /// <summary>
        /// Every DatabaseType the editor can be opened for must map to a lexer here, because this
        /// runs on every command type change and throws otherwise.
        /// </summary>
        private static string GetLexerLanguage(DatabaseType databaseType)
        {
            switch (databaseType)
            {
                case DatabaseType.OracleDatabaseManaged:
                case DatabaseType.OracleDatabase:
                case DatabaseType.IFS:
                case DatabaseType.IFS10:
                    return "plsql";

                case DatabaseType.MicrosoftSqlServer:
                    return "mssql";

                case DatabaseType.MySql:
                case DatabaseType.IBMDB2iSeries:
                case DatabaseType.IBMDB2:
                    return "sql";

                default:
                    throw new ArgumentException(string.Format("Unknown database type '{0}'", databaseType));
            }
        }

        /// <summary>
        /// Runs on each change of command type, including the first selection made by Bind, and is
        /// what first enables the editor.
        /// </summary>
        private void commandTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            scintilla.Enabled = true;
            // Replaces the ControlLight background set in the constructor, so the active editor
            // looks different from the disabled one.
            scintilla.BackColor = Color.FromKnownColor(KnownColor.Window);

            UpdateDefaultValueControlsEnabled();

            // The lexer comes from the database type alone; Colorize then restyles the existing
            // text with it.
            scintilla.ConfigurationManager.Language = GetLexerLanguage(connector.DatabaseType);
            scintilla.Lexing.Colorize();

            // Iterators apply only to scripts, so the iterator controls are hidden for query
            // types.
            iteratorComboBox.Visible = iteratorLabel.Visible = ((CommandType)commandTypeComboBox.SelectedItem).LocalName == "script";

            // Rebuilt because the iterator's row members join the parameter list only while script
            // is selected.
            RefreshAutoCompleteList(variableSpace);

            // Raised because RootOutputType is derived from the selected type.
            if (this.RootOutputTypeChanged != null)
            {
                this.RootOutputTypeChanged(this, null);
            }
        }

        /// <summary>
        /// Called from Load and from each command type change. The text box needs both the right
        /// type and a ticked checkbox; for example, switching from singleValueQuery to query
        /// disables both controls but leaves Checked as it was.
        /// </summary>
        private void UpdateDefaultValueControlsEnabled()
        {
            // Null-conditional because Load can run this before any command type is selected. The
            // default value applies only to single-value queries.
            var enabled = ((CommandType)commandTypeComboBox?.SelectedItem)?.LocalName == "singleValueQuery";
            defaultValueCheckbox.Enabled = enabled;
            defaultValueTextBox.Enabled = enabled && defaultValueCheckbox.Checked;
        }


        private void defaultValueCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // This does not recheck the command type, because the checkbox can only be ticked
            // while it is enabled for single-value queries.
            defaultValueTextBox.Enabled = defaultValueCheckbox.Checked;
        }


        /// <summary>
        /// Runs when the control loads. It sets the default-value enable state, shows the display
        /// text for the database type from DatabaseTypeLiterals, and attaches a separate tooltip to
        /// the run-as label.
        /// </summary>
        private void DatabaseCommandEditor_Load(object sender, EventArgs e)
        {
            UpdateDefaultValueControlsEnabled();

            connectorTypeLabel.Text = DatabaseConnector.DatabaseTypeLiterals[connector.DatabaseType];


            // The delays are in milliseconds: the tip stays up for 15 seconds, appears after 1
            // second and takes 0.4 seconds to reappear when the pointer moves between controls.
            // ShowAlways lets it appear even when the parent form is inactive.
            ToolTip runAsToolTip = new ToolTip
            {
                AutoPopDelay = 15000,
                InitialDelay = 1000,
                ReshowDelay = 400,
                ShowAlways = true
            };


            var runAsToolTipText =
                "Run as User:" + Environment.NewLine + Environment.NewLine +
                 "Overrides the \"Run as Flow User\" environment connector setting." + Environment.NewLine + Environment.NewLine +
                 "The SQL code in this block will be run as a database user with then name you specify here." + Environment.NewLine + Environment.NewLine +
                 "Select the \"userID\" environment variable to use the user id of the user executing the workflow.";

            runAsToolTip.SetToolTip(runAsLabel, runAsToolTipText);
        }

        private void UpdateScintillaLineNumberMarginWidth(Scintilla editor)
        {
            // At least two digits are reserved, at 10 pixels each plus 3. For example, 150 lines
            // gives 3 digits and a width of 33.
            var spaceNumber = Math.Max(editor.Lines.Count.ToString().Length, 2);
            editor.Margins[0].Width = (spaceNumber * 10) + 3;

        }

        /// <summary>
        /// Acts only on the parameter prefix or '{'; when ParameterPrefix is itself '{', the
        /// parameter branch takes the key. e.Handled is not set, so the typed character still goes
        /// into the text.
        /// </summary>
        private void Scintilla_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != connector.ParameterPrefix && e.KeyChar != '{')
            {
                return;
            }

            if (e.KeyChar == connector.ParameterPrefix)
            {
                // The list shows at most 20 rows.
                scintilla.AutoComplete.MaxHeight = Math.Min(20, paramAutoCompleteList.Count);

                // A list that is already open is left alone, so typing the prefix again while
                // completing does not restart it.
                if (scintilla.AutoComplete.IsActive == false && paramAutoCompleteList != null && paramAutoCompleteList.Count > 0)
                {
                    // A typed length of 1 counts the prefix character as already entered, so every
                    // entry carries the prefix.
                    scintilla.AutoComplete.Show(1, paramAutoCompleteList.Select(v => connector.ParameterPrefix + v));
                }
                else
                {
                    return;
                }
            }
            else
            {
                // For example, variable total is offered as {total}, so the '{' just typed already
                // matches the first character of every entry.
                scintilla.AutoComplete.MaxHeight = Math.Min(20, flowVariableAutoCompleteList.Count);
                // With no stop characters, nothing the user types closes the flow-variable list
                // early.
                scintilla.AutoComplete.StopCharacters = "";

                if (scintilla.AutoComplete.IsActive == false && flowVariableAutoCompleteList != null && flowVariableAutoCompleteList.Count > 0)
                {
                    scintilla.AutoComplete.Show(1, flowVariableAutoCompleteList.Select(v => "{" + v + "}"));
                }
            }
        }

        /// <summary>
        /// Acceptability is announced again on every key release, in addition to TextChanged, so
        /// the host also hears about keys that leave the text unchanged.
        /// </summary>
        private void scintilla_KeyUp(object sender, KeyEventArgs e)
        {
            // Only keys that can change the line count trigger a margin resize.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Return || e.KeyCode == Keys.Delete)
            {
                UpdateScintillaLineNumberMarginWidth(scintilla);
            }

            OnAcceptableChanged();
        }

        /// <summary>
        /// Each caret move shows the error under the caret without moving focus, or the warning
        /// count when there is none, and refreshes the navigation buttons.
        /// </summary>
        private void scintilla_SelectionChanged(object sender, EventArgs e)
        {
            // Once the user has closed the warning bar, caret moves leave it closed until the next
            // validation.
            if (!userClosedSqlErrorBar)
            {
                PrintCurrentSqlValidationError(false);
                ToggleNextPrevErrorButtons();
            }
        }

        /// <summary>
        /// Focuses the editor once the control has been created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            scintilla.Focus();
        }

        /// <summary>
        /// Any edit can change acceptability and, for scripts, the output type, because
        /// RootOutputType searches the text for output markers.
        /// </summary>
        void scintilla_TextChanged(object sender, EventArgs e)
        {
            OnAcceptableChanged();

            if (this.RootOutputTypeChanged != null)
            {
                this.RootOutputTypeChanged(this, null);
            }
        }


        /// <summary>
        /// Derived on demand from the type and, for scripts, from the text and the iterator; hosts
        /// re-read it after RootOutputTypeChanged. The marker search is ordinal and case-sensitive,
        /// so ":OUT_x" does not count, while a marker inside a comment or a string literal does.
        /// For example, "select 1 into :out_total from dual" with an iterator selected gives
        /// RecordRelation.
        /// </summary>
        public FlowConnectorOutputType RootOutputType
        {
            get
            {
                if (commandTypeComboBox.SelectedIndex == -1)
                {
                    // With no type selected, the step reports Boolean.
                    return FlowConnectorOutputType.Boolean;
                }

                switch (((CommandType)commandTypeComboBox.SelectedItem).LocalName)
                {
                    case "script":
                        // Script output parameters are recognised by the ":out_" or "@out_"
                        // prefix. Such a script yields one record, or a relation when it runs per
                        // iterator row.
                        if (scintilla.Text.Contains(":out_") ||
                            scintilla.Text.Contains("@out_"))
                        {
                            return IsIteratorSelected ? FlowConnectorOutputType.RecordRelation : FlowConnectorOutputType.Record;
                        }

                        return FlowConnectorOutputType.None;

                    case "query":
                        return FlowConnectorOutputType.RecordRelation;

                    case "singleRecordQuery":
                        return FlowConnectorOutputType.Record;

                    case "singleValueQuery":
                        return FlowConnectorOutputType.Boolean;

                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        /// <summary>
        /// If iteratorComboBox is null, the lifted &gt; comparison reads as false. Requiring script
        /// means an iterator still selected under a query type does not count.
        /// </summary>
        private bool IsIteratorSelected => iteratorComboBox?.SelectedIndex > 0
         && ((CommandType)commandTypeComboBox?.SelectedItem)?.LocalName == "script";

        /// <summary>
        /// Null when nothing is selected; the &lt;None&gt; entry comes back as a string, so callers
        /// check IsIteratorSelected first.
        /// </summary>
        private string SelectedIterator => iteratorComboBox.SelectedItem as string;
        public event EventHandler<string> HelpContextChanged;


        /// <summary>
        /// Both the parameter list and a script's output type depend on the iterator. For example,
        /// choosing a table for a script with :out_ markers turns Record into RecordRelation.
        /// </summary>
        private void iteratorComboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            RefreshAutoCompleteList(variableSpace);

            if (this.RootOutputTypeChanged != null)
            {
                this.RootOutputTypeChanged(this, null);
            }
        }


        /// <summary>
        /// Decides from the selected type whether aliases are checked, then hands the text to
        /// ValidateSql. With no type selected, nothing happens.
        /// </summary>
        private void validateSqlButton_Click(object sender, EventArgs e)
        {
            // string.ToString with a format provider returns the same string, so this is the
            // current editor text.
            var scriptText = scintilla.Text.ToString(CultureInfo.InvariantCulture);

            if (commandTypeComboBox.SelectedIndex == -1)
            {
                return;
            }

            switch (((CommandType)commandTypeComboBox.SelectedItem).LocalName)
            {
                case "script":
                    // Aliases are checked only where the SQL returns columns: scripts with output
                    // parameters and the multi-record and single-record queries.
                    if (scintilla.Text.Contains(":out_") ||
                        scintilla.Text.Contains("@out_"))
                    {
                        ValidateSql(scriptText, true);
                    }
                    else
                    {
                        ValidateSql(scriptText, false);
                    }

                    return;
                case "query":
                    ValidateSql(scriptText, true);
                    return;
                case "singleRecordQuery":
                    ValidateSql(scriptText, true);
                    return;

                case "singleValueQuery":
                    ValidateSql(scriptText, false);
                    return;

                default:
                    throw new InvalidOperationException();
            }
        }

        private void SetErrorPanelVisible(bool visible)
        {
            if (visible)
            {
                // The editor shrinks to end where the warning panel begins. With the designer
                // layout, the height is 305 - 59 = 246 when the panel is visible and 329 - 59 =
                // 270 when hidden.
                scintillaPanel.Height = (sqlWarningPanel.Top - scintillaPanel.Top);
            }
            else
            {
                scintillaPanel.Height = sqlWarningPanel.Bottom - scintillaPanel.Top;
            }

            sqlWarningPanel.Visible = visible;
        }

        /// <summary>
        /// Runs a whole validation pass. It builds a validator, optionally rewrites the SQL with
        /// aliases and collects unknown-variable, validator, prohibited and inadvisable errors. It
        /// then writes the validated SQL back into the editor and shows, stores and marks the
        /// errors. The unknown-variable, prohibited and inadvisable searches all run on the editor
        /// text before that text is replaced.
        /// </summary>
        private void ValidateSql(string sqlToValidate, bool checkAliases)
        {
            // The previous result is dropped first, so navigation never walks stale errors when
            // this run finds none.
            databaseValidationErrorHandler = null;
            databaseCommandSqlValidator = new DatabaseCommandSqlValidatorFactory().CreateUtils(connector.DatabaseType);

            // Hidden first, and SetErrorPanelVisible below decides the final state, so a run that
            // finds nothing leaves the bar closed.
            sqlWarningPanel.Visible = false;
            var sqlWithAlias = string.Empty;
            if (checkAliases)
            {
                sqlWithAlias = databaseCommandSqlValidator.GenerateAliases(sqlToValidate, true);
            }
            // Falls back to the original text when no alias pass ran or the alias pass returned
            // empty or whitespace.
            var validatableSql = string.IsNullOrWhiteSpace(sqlWithAlias) ? sqlToValidate : sqlWithAlias;

            var sqlValidationErrors = new List<DataBaseCommandSqlValidationError>();

            // This builds the step from the current editor state and needs a command type
            // selected. With none, CommandElementContents is empty and First throws.
            var unknownVarErrors = connector.ParseTask(CommandElementContents.First()).FindErrors(variableSpace).OfType<UnknownVariableTaskConfigurationError>();
            foreach (var unknownVar in unknownVarErrors)
            {
                // Line and column are both 1-based, to match the validator's errors. For example,
                // a match at position 27 on a line that starts at position 20 gives column 8. The
                // offset of 0 and the empty column name mean MarkErrors skips these, so they are
                // listed but not underlined.
                sqlValidationErrors.AddRange(scintilla.FindReplace.FindAll(new Range(0, scintilla.TextLength, scintilla), connector.ParameterPrefix + unknownVar.VariableName).Select(m => new DataBaseCommandSqlValidationError(m.StartingLine.Number + 1, (m.Start - m.StartingLine.StartPosition + 1), 0, "Unknown variable " + unknownVar.VariableName, "", SqlValidationErrorType.Unspecified)));
            }

            // Sorting by line, then column, gives the error handler the reading order it uses for
            // next and previous navigation.
            var errors = databaseCommandSqlValidator
                .ValidateSql(validatableSql, checkAliases, true)
                .Union(sqlValidationErrors)
                .Union(GetProhibitedSqlCodeErrors())
                .Union(GetInadvisableSqlCodeErrors())
                .OrderBy(sqlValidationError => sqlValidationError.Line)
                .ThenBy(sqlValidationError => sqlValidationError.Column)
                .ToList();

            // Replacing the editor text with the validated SQL keeps any aliases generated above
            // in the user's code. It also raises TextChanged, so acceptability and the root output
            // type are re-announced.
            scintilla.Text = validatableSql;

            // Resizes the editor and shows or hides the bar together; the label text comes later,
            // from PrintCurrentSqlValidationError or ShowTotalErrors.
            SetErrorPanelVisible(errors.Any());

            if (!errors.Any())
            {
                return;
            }

            // A fresh validation lifts the user's earlier dismissal, so caret moves show warnings
            // again.
            userClosedSqlErrorBar = false;
            // The handler keeps the sorted list and answers the current, next and previous lookups
            // by 1-based line and column.
            databaseValidationErrorHandler = new DatabaseValidationErrorHandler(errors);

            // If an error sits at the caret, it is shown and focused; otherwise the bar shows the
            // total count.
            PrintCurrentSqlValidationError(true);

            // Marking runs after the text replacement, so the indicators are set on the editor's
            // final text.
            MarkErrors(errors);
        }

        /// <summary>
        /// Lists every occurrence of the three method names as prohibited, and returns an empty
        /// list for other database types. Matching finds substrings, so a call to reset_fnd_user_
        /// also contains set_fnd_user_ two characters in and yields a second warning at that
        /// column.
        /// </summary>
        private List<DataBaseCommandSqlValidationError> GetProhibitedSqlCodeErrors()
        {
            var sqlErrors = new List<DataBaseCommandSqlValidationError>();

            if (connector.DatabaseType == DatabaseType.IFS || connector.DatabaseType == DatabaseType.IFS10)
            {
                var additionalEboMethods = new List<string>() { "set_fnd_user_", "reset_fnd_user_", "impersonate_fnd_user_" };
                foreach (var methodName in additionalEboMethods)
                {
                    // An offset of -1 tells MarkErrors to work out the start from the line and
                    // column instead of using an absolute position.
                    sqlErrors.AddRange(scintilla.FindReplace.FindAll(new Range(0, scintilla.TextLength, scintilla), methodName).Select(m => new DataBaseCommandSqlValidationError(m.StartingLine.Number + 1, (m.Start - m.StartingLine.StartPosition + 1), -1, "Prohibited Method Usage: " + methodName, methodName, SqlValidationErrorType.ProhibitedSqlCodeUsed)));
                }
            }

            return sqlErrors;
        }

        /// <summary>
        /// Uses the same search for the two listed API names, tagged as InadvisableSqlCodeUsed.
        /// Each match carries the API name, so MarkErrors underlines its full length, for example
        /// 20 characters for fnd_session_util_api.
        /// </summary>
        private List<DataBaseCommandSqlValidationError> GetInadvisableSqlCodeErrors()
        {
            var sqlErrors = new List<DataBaseCommandSqlValidationError>();

            if (connector.DatabaseType == DatabaseType.IFS || connector.DatabaseType == DatabaseType.IFS10)
            {
                var inadvisableApis = new List<string>() { "fnd_session_util_api", "fnd_session_api" };
                foreach (var apiName in inadvisableApis)
                {
                    sqlErrors.AddRange(scintilla.FindReplace.FindAll(new Range(0, scintilla.TextLength, scintilla), apiName).Select(m => new DataBaseCommandSqlValidationError(m.StartingLine.Number + 1, (m.Start - m.StartingLine.StartPosition + 1), -1, "Inadvisable API Usage: " + apiName, apiName, SqlValidationErrorType.InadvisableSqlCodeUsed)));
                }
            }

            return sqlErrors;
        }

        /// <summary>
        /// Shows the bar with the count, for example "4 warning(s)", when no single error sits at
        /// the caret. With no stored errors it returns and leaves the bar as it was.
        /// </summary>
        private void ShowTotalErrors()
        {
            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
            {
                return;
            }

            sqlWarningPanel.Visible = true;
            sqlWarningLabel.Text = string.Format("{0} warning(s)", databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Count);
        }

        private void MarkErrors(IEnumerable<DataBaseCommandSqlValidationError> errors)
        {
            foreach (var error in errors.Where(e => !string.IsNullOrWhiteSpace(e.InvalidColoumnName)))
            {
                var invalidColoumnStartingIndex = error.Offset;

                // A non-negative Offset is taken as an absolute text position. Only -1 falls back
                // to line and column, which moves the caret as a side effect.
                if (invalidColoumnStartingIndex == -1)
                {
                    int line = error.Line - 1;
                    int coloumn = error.Column - 1;
                    scintilla.GoTo.Line(line);

                    // GoTo.Line leaves the caret at the start of the line, so adding the 0-based
                    // column gives the absolute position of the error.
                    invalidColoumnStartingIndex = scintilla.Caret.Position + coloumn;
                }

                var invalidColoumnEndingIndex = invalidColoumnStartingIndex + error.InvalidColoumnName.Length;


                var invalidColoumnRange = scintilla.GetRange(invalidColoumnStartingIndex, invalidColoumnEndingIndex);
                // Indicator 0 was styled as RoundBox in the constructor, and here it is only
                // recoloured.
                scintilla.Indicators[0].Color = Color.Red;
                invalidColoumnRange.SetIndicator(0, 1);
            }
        }

        /// <summary>
        /// Shows the error at the caret if the handler reports one, or the total count otherwise.
        /// Before the first validation that finds errors, it does nothing.
        /// </summary>
        private void PrintCurrentSqlValidationError(bool shouldFocus)
        {
            if (databaseValidationErrorHandler == null)
            {
                return;
            }

            var currentColumnWhereCaretIs = scintilla.GetColumn(scintilla.CurrentPos);
            var currentLineWhereCaretIs = scintilla.Caret.LineNumber;
            // The error handler works with 1-based lines and columns, while Scintilla reports
            // 0-based ones, hence the +1 on both.
            var currentSqlValidationError = databaseValidationErrorHandler.GetCurrentFrom(currentLineWhereCaretIs + 1,
                currentColumnWhereCaretIs + 1);

            if (currentSqlValidationError != null)
            {
                PrintSqlError(currentSqlValidationError, shouldFocus);
                ToggleNextPrevErrorButtons();
            }
            else
            {
                ShowTotalErrors();
            }
        }

        /// <summary>
        /// Moves to the error before the caret, shows it with focus and refreshes the buttons;
        /// PrintSqlError ignores a null result.
        /// </summary>
        private void PrintPreviousSqlValidationError()
        {
            var currentColumnWhereCaretIs = scintilla.GetColumn(scintilla.CurrentPos);
            var currentLineWhereCaretIs = scintilla.Caret.LineNumber;
            var prevErrorFrom = databaseValidationErrorHandler.GetPreviousFrom(currentLineWhereCaretIs + 1,
                currentColumnWhereCaretIs - 1);

            PrintSqlError(prevErrorFrom, true);
            ToggleNextPrevErrorButtons();
        }

        /// <summary>
        /// Returns without a change when no errors are stored or none lies after the caret;
        /// otherwise it shows the next error and updates the buttons.
        /// </summary>
        private void PrintNextSqlValidationError(bool shouldFocus)
        {
            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
            {
                return;
            }

            var currentColumnWhereCaretIs = scintilla.GetColumn(scintilla.CurrentPos);
            var currentLineWhereCaretIs = scintilla.Caret.LineNumber;

            if (!databaseValidationErrorHandler.CanGetNextFrom(currentLineWhereCaretIs + 1,
                currentColumnWhereCaretIs + 1))
            {
                return;
            }

            PrintSqlError(
                databaseValidationErrorHandler.GetNextFrom(currentLineWhereCaretIs + 1, currentColumnWhereCaretIs + 1),
                shouldFocus);
            ToggleNextPrevErrorButtons();
        }

        private void ToggleNextPrevErrorButtons()
        {
            // Both buttons start disabled, so they stay off when there are no errors to move
            // between.
            showNextSqlWarningButton.Enabled = false;
            showPreviousSqlWarningButton.Enabled = false;

            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
            {
                return;
            }

            var currentPosition = scintilla.GetColumn(scintilla.CurrentPos);

            var currentLineWhereCaretIs = scintilla.Caret.LineNumber;

            if (databaseValidationErrorHandler.CanGetNextFrom(currentLineWhereCaretIs + 1, currentPosition + 1))
            {
                showNextSqlWarningButton.Enabled = true;
            }

            if (databaseValidationErrorHandler.CanGetPreviousFrom(currentLineWhereCaretIs + 1, currentPosition + 1))
            {
                showPreviousSqlWarningButton.Enabled = true;
            }
        }

        /// <summary>
        /// Sets only the panel's visibility and text: the editor's height stays as the last
        /// SetErrorPanelVisible call left it, and the caret moves only when shouldFocus is set.
        /// </summary>
        private void PrintSqlError(DataBaseCommandSqlValidationError currentSqlValidationError, bool shouldFocus)
        {
            if (currentSqlValidationError == null)
            {
                return;
            }

            sqlWarningPanel.Visible = true;

            sqlWarningLabel.Text = currentSqlValidationError.ErrorMessage;

            if (shouldFocus)
            {
                FocusOnError(currentSqlValidationError);
            }
        }

        private void FocusOnError(DataBaseCommandSqlValidationError currentSqlValidationError)
        {
            var currentLine = currentSqlValidationError.Line - 1;
            var coloumn = currentSqlValidationError.Column - 1;
            scintilla.GoTo.Line(currentLine);
            var caretPosition = scintilla.Caret.Position + coloumn;
            scintilla.GoTo.Position(caretPosition);
            scintilla.Focus();
        }

        /// <summary>
        /// The flag is set before the bar is hidden, so later caret moves in
        /// scintilla_SelectionChanged leave it closed.
        /// </summary>
        private void closeSqlErrorPanelButton_Click(object sender, EventArgs e)
        {
            userClosedSqlErrorBar = true;
            SetErrorPanelVisible(false);
        }

        private void showNextSqlErrorButton_Click(object sender, EventArgs e)
        {
            PrintNextSqlValidationError(true);
        }

        private void showPreviousSqlErrorButton_Click(object sender, EventArgs e)
        {
            PrintPreviousSqlValidationError();
        }

        /// <summary>
        /// Keeps the button and the run-as controls aligned whenever the iterator appears or
        /// disappears with a change of command type.
        /// </summary>
        private void iteratorComboBox_VisibleChanged(object sender, EventArgs e)
        {
            UpdateControlLocations();
        }

        /// <summary>
        /// With the designer sizes, a visible iterator's right edge at 313 puts the button at 318
        /// and the run-as controls at 347. With the iterator hidden, the button moves to 174 and
        /// the run-as controls to 203.
        /// </summary>
        private void UpdateControlLocations()
        {
            // The validate button follows the iterator when it is visible, or takes its place when
            // hidden, and the run-as controls always sit 5 pixels after the button.
            if (iteratorComboBox.Visible)
            {
                validateSqlButton.Left = iteratorComboBox.Right + 5;
                runAsField.Left = validateSqlButton.Right + 5;
                runAsLabel.Left = validateSqlButton.Right + 5;
            }
            else
            {
                validateSqlButton.Left = iteratorComboBox.Left;
                runAsField.Left = validateSqlButton.Right + 5;
                runAsLabel.Left = validateSqlButton.Right + 5;
            }
        }

        /// <summary>
        /// Disposes the designer components, which hold toolTip, before the base control disposes
        /// its child controls.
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
        /// Creates the designer controls and wires their events, except scintilla, which the
        /// constructor builds afterwards. The two unnamed labels are locals, reachable only through
        /// Controls. The warning panel starts hidden at y 305 with height 24, so its bottom at 329
        /// meets the bottom of scintillaPanel (59 + 270). The run-as controls start hidden, and the
        /// default-value controls start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.defaultValueCheckbox = new CheckBox();
            this.defaultValueTextBox = new TextBox();
            this.connectorTypeLabel = new Label();
            this.scintillaPanel = new Panel();
            this.iteratorLabel = new Label();
            this.iteratorComboBox = new ComboBox();
            this.validateSqlButton = new Button();
            this.toolTip = new ToolTip(this.components);
            this.sqlWarningLabel = new Label();
            this.sqlWarningPanel = new ColoredPanel();
            this.showPreviousSqlWarningButton = new Button();
            this.closeSqlWarningPanelButton = new Button();
            this.showNextSqlWarningButton = new Button();
            this.commandTypeComboBox = new ExtendedComboBox();
            this.runAsField = new VariableOrLiteralControl();
            this.runAsLabel = new Label();
            Label databaseLabel = new Label();
            Label callTypeLabel = new Label();
            this.sqlWarningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // databaseLabel
            // 
            databaseLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            databaseLabel.AutoSize = true;
            databaseLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            databaseLabel.Location = new Point(-3, 333);
            databaseLabel.Name = "label1";
            databaseLabel.Size = new Size(58, 13);
            databaseLabel.TabIndex = 0;
            databaseLabel.TabStop = false;
            databaseLabel.Text = "Database:";
            // 
            // callTypeLabel
            // 
            callTypeLabel.AutoSize = true;
            callTypeLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            callTypeLabel.Location = new Point(0, 8);
            callTypeLabel.Name = "label2";
            callTypeLabel.Size = new Size(103, 13);
            callTypeLabel.TabIndex = 0;
            callTypeLabel.TabStop = false;
            callTypeLabel.Text = "Database Call Type";
            // 
            // defaultValueCheckbox
            // 
            this.defaultValueCheckbox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.defaultValueCheckbox.AutoSize = true;
            this.defaultValueCheckbox.Enabled = false;
            this.defaultValueCheckbox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.defaultValueCheckbox.Location = new Point(558, 8);
            this.defaultValueCheckbox.Name = "defaultValueCheckbox";
            this.defaultValueCheckbox.Size = new Size(95, 17);
            this.defaultValueCheckbox.TabIndex = 4;
            this.defaultValueCheckbox.TabStop = true;
            this.defaultValueCheckbox.Text = "Default Value";
            this.defaultValueCheckbox.UseVisualStyleBackColor = true;
            this.defaultValueCheckbox.CheckedChanged += new EventHandler(this.defaultValueCheckbox_CheckedChanged);
            // 
            // defaultValueTextBox
            // 
            this.defaultValueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.defaultValueTextBox.Enabled = false;
            this.defaultValueTextBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.defaultValueTextBox.Location = new Point(557, 31);
            this.defaultValueTextBox.Name = "defaultValueTextBox";
            this.defaultValueTextBox.Size = new Size(113, 22);
            this.defaultValueTextBox.TabIndex = 5;
            this.defaultValueTextBox.TabStop = true;
            // 
            // connectorTypeLabel
            // 
            this.connectorTypeLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.connectorTypeLabel.BackColor = SystemColors.Control;
            this.connectorTypeLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.connectorTypeLabel.ForeColor = SystemColors.WindowText;
            this.connectorTypeLabel.Location = new Point(61, 333);
            this.connectorTypeLabel.Name = "connectorTypeLabel";
            this.connectorTypeLabel.Size = new Size(380, 13);
            this.connectorTypeLabel.TabIndex = 0;
            this.connectorTypeLabel.TabStop = false;
            this.connectorTypeLabel.Text = "connectorTypeLabel";
            // 
            // scintillaPanel
            // 
            this.scintillaPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.scintillaPanel.Location = new Point(0, 59);
            this.scintillaPanel.Name = "scintillaPanel";
            this.scintillaPanel.Size = new Size(670, 270);
            this.scintillaPanel.TabIndex = 0;
            this.scintillaPanel.TabStop = false;
            // 
            // iteratorLabel
            // 
            this.iteratorLabel.AutoSize = true;
            this.iteratorLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.iteratorLabel.Location = new Point(171, 8);
            this.iteratorLabel.Name = "iteratorLabel";
            this.iteratorLabel.Size = new Size(45, 13);
            this.iteratorLabel.TabIndex = 0;
            this.iteratorLabel.TabStop = false;
            this.iteratorLabel.Text = "Iterator";
            // 
            // iteratorComboBox
            // 
            this.iteratorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.iteratorComboBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.iteratorComboBox.FormattingEnabled = true;
            this.iteratorComboBox.Location = new Point(174, 31);
            this.iteratorComboBox.Name = "iteratorComboBox";
            this.iteratorComboBox.Size = new Size(139, 21);
            this.iteratorComboBox.TabIndex = 2;
            this.iteratorComboBox.TabStop = true;
            this.iteratorComboBox.SelectedIndexChanged += new EventHandler(this.iteratorComboBox_SelectedIndexChanged_1);
            this.iteratorComboBox.VisibleChanged += new EventHandler(this.iteratorComboBox_VisibleChanged);
            // 
            // validateSqlButton
            // 
            this.validateSqlButton.Font = new Font("Segoe UI", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.validateSqlButton.Image = Resources.wand;
            this.validateSqlButton.Location = new Point(318, 30);
            this.validateSqlButton.Margin = new Padding(2);
            this.validateSqlButton.Name = "validateSqlButton";
            this.validateSqlButton.Size = new Size(24, 24);
            this.validateSqlButton.TabIndex = 0;
            this.validateSqlButton.TabStop = false;
            this.validateSqlButton.UseVisualStyleBackColor = true;
            this.validateSqlButton.Click += new EventHandler(this.validateSqlButton_Click);
            // 
            // sqlWarningLabel
            // 
            this.sqlWarningLabel.AutoSize = true;
            this.sqlWarningLabel.Font = new Font("Segoe UI", 8.25F);
            this.sqlWarningLabel.Location = new Point(2, 6);
            this.sqlWarningLabel.Margin = new Padding(2, 0, 2, 0);
            this.sqlWarningLabel.Name = "sqlWarningLabel";
            this.sqlWarningLabel.Size = new Size(204, 13);
            this.sqlWarningLabel.TabIndex = 0;
            this.sqlWarningLabel.TabStop = false;
            this.sqlWarningLabel.Text = "Error: Invalid syntax, coloumn:3, line :8";
            this.toolTip.SetToolTip(this.sqlWarningLabel, "Although there are warnings, the SQL script may still run correctly");
            // 
            // sqlWarningPanel
            // 
            this.sqlWarningPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sqlWarningPanel.BackColor = Color.Orange;
            this.sqlWarningPanel.BorderColor = Color.DarkOrange;
            this.sqlWarningPanel.Controls.Add(this.showPreviousSqlWarningButton);
            this.sqlWarningPanel.Controls.Add(this.closeSqlWarningPanelButton);
            this.sqlWarningPanel.Controls.Add(this.showNextSqlWarningButton);
            this.sqlWarningPanel.Controls.Add(this.sqlWarningLabel);
            this.sqlWarningPanel.Location = new Point(0, 305);
            this.sqlWarningPanel.Margin = new Padding(2);
            this.sqlWarningPanel.Name = "sqlWarningPanel";
            this.sqlWarningPanel.Size = new Size(670, 24);
            this.sqlWarningPanel.TabIndex = 0;
            this.sqlWarningPanel.TabStop = false;
            this.sqlWarningPanel.Visible = false;
            // 
            // showPreviousSqlWarningButton
            // 
            this.showPreviousSqlWarningButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.showPreviousSqlWarningButton.FlatAppearance.BorderColor = Color.Orange;
            this.showPreviousSqlWarningButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            this.showPreviousSqlWarningButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            this.showPreviousSqlWarningButton.FlatStyle = FlatStyle.Flat;
            this.showPreviousSqlWarningButton.Font = new Font("Segoe UI", 8.25F);
            this.showPreviousSqlWarningButton.ForeColor = Color.Orange;
            this.showPreviousSqlWarningButton.Image = Resources.br_prev;
            this.showPreviousSqlWarningButton.Location = new Point(592, 1);
            this.showPreviousSqlWarningButton.Margin = new Padding(2);
            this.showPreviousSqlWarningButton.Name = "showPreviousSqlWarningButton";
            this.showPreviousSqlWarningButton.Size = new Size(23, 23);
            this.showPreviousSqlWarningButton.TabIndex = 7;
            this.showPreviousSqlWarningButton.TabStop = false;
            this.showPreviousSqlWarningButton.UseVisualStyleBackColor = true;
            this.showPreviousSqlWarningButton.Click += new EventHandler(this.showPreviousSqlErrorButton_Click);
            // 
            // closeSqlWarningPanelButton
            // 
            this.closeSqlWarningPanelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeSqlWarningPanelButton.FlatAppearance.BorderColor = Color.Orange;
            this.closeSqlWarningPanelButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            this.closeSqlWarningPanelButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            this.closeSqlWarningPanelButton.FlatStyle = FlatStyle.Flat;
            this.closeSqlWarningPanelButton.Font = new Font("Segoe UI", 8.25F);
            this.closeSqlWarningPanelButton.ForeColor = Color.Orange;
            this.closeSqlWarningPanelButton.Image = Resources.delete;
            this.closeSqlWarningPanelButton.Location = new Point(644, 1);
            this.closeSqlWarningPanelButton.Margin = new Padding(2);
            this.closeSqlWarningPanelButton.Name = "closeSqlWarningPanelButton";
            this.closeSqlWarningPanelButton.Size = new Size(23, 23);
            this.closeSqlWarningPanelButton.TabIndex = 9;
            this.closeSqlWarningPanelButton.TabStop = false;
            this.closeSqlWarningPanelButton.UseVisualStyleBackColor = true;
            this.closeSqlWarningPanelButton.Click += new EventHandler(this.closeSqlErrorPanelButton_Click);
            // 
            // showNextSqlWarningButton
            // 
            this.showNextSqlWarningButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.showNextSqlWarningButton.FlatAppearance.BorderColor = Color.Orange;
            this.showNextSqlWarningButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            this.showNextSqlWarningButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            this.showNextSqlWarningButton.FlatStyle = FlatStyle.Flat;
            this.showNextSqlWarningButton.Font = new Font("Segoe UI", 8.25F);
            this.showNextSqlWarningButton.ForeColor = Color.Orange;
            this.showNextSqlWarningButton.Image = Resources.br_next;
            this.showNextSqlWarningButton.Location = new Point(618, 1);
            this.showNextSqlWarningButton.Margin = new Padding(2);
            this.showNextSqlWarningButton.Name = "showNextSqlWarningButton";
            this.showNextSqlWarningButton.Size = new Size(23, 23);
            this.showNextSqlWarningButton.TabIndex = 8;
            this.showNextSqlWarningButton.TabStop = true;
            this.showNextSqlWarningButton.UseVisualStyleBackColor = true;
            this.showNextSqlWarningButton.Click += new EventHandler(this.showNextSqlErrorButton_Click);
            // 
            // commandTypeComboBox
            // 
            this.commandTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.commandTypeComboBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.commandTypeComboBox.FormattingEnabled = true;
            this.commandTypeComboBox.Location = new Point(3, 31);
            this.commandTypeComboBox.Name = "commandTypeComboBox";
            this.commandTypeComboBox.Size = new Size(165, 21);
            this.commandTypeComboBox.SupressIndexChangedEvent = false;
            this.commandTypeComboBox.TabIndex = 1;
            this.commandTypeComboBox.TabStop = true;
            this.commandTypeComboBox.SelectedIndexChanged += new EventHandler(this.commandTypeComboBox_SelectedIndexChanged);
            // 
            // runAsField
            // 
            this.runAsField.BackColor = Color.White;
            this.runAsField.BorderStyle = BorderStyle.FixedSingle;
            this.runAsField.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.runAsField.Location = new Point(398, 31);
            this.runAsField.Margin = new Padding(4);
            this.runAsField.Name = "runAsField";
            this.runAsField.Size = new Size(177, 22);
            this.runAsField.TabIndex = 3;
            this.runAsField.TabStop = true;
            this.runAsField.Visible = false;
            // 
            // runAsLabel
            // 
            this.runAsLabel.AutoSize = true;
            this.runAsLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.runAsLabel.Location = new Point(395, 8);
            this.runAsLabel.Name = "runAsLabel";
            this.runAsLabel.Size = new Size(72, 13);
            this.runAsLabel.TabIndex = 0;
            this.runAsLabel.TabStop = false;
            this.runAsLabel.Text = "Run As User:";
            this.runAsLabel.Visible = false;
            // 
            // DatabaseCommandEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.runAsLabel);
            this.Controls.Add(this.runAsField);
            this.Controls.Add(this.sqlWarningPanel);
            this.Controls.Add(this.validateSqlButton);
            this.Controls.Add(this.iteratorComboBox);
            this.Controls.Add(this.iteratorLabel);
            this.Controls.Add(callTypeLabel);
            this.Controls.Add(this.scintillaPanel);
            this.Controls.Add(databaseLabel);
            this.Controls.Add(this.connectorTypeLabel);
            this.Controls.Add(this.defaultValueTextBox);
            this.Controls.Add(this.defaultValueCheckbox);
            this.Controls.Add(this.commandTypeComboBox);
            this.MinimumSize = new Size(430, 100);
            this.Name = "DatabaseCommandEditor";
            this.Size = new Size(670, 346);
            this.Load += new EventHandler(this.DatabaseCommandEditor_Load);
            this.sqlWarningPanel.ResumeLayout(false);
            this.sqlWarningPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
