/*
 * A WinForms user control that edits a machine step as either a connector command (the Online or
 * Machine tab), an offline script (the Offline tab), or both, together with a target variable name
 * and a localized client message. The host picks a mode by removing tabs, sets Languages and
 * DefaultLanguage, then awaits Bind. Bind fills the connector combo box, restores the saved
 * selection and builds a connector task editor through CreateCommandEditor. Afterwards, combo box
 * changes rebuild that editor, and its events are relayed as AcceptableChanged. The Configuration
 * getter turns the current state back into a MachineStepConfiguration. The mode is never stored;
 * it is worked out each time from the number of tabs and the title of the first tab.
 */
using ElbeRix.Controls.Localization;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// MachineStepEditorControl
    /// </summary>
    internal class MachineStepEditorControl : System.Windows.Forms.UserControl
    {
        #region Fields

        /// <summary>
        /// Task editor for the chosen connector, created by CreateCommandEditor. It stays null
        /// until a connector UI loads and is set back to null when the placeholder entry is picked,
        /// which IsOnlineValid reports as missing configuration.
        /// </summary>
        private IFlowConnectorTaskEditor _taskEditor;
        private IConnectorProvider _connectorProvider;
        /// <summary>
        /// Species string of the current connector. It picks the help page in
        /// TaskEditor_HelpContextChanged and decides whether a combo box change needs a new task
        /// editor.
        /// </summary>
        private string _connectorSpecies;
        /// <summary>
        /// Set only by the combo box handler, never by Bind, so the first change after Bind
        /// compares against null.
        /// </summary>
        private Guid? _selectedConnectorId;
        private IVariableSpace _variableSpace;
        private bool _isEditable;
        /// <summary>
        /// Version of the connector service, stored in the command's connectorVersion attribute. It
        /// stays empty for connectors without an ID.
        /// </summary>
        private string _connectorServiceVersion = string.Empty;
        private IAdminSession _adminSession;
        /// <summary>
        /// When true, a combo box change rebuilds the editor only if the species changes; a change
        /// of connector ID alone is not enough.
        /// </summary>
        private bool _isApplicationPackage;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox iterateCheckBox;
        private System.Windows.Forms.ComboBox iteratorComboBox;
        private System.Windows.Forms.Panel commandEditorPanel;
        private ElbeRix.Controls.ExtendedComboBox connectorTypeComboBox;
        private System.Windows.Forms.Label targetVariableLabel;
        private ElbeRix.Controls.Variable.VariableNameTextBox targetVariableTextBox;
        private System.Windows.Forms.TabControl modeControl;
        private System.Windows.Forms.TabPage onlineTab;
        private System.Windows.Forms.TabPage offlineTab;
        private ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl codeEditor;
        private ElbeRix.Controls.Localization.LocalizedStringTextBox clientMessageEditor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label currentConnectorLabel;
        private System.Windows.Forms.Button selectConnectorButton;
        #endregion

        #region Events
        /// <summary>
        /// Raised with this control as sender and null args whenever validity may have changed:
        /// after Bind, on task editor changes, on target name edits and on connector switches.
        /// </summary>
        public event EventHandler AcceptableChanged;

        /// <summary>
        /// Carries a help page path built from the connector species and the task editor's help
        /// context.
        /// </summary>
        public event EventHandler<string> HelpContextChanged;

        #endregion
        #region Methods

        /// <summary>
        /// The &amp;&amp; short-circuits, so an online failure shows its message box and the
        /// offline check, with its own message box, never runs.
        /// </summary>
        public bool IsAcceptable()
        {
            return this.IsOnlineValid() && this.IsOfflineValid();
        }


        #endregion

        /// <summary>
        /// Passed to GetOutput when the Offline tab is selected, to compute the connector output
        /// for the script tokenizer.
        /// </summary>
        public MachineTaskItem Item { get; set; }

        /// <summary>
        /// Must be set before Bind, which hands it to the client message editor.
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// Must be set before Bind; a saved client message with no strings is replaced by a new one
        /// built for these languages.
        /// </summary>
        public string[] Languages { get; set; }


        /// <summary>
        /// Index 0 is the "&lt;Select Connector&gt;" placeholder added by InitializeComponent, so
        /// reading this while it is selected throws; any other selection yields the item's
        /// ToString.
        /// </summary>
        private string SelectedConnectorInstanceName => this.connectorTypeComboBox.SelectedIndex == 0 ? throw new System.Exception("No connector selected") : this.connectorTypeComboBox.SelectedItem?.ToString();

        /// <summary>
        /// Constructor
        /// </summary>
        public MachineStepEditorControl()
        {
            // The event hooks come after InitializeComponent because the controls they attach to
            // are created there.
            this.InitializeComponent();
            
            this.targetVariableTextBox.TextChanged += this.TargetVariableTextBox_TextChanged;
            this.codeEditor.TypingStopped += this.CodeEditor_TypingStopped;
        }

        /// <summary>
        /// Shows a message box on failure, so calling it also has a side effect in the UI.
        /// </summary>
        private bool IsOfflineValid()
        {
            /* if only the online or machine tab is shown there is no offline script to validate */
            if (this.modeControl.TabPages.Count == 1 && this.IsOnlineOrMachineEnabled())
            {
                return true;
            }
            
            // With both tabs present this runs as well, so in combined mode a step needs a script
            // and a valid target name on top of a valid connector setup.
            var isValid = this.codeEditor.TextLength > 0 && WorkflowVariable.IsValidName(this.targetVariableTextBox.Text);

            if (!isValid)
            {
                MessageBox.Show("Missing offline script or target name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return isValid;
        }

        /// <summary>
        /// Throws if every tab has been removed. Examples: after EnableOfflineOnlyMode the one tab
        /// left is "Offline", so this gives false; after EnableMachineMode the one tab left is
        /// "Machine", so it gives true; with both tabs it gives true.
        /// </summary>
        private bool IsOnlineOrMachineEnabled()
        {
            /* we need to use this market since the tabs can vary; if Machine is enabled it'll be a single-tab, otherwise we have online and offline tabs... */
            return this.modeControl.TabPages.Count > 1 || !this.modeControl.TabPages[0].Text.Equals("Offline", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Offline-only mode skips this check. When the output type is not Any, a bad target name
        /// is reported first with its own message, so the later message can only mean a missing or
        /// unacceptable task editor.
        /// </summary>
        private bool IsOnlineValid()
        {
            if (!this.IsOnlineOrMachineEnabled())
            {
                return true;
            }

            if (this._taskEditor != null && this._taskEditor.RootOutputType != FlowConnectorOutputType.Any && !WorkflowVariable.IsValidVariableName(this.targetVariableTextBox.Text, false))
            {
                MessageBox.Show("You must enter a valid target variable name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // The target-name part can no longer fail at this point, so the result depends on
            // _taskEditor being non-null and IsAcceptable.
            var isValid = this._taskEditor != null && (this._taskEditor.RootOutputType == FlowConnectorOutputType.Any || WorkflowVariable.IsValidVariableName(this.targetVariableTextBox.Text, false)) && this._taskEditor.IsAcceptable;

            if (!isValid)
            {
                MessageBox.Show("Missing connector configuration.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return isValid;
        }

        /// <summary>
        /// Tab removal must happen before this call, because the offline tokenizer is chosen from
        /// the current tabs. The provider's configurations are appended after the placeholder,
        /// which keeps the placeholder at index 0.
        /// </summary>
        public async Task Bind(IVariableSpace variableSpace, MachineStepConfiguration configurationOrNull, IConnectorProvider provider, IAdminSession adminSession, bool isApplicationPackage)
        {
            this._connectorProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            this._variableSpace = variableSpace ?? throw new ArgumentNullException(nameof(variableSpace));
            this._adminSession = adminSession ?? throw new ArgumentNullException(nameof(adminSession));
            this._isApplicationPackage = isApplicationPackage;

            if (!this.IsOnlineOrMachineEnabled())
            {
                // In offline-only mode the script editor gets a tokenizer aware of the variable
                // space. In two-tab mode the tokenizer is set later, in ModeControl_Selected.
                this.codeEditor.Tokenizer = new TemplateStringTokenizer(variableSpace);
            }

            var hadConfiguration = configurationOrNull != null;

            // Items after the placeholder are the provider configurations; the restore logic below
            // matches against those that are SharedDesignerConnector.
            this.connectorTypeComboBox.Items.AddRange(provider.Configurations.ToArray<object>());
            if (hadConfiguration)
            {
                // pull out an easy reference to make sure we didn't screw up the lambdas, since using object initialization inside a bind
                // is confusing...
                // ReSharper disable once InconsistentNaming
                var configuration = configurationOrNull;

                this.codeEditor.Text = configurationOrNull.OfflineScript ?? string.Empty;
                this._connectorSpecies = configuration.ConnectorTypeName;

                // Suppression keeps the programmatic selection from running the change handler,
                // which would build a new editor and bind it with an empty command instead of the
                // saved one.
                this.connectorTypeComboBox.SupressIndexChangedEvent = true;

                // Matching rule: with no saved ConnectorId, match on Name; with a saved ID, match
                // only an item whose ConnectorId equals it. Example: saved ID 5 matches an item
                // with ID 5 even if its name changed, but never an item without an ID.
                if (configuration.ConnectorInstanceName != null)
                {
                    // this is a pretty awful method to try and map an instance and ID to the connector config... Let's take it in parts
                    //	locate a connector config that has an ID and a name
                    //	failing #	    locate a new connector config that has the requisite name
                    //	failing #	    locate a connector config that has an ID but no Instance name...this is so we can load Python/JS connectors where the configs only ever contains
                    //					an ID and no name...
                    this.connectorTypeComboBox.SelectedItem = this.connectorTypeComboBox.Items.OfType<SharedDesignerConnector>().FirstOrDefault(a => !configuration.ConnectorId.HasValue
                        ? a.Name == configuration.ConnectorInstanceName
                        : a.ConnectorId.HasValue == configuration.ConnectorId.HasValue &&
                          (!a.ConnectorId.HasValue || (a.ConnectorId.GetValueOrDefault() == configuration.ConnectorId.GetValueOrDefault())));

                    if (this.connectorTypeComboBox.SelectedItem == null)
                    {
                        // Second try: a connector not yet created, matched on its
                        // NewConnectorName.
                        this.connectorTypeComboBox.SelectedItem = this.connectorTypeComboBox.Items.OfType<SharedDesignerConnector>().FirstOrDefault(a => a.NewConnectorName == configuration.ConnectorInstanceName);
                    }

                    if (this.connectorTypeComboBox.SelectedItem == null && configuration.ConnectorId.HasValue)
                    {
                        // Last try, only for saved IDs: any item with the saved name that has some
                        // ID, whatever its value.
                        this.connectorTypeComboBox.SelectedItem = this.connectorTypeComboBox.Items.OfType<SharedDesignerConnector>().FirstOrDefault(x => x.Name == configuration.ConnectorInstanceName && x.ConnectorId.HasValue);
                    }
                }


                this.connectorTypeComboBox.SupressIndexChangedEvent = false;

                // A missing or empty message is replaced by a new one for the configured
                // languages, so the editor always has something to bind.
                var clientMessage = configuration.ClientMessage == null ? null : DeepClone.Clone(configuration.ClientMessage);
                if (clientMessage == null || !clientMessage.Strings.Any())
                {
                    clientMessage = new DesignerLocalizedString(this.Languages);
                }

                this.clientMessageEditor.BindTwoWay(this.Languages, clientMessage, variableSpace, this.DefaultLanguage, true);

                if (configuration.ConnectorInstanceName != null)
                {
                    IFlowConnector connector;

                    if (configuration.ConnectorId.HasValue)
                    {
                        // The service is looked up by ID first and then by name among items with
                        // an ID, mirroring the selection fallback above. When neither is found,
                        // the version stays empty.
                        var connectorService = provider.Configurations.FirstOrDefault(c => c.ConnectorId == configuration.ConnectorId)?.ConnectorService;
                        if (!connectorService.HasValue)
                        {
                            connectorService = provider.Configurations.FirstOrDefault(x => x.Name == configuration.ConnectorInstanceName && x.ConnectorId.HasValue)?.ConnectorService;
                        }

                        if (connectorService.HasValue)
                        {
                            var connectorVersion = await this._adminSession.BasicAdminSession.GetConnectorService(connectorService.Value);
                            this._connectorServiceVersion = connectorVersion.Version;
                        }
                        connector = new ConnectorServiceConnector();
                        // Connectors with an ID are built as service connectors from an empty
                        // settings dictionary and the saved instance name and ID.
                        connector.Initialize(new Dictionary<string, string>(), new FlowConnectorPrivateStorage(connector), configuration.ConnectorInstanceName, configuration.ConnectorId);
                    }
                    else
                    {
                        connector = provider.GetConnectorByInstanceName(configuration.ConnectorInstanceName);
                    }

                    // If the UI cannot be loaded, Bind returns here, so AcceptableChanged is not
                    // raised, the variable type is not inferred and the saved target name is not
                    // restored.
                    if (!this.CreateCommandEditor(connector, configuration.ConnectorInstanceName, provider))
                    {
                        return;
                    }

                    // A service factory is only supplied to API-based connectors; every other
                    // connector gets null.
                    IApiConnectorServiceFactory serviceFactory = connector is ApiConnectorBase ? new ApiConnectorServiceFactory(this._adminSession.FlowSession) : null;

                    // we wrap this in a try/catch to handle errors if we've gone from one output type to another and the underlying variable setup for the designer no 
                    // longer resolves correctly (e.g. SqlResultSet to MultiRecordOut)
                    if (configuration.CommandElement.HasElements)
                    {
                        try
                        {
                            // Only the first child of the saved command element is passed on; the
                            // attributes written by the Configuration getter stay on the wrapper
                            // element.
                            this._taskEditor.Bind(configuration.CommandElement.Elements().First(), variableSpace, serviceFactory);
                        }
                        catch
                        {
                        }
                    }

                }

                // The box's concealment and type are set from the editor's output type before the
                // saved name goes in, and Configuration later reads the name only while the box is
                // not concealed.
                this.UpdateTargetVariableTextBoxState();
                this.targetVariableTextBox.Text = configuration.TargetVariableName;
            }
            else
            {
                // With suppression off, selecting the placeholder runs the change handler's reset
                // branch, which leaves no task editor and a concealed target box.
                this.connectorTypeComboBox.SelectedIndex = 0;

                this.clientMessageEditor.BindTwoWay(this.Languages,
                    new DesignerLocalizedString(), variableSpace, this.DefaultLanguage
                    , true);
            }

            // Raised once binding is done so the host can refresh its accept state.
            this.OnAcceptableChanged(this, null);
            
            await this.UpdateVariableType();

        }

        /// <summary>
        /// Tries to infer the target variable type from the return value of the offline script.
        /// Empty scripts, scripts with no return variable and any failure leave the box as it is.
        /// </summary>
        private async ValueTask UpdateVariableType()
        {
            if (string.IsNullOrEmpty(this.codeEditor.Text))
            {
                return;
            }

            var script = new FlowScriptExpression(this.codeEditor.Text ?? "");

            try
            {
                await script.Check(this._variableSpace);

                var variable = await script.TryGetReturnVariableOrNull(this._variableSpace);

                if (variable == null)
                {
                    return;
                }

                // Revealing the box here is what undoes the concealment set by
                // UpdateTargetVariableTextBoxState when there is no task editor, as in
                // offline-only mode.
                this.targetVariableTextBox.VariableType = variable.Type;
                this.targetVariableTextBox.Concealed = false;
            }
            catch
            {
                /* ignore this; we can't preconditioning the input anyway so we can't pull that off before the form is presented */
            }
        }

        /// <summary>
        /// Returns false, keeping any earlier task editor and panel content, when loading the UI
        /// fails or yields nothing. On success it replaces the panel content with the new editor's
        /// control.
        /// </summary>
        private bool CreateCommandEditor(IFlowConnector connector, string connectorInstanceName, IConnectorProvider provider)
        {
            IFlowConnectorUI userInterface = null;
            // we display the operation progress form while loading the UI...
            var progressForm = new ElbeRix.Controls.Forms.OperationProgressInfoForm { Icon = Form.ActiveForm?.Icon };
            try
            {
                if (connector.ConnectorId.HasValue)
                {

                    // For connectors with an ID the UI is loaded inside the progress form. The
                    // error callback returns false, and HasOperationFailed is checked afterwards
                    // to abort.
                    progressForm.Run(() =>
                        {
                            progressForm.AutoIncreaseProgress(100, 300, 1);

                            progressForm.AddLog(ElbeRix.Framework.Diagnostic.OperationProgressSourceLevels.Normal,
                                "Loading connector UI");

                            // The lookup by ID falls back to the lookup by instance name.
                            userInterface = provider.GetConnectorUIByIdOrNull(connector.ConnectorId.Value) ??
                                           provider.GetConnectorUIByInstanceNameOrNull(connectorInstanceName);
                            return null;
                        },
                        null, e =>
                        {
                            return false;
                        });

                    if (progressForm.HasOperationFailed)
                    {
                        return false;
                    }
                }
                else
                {
                    // Connectors without an ID are looked up directly by instance name, with no
                    // progress form.
                    userInterface = provider.GetConnectorUIByInstanceNameOrNull(connectorInstanceName);
                }
            }
            catch (Exception e)
            {
                // Any exception from loading is shown to the user and turned into a false result.
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK);
                return false;
            }

            if (userInterface == null)
            {
                return false;
            }

            // create the connector command control
            this._taskEditor = userInterface.CreateTaskEditor(connector, null);
            this._taskEditor.Control.Dock = DockStyle.Fill;
            // These three subscriptions are the only route by which the task editor's state
            // reaches this control and the host.
            this._taskEditor.AcceptableChanged += this.TaskEditor_AcceptableChanged;
            this._taskEditor.RootOutputTypeChanged += this.TaskEditor_RootOutputTypeChanged;
            this._taskEditor.HelpContextChanged += this.TaskEditor_HelpContextChanged;

            this.commandEditorPanel.Controls.Clear();
            this.commandEditorPanel.Controls.Add(this._taskEditor.Control);

            return true;
        }

        /// <summary>
        /// Builds a help page path from the connector species and the help context. Example:
        /// species "ftp" with context "x" gives "flow-studio/connectors/communication/ftp#x".
        /// </summary>
        private void TaskEditor_HelpContextChanged(object sender, string helpContext)
        {
            string GetConnectorPage(string species)
            {

                // Matching is case-sensitive, so keys such as "TableOperations" must match
                // exactly. A null or unknown species falls to default and leaves an empty segment,
                // for example "flow-studio/connectors/#x".
                switch (species)
                {
                    case "database":

                        return "business-systems/database";
                    case "m3rest":
                        return "business-systems/infor-m3/infor-m3-rest";
                    case "ad":

                        return "business-systems/microsoft-active-directory";
                    case "sharepoint":
                        return "business-systems/microsoft-sharepoint-2013";
                    case "sap":
                        return "business-systems/sap/sap-bapi";
                    case "sapnet":
                        return "business-systems";
                    case "ifs":
                        return "business-systems/ifs-applications";
                    case "ifs10":
                        return "business-systems/ifs-applications";
                    case "m3":
                        return "business-systems/infor-m3/m3-infor-api";
                    case "maximo":
                        return "business-systems";
                    case "maximogeneric":
                        return "business-systems/maximo-generic";
                    case "crm":
                        return "business-systems/microsoft-dynamics-crm";
                    case "ax":
                        return "business-systems/microsoft-dynamics-ax";
                    case "primavera":
                        return "business-systems/oracle-primavera";
                    case "filesystem":
                        return "utility/file-system";
                    case "generatetext":
                        return "utility/generate-text";
                    case "google":
                        return "utility/google-api";
                    case "xmlfile":
                        return "utility/generate-xml-data";
                    case "flow":
                        return "utility/flow-environment";
                    case "TableOperations":
                        return "utility/table-operations";
                    case "websubmit":
                        return "communication/web-page-submit";
                    case "webservice":
                        return "communication/web-service";
                    case "rest":
                        return "communication/rest-service";
                    case "sftp":
                        return "communication/sftp";
                    case "ftp":
                        return "communication/ftp";
                    case "siox":
                        return "communication/siox";
                    case "modbus":
                        return "communication/modbus";
                    case "externalOAuth2Provider":
                        return "communication/external-oauth-2.0-provider";
                    case "email":
                        return "communication/email";
                    case "bartender":
                        return "printing/bartender-2016";
                    case "html2pdf":
                        return "printing/html-pdf";
                    case "nicelabel":
                        return "printing/nicelabel";
                    default:
                        return "";
                }
            }

            var page = $"flow-studio/connectors/{GetConnectorPage(_connectorSpecies)}#{helpContext}";

            HelpContextChanged?.Invoke(this, page);
        }

        /// <summary>
        /// Maps the task editor's root output type onto the target box. Any conceals it; Text,
        /// DataTable and Record reveal it and set the matching variable type; other output types
        /// reveal it and keep the previous type; no editor conceals it.
        /// </summary>
        private void UpdateTargetVariableTextBoxState()
        {
            if (this._taskEditor != null)
            {
                if (this._taskEditor.RootOutputType == FlowConnectorOutputType.Any)
                {
                    this.targetVariableTextBox.Concealed = true;
                }
                else
                {
                    this.targetVariableTextBox.Concealed = false;
                    switch (this._taskEditor.RootOutputType)
                    {
                        case FlowConnectorOutputType.Text:
                            this.targetVariableTextBox.VariableType = VariableType.Text;
                            break;
                        case FlowConnectorOutputType.DataTable:
                            this.targetVariableTextBox.VariableType = VariableType.Table;
                            break;
                        case FlowConnectorOutputType.Record:
                            this.targetVariableTextBox.VariableType = VariableType.Record;
                            break;
                    }
                }
            }
            else
            {
                this.targetVariableTextBox.Concealed = true;
            }
        }

        /// <summary>
        /// Recurses into containers and sets Enabled only on leaf controls, so no container is
        /// disabled itself. Example: a panel holding a task editor control is walked into rather
        /// than switched off as a whole.
        /// </summary>
        private static void SetEnabled(Control control, bool editable)
        {
            foreach (Control childControl in control.Controls)
            {
                if (childControl.Controls.Count < 1)
                {
                    childControl.Enabled = editable;
                }
                else
                {
                    SetEnabled(childControl, editable);
                }
            }
        }

        /// <summary>
        /// Determines if this control is editable
        /// </summary>
        public bool IsEditable
        {
            get { return this._isEditable; }
            // The task editor gets the flag directly, then every leaf control in this control's
            // tree is switched. The command panel itself is set to enabled whatever the value.
            set
            {
                this._isEditable = value;
                if (this._taskEditor != null)
                    this._taskEditor.IsEditable = value;
                if (this.commandEditorPanel != null)
                    this.commandEditorPanel.Enabled = true;
                SetEnabled(this, value);
            }
        }

        /// <summary>
        /// Builds a new configuration on each read. In offline-only mode, or with no task editor,
        /// only target name, client message and script are filled. The target name is empty while
        /// the box is concealed.
        /// </summary>
        public MachineStepConfiguration Configuration
        {
            get
            {
                var config = new MachineStepConfiguration
                {
                    TargetVariableName = this.targetVariableTextBox.Concealed ? string.Empty : this.targetVariableTextBox.Text,
                    ClientMessage = this.clientMessageEditor.Value,
                    OfflineScript = this.codeEditor.Text,
                };

                if (!this.IsOnlineOrMachineEnabled() || this._taskEditor is null)
                {
                    return config;
                }

                // Items that are not a SharedDesignerConnector, such as the placeholder, give a
                // null ID.
                var connectorId = (this.connectorTypeComboBox.SelectedItem as SharedDesignerConnector)?.ConnectorId;

                // The root "command" element carries the connector name, the ID (an empty string
                // when absent), the service version and the reversible and trigger flags, around
                // the contents produced by the task editor. Bind later reads back only the first
                // child.
                config.CommandElement = new XElement("command",
                    new XAttribute("connector", this.SelectedConnectorInstanceName),
                    new XAttribute("connectorId", connectorId.HasValue ? connectorId.ToString() : ""),
                    new XAttribute("connectorVersion", this._connectorServiceVersion ?? string.Empty),
                    new XAttribute("isReversible", this._taskEditor.IsReversible),
                    new XAttribute("isTrigger", this._taskEditor.IsTrigger),
                    this._taskEditor.CommandElementContents);

                // The species is resolved by ID when there is one, otherwise by the selected
                // instance name.
                config.ConnectorTypeName = connectorId.HasValue ? this._connectorProvider.GetConnectorSpeciesById(connectorId.Value) : this._connectorProvider.GetConnectorSpeciesByInstanceName(this.SelectedConnectorInstanceName);

                return config;
            }
        }

        /// <summary>
        /// Renames the first tab so IsOnlineOrMachineEnabled, which only checks for the "Offline"
        /// title, still treats the mode as online.
        /// </summary>
        public void EnableMachineMode()
        {
            this.onlineTab.Text = "Machine";
            this.EnableOnlineOnlyMode();
        }

        /// <summary>
        /// Removes the first (online) tab. It and EnableOnlineOnlyMode each assume both tabs are
        /// still present, so only one mode method should be called.
        /// </summary>
        public void EnableOfflineOnlyMode()
        {
            this.modeControl.TabPages.RemoveAt(0);
            this.targetVariableTextBox.Concealed = false;
        }

        public void EnableOnlineOnlyMode()
        {
            // Removes the second (Offline) tab, which makes IsOfflineValid pass without any
            // script.
            this.modeControl.TabPages.RemoveAt(1);
        }

        private void OnAcceptableChanged(object sender, EventArgs args)
        {
            this.AcceptableChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// May be raised off the UI thread. In that case the handler re-enters itself through
        /// Invoke and returns, so the UI work only runs on the control's thread.
        /// </summary>
        private void TaskEditor_RootOutputTypeChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.TaskEditor_RootOutputTypeChanged(sender, e);
                }));

                return;
            }

            this.UpdateTargetVariableTextBoxState();
            this.OnAcceptableChanged(this, null);
        }

        /// <summary>
        /// Marshals to the UI thread in the same way before relaying the change.
        /// </summary>
        private void TaskEditor_AcceptableChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.TaskEditor_AcceptableChanged(sender, e);
                }));

                return;
            }

            this.OnAcceptableChanged(this, null);
        }

        /// <summary>
        /// Type inference on typing runs only in offline-only mode; in the other modes the target
        /// type comes from the connector output.
        /// </summary>
        private async void CodeEditor_TypingStopped(object sender, EventArgs e)
        {
            if (!this.IsOnlineOrMachineEnabled())
            {
                await this.UpdateVariableType();
            }
        }

        /// <summary>
        /// Placeholder selection clears all connector state. Any other selection builds a new task
        /// editor only when the change-detection rule sees a real change. Early returns skip the
        /// label update and AcceptableChanged.
        /// </summary>
        private async void ConnectorTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.connectorTypeComboBox.SelectedIndex == 0)
            {
                _taskEditor = null;
                _connectorSpecies = null;
                _selectedConnectorId = null;
                commandEditorPanel.Controls.Clear();
                targetVariableTextBox.Text = string.Empty;
                iterateCheckBox.Checked = false;
            }
            else
            {
                if (!(this.connectorTypeComboBox.SelectedItem is SharedDesignerConnector config))
                {
                    throw new System.Exception("Connector selection broken");
                }

                // With an ID, the connector is found by ID. Otherwise it is found by instance
                // name, falling back to the name of a connector not yet created.
                var connector = config.ConnectorId.HasValue ? this._connectorProvider.GetConnectorByIdOrNull(config.ConnectorId.Value) : this._connectorProvider.GetConnectorByInstanceNameOrNull(config.Name) ?? this._connectorProvider.GetConnectorByInstanceName(config.NewConnectorName);


                if (this._isApplicationPackage)
                {
                    var species = config.ConnectorId.HasValue ? this._connectorProvider.GetConnectorSpeciesById(config.ConnectorId.Value) : this._connectorProvider.GetConnectorSpeciesByInstanceName(config.NewConnectorName);
                    // Example: in an application package, switching between two connectors of the
                    // same species keeps the existing editor and its settings.
                    if (this._connectorSpecies == species)
                    {
                        return;
                    }

                    this._connectorSpecies = species;
                }
                else
                {
                    var species = config.ConnectorId.HasValue ? this._connectorProvider.GetConnectorSpeciesById(config.ConnectorId.Value) : this._connectorProvider.GetConnectorSpeciesByInstanceName(this.SelectedConnectorInstanceName);
                    // Outside packages the ID must also match. Two instances without an ID and
                    // with the same species still count as no change.
                    if (this._connectorSpecies == species && this._selectedConnectorId == config.ConnectorId)
                    {
                        return;
                    }

                    this._connectorSpecies = species;
                    this._selectedConnectorId = config.ConnectorId;
                }

                if (!this.CreateCommandEditor(connector, this.SelectedConnectorInstanceName, this._connectorProvider))
                {
                    return;
                }

                if (config.ConnectorId.HasValue)
                {
                    // ConfigureAwait(true) resumes on the UI thread, which the editor binding and
                    // control updates below depend on.
                    var connectorConfiguration = await this._adminSession.BasicAdminSession.GetConnectorService(config.ConnectorService.Value).ConfigureAwait(true);
                    this._connectorServiceVersion = connectorConfiguration.Version;
                }

                var serviceFactory = connector is ApiConnectorBase ? new ApiConnectorServiceFactory(this._adminSession.FlowSession) : null;

                // A null command element starts the new editor from an empty command.
                this._taskEditor.Bind(null, _variableSpace, serviceFactory);

            }

            UpdateTargetVariableTextBoxState();
            OnAcceptableChanged(this, null);

            // Kept in sync for the select-connector panel, which starts hidden.
            this.currentConnectorLabel.Text = this.connectorTypeComboBox.Text;
        }

        private void TargetVariableTextBox_TextChanged(object sender, EventArgs e)
        {
            this.OnAcceptableChanged(this, null);
        }

        /// <summary>
        /// Acts only when the Offline tab is selected while a connector tab exists. It derives the
        /// connector's output from the current configuration so the script tokenizer can offer that
        /// record's or table's fields.
        /// </summary>
        private async void ModeControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage != this.offlineTab || !this.IsOnlineOrMachineEnabled())
            {
                return;
            }

            ITokenizer tokenizer;
            // Only the first output variable is considered; records and tables are passed as the
            // complex variable, and anything else gets a plain tokenizer.
            switch ((await this.Configuration.GetOutput(this.Item, this._variableSpace, this._connectorProvider)).FirstOrDefault())
            {
                case RecordVariable recordVariable:
                    tokenizer = new TemplateStringTokenizer(_variableSpace, complex: recordVariable);
                    break;

                case TableVariable tableVariable:
                    tokenizer = new TemplateStringTokenizer(_variableSpace, complex: tableVariable);
                    break;

                default:
                    tokenizer = new TemplateStringTokenizer(_variableSpace);
                    break;
            }

            this.codeEditor.Tokenizer = tokenizer;
        }

        /// <summary>
        /// The dialog is offered every configuration from the provider and is owned by the parent
        /// form, or by the active form when there is no parent.
        /// </summary>
        private void SelectConnectorButton_Click(object sender, EventArgs e)
        {
            var connectors = this._connectorProvider.Configurations.ToList();

            var selectForm = new SelectConnectorForm { Icon = (ParentForm ?? Form.ActiveForm)?.Icon };

            selectForm.Bind(connectors);

            if (selectForm.ShowDialog(ParentForm ?? Form.ActiveForm) == DialogResult.OK)
            {
                this.connectorTypeComboBox.SelectedItem = selectForm.SelectedConnector.Name;
            }
        }

        /// <summary>
        /// Only a service-based task editor gets the closing notice; other editors and a null
        /// editor are skipped.
        /// </summary>
        public void OnClosing()
        {
            (this._taskEditor as ConnectorServiceTaskEditor)?.OnClosing();
        }

        /// <summary>
        /// Frees the designer component container before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The combo box starts with the placeholder as its only item, which other
        /// code relies on being index 0. The iterate controls and the select-connector panel start
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            ElbeRix.Flow.Designer.CodeEditor.WordTokenizer wordTokenizer1 = new ElbeRix.Flow.Designer.CodeEditor.WordTokenizer();
            this.targetVariableLabel = new System.Windows.Forms.Label();
            this.iterateCheckBox = new System.Windows.Forms.CheckBox();
            this.iteratorComboBox = new System.Windows.Forms.ComboBox();
            this.commandEditorPanel = new System.Windows.Forms.Panel();
            this.connectorTypeComboBox = new ElbeRix.Controls.ExtendedComboBox();
            this.targetVariableTextBox = new ElbeRix.Controls.Variable.VariableNameTextBox();
            this.modeControl = new System.Windows.Forms.TabControl();
            this.onlineTab = new System.Windows.Forms.TabPage();
            this.topPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.currentConnectorLabel = new System.Windows.Forms.Label();
            this.selectConnectorButton = new System.Windows.Forms.Button();
            this.offlineTab = new System.Windows.Forms.TabPage();
            this.codeEditor = new ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl();
            this.clientMessageEditor = new ElbeRix.Controls.Localization.LocalizedStringTextBox();
            this.label3 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            this.modeControl.SuspendLayout();
            this.onlineTab.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.offlineTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.Dock = System.Windows.Forms.DockStyle.Left;
            label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(0, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(94, 35);
            label1.TabIndex = 0;
            label1.Text = "Connector";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(0, 255);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(84, 13);
            label2.TabIndex = 12;
            label2.Text = "Client message";
            // 
            // targetVariableLabel
            // 
            this.targetVariableLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.targetVariableLabel.AutoSize = true;
            this.targetVariableLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.targetVariableLabel.Location = new System.Drawing.Point(273, 8);
            this.targetVariableLabel.Name = "targetVariableLabel";
            this.targetVariableLabel.Size = new System.Drawing.Size(82, 13);
            this.targetVariableLabel.TabIndex = 9;
            this.targetVariableLabel.Text = "Target Variable";
            // 
            // iterateCheckBox
            // 
            this.iterateCheckBox.AutoSize = true;
            this.iterateCheckBox.Location = new System.Drawing.Point(9, 61);
            this.iterateCheckBox.Name = "iterateCheckBox";
            this.iterateCheckBox.Size = new System.Drawing.Size(82, 17);
            this.iterateCheckBox.TabIndex = 4;
            this.iterateCheckBox.Text = "Iterate Over";
            this.iterateCheckBox.UseVisualStyleBackColor = true;
            this.iterateCheckBox.Visible = false;
            // 
            // iteratorComboBox
            // 
            this.iteratorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.iteratorComboBox.Enabled = false;
            this.iteratorComboBox.FormattingEnabled = true;
            this.iteratorComboBox.Location = new System.Drawing.Point(97, 59);
            this.iteratorComboBox.Name = "iteratorComboBox";
            this.iteratorComboBox.Size = new System.Drawing.Size(147, 21);
            this.iteratorComboBox.TabIndex = 5;
            this.iteratorComboBox.Visible = false;
            // 
            // commandEditorPanel
            // 
            this.commandEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandEditorPanel.Location = new System.Drawing.Point(3, 38);
            this.commandEditorPanel.Name = "commandEditorPanel";
            this.commandEditorPanel.Padding = new System.Windows.Forms.Padding(3);
            this.commandEditorPanel.Size = new System.Drawing.Size(497, 146);
            this.commandEditorPanel.TabIndex = 6;
            // 
            // connectorTypeComboBox
            // 
            this.connectorTypeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.connectorTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectorTypeComboBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectorTypeComboBox.FormattingEnabled = true;
            this.connectorTypeComboBox.Items.AddRange(new object[] {
            "<Select Connector>"});
            this.connectorTypeComboBox.Location = new System.Drawing.Point(100, 8);
            this.connectorTypeComboBox.Name = "connectorTypeComboBox";
            this.connectorTypeComboBox.Size = new System.Drawing.Size(224, 21);
            this.connectorTypeComboBox.SupressIndexChangedEvent = false;
            this.connectorTypeComboBox.TabIndex = 11;
            this.connectorTypeComboBox.TabStop = false;
            this.connectorTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.ConnectorTypeComboBox_SelectedIndexChanged);
            // 
            // targetVariableTextBox
            // 
            this.targetVariableTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.targetVariableTextBox.BackColor = System.Drawing.Color.White;
            this.targetVariableTextBox.Concealed = false;
            this.targetVariableTextBox.HasBorder = true;
            this.targetVariableTextBox.Location = new System.Drawing.Point(363, 5);
            this.targetVariableTextBox.Name = "targetVariableTextBox";
            this.targetVariableTextBox.Size = new System.Drawing.Size(148, 22);
            this.targetVariableTextBox.TabIndex = 14;
            this.targetVariableTextBox.VariableType = VariableType.Text;
            // 
            // modeControl
            // 
            this.modeControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.modeControl.Controls.Add(this.onlineTab);
            this.modeControl.Controls.Add(this.offlineTab);
            this.modeControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.modeControl.Location = new System.Drawing.Point(2, 33);
            this.modeControl.Name = "modeControl";
            this.modeControl.SelectedIndex = 0;
            this.modeControl.Size = new System.Drawing.Size(511, 213);
            this.modeControl.TabIndex = 15;
            this.modeControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.ModeControl_Selected);
            // 
            // onlineTab
            // 
            this.onlineTab.Controls.Add(this.commandEditorPanel);
            this.onlineTab.Controls.Add(this.topPanel);
            this.onlineTab.Location = new System.Drawing.Point(4, 22);
            this.onlineTab.Name = "onlineTab";
            this.onlineTab.Padding = new System.Windows.Forms.Padding(3);
            this.onlineTab.Size = new System.Drawing.Size(503, 187);
            this.onlineTab.TabIndex = 0;
            this.onlineTab.Text = "Online";
            this.onlineTab.UseVisualStyleBackColor = true;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.panel1);
            this.topPanel.Controls.Add(this.connectorTypeComboBox);
            this.topPanel.Controls.Add(label1);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(3, 3);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(497, 35);
            this.topPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.currentConnectorLabel);
            this.panel1.Controls.Add(this.selectConnectorButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(94, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.panel1.Size = new System.Drawing.Size(403, 35);
            this.panel1.TabIndex = 13;
            this.panel1.Visible = false;
            // 
            // currentConnectorLabel
            // 
            this.currentConnectorLabel.AutoEllipsis = true;
            this.currentConnectorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentConnectorLabel.Location = new System.Drawing.Point(3, 7);
            this.currentConnectorLabel.Name = "currentConnectorLabel";
            this.currentConnectorLabel.Size = new System.Drawing.Size(257, 21);
            this.currentConnectorLabel.TabIndex = 13;
            this.currentConnectorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // selectConnectorButton
            // 
            this.selectConnectorButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectConnectorButton.Location = new System.Drawing.Point(260, 7);
            this.selectConnectorButton.Name = "selectConnectorButton";
            this.selectConnectorButton.Size = new System.Drawing.Size(140, 21);
            this.selectConnectorButton.TabIndex = 12;
            this.selectConnectorButton.Text = "Select connector...";
            this.selectConnectorButton.UseVisualStyleBackColor = true;
            this.selectConnectorButton.Click += new System.EventHandler(this.SelectConnectorButton_Click);
            // 
            // offlineTab
            // 
            this.offlineTab.Controls.Add(this.codeEditor);
            this.offlineTab.Location = new System.Drawing.Point(4, 22);
            this.offlineTab.Name = "offlineTab";
            this.offlineTab.Padding = new System.Windows.Forms.Padding(3);
            this.offlineTab.Size = new System.Drawing.Size(503, 187);
            this.offlineTab.TabIndex = 1;
            this.offlineTab.Text = "Offline";
            this.offlineTab.UseVisualStyleBackColor = true;
            // 
            // codeEditor
            // 
            this.codeEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.codeEditor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.codeEditor.IsEditable = true;
            this.codeEditor.Location = new System.Drawing.Point(2, 2);
            this.codeEditor.Multiline = true;
            this.codeEditor.Name = "codeEditor";
            this.codeEditor.SelectionEnd = 0;
            this.codeEditor.SelectionLength = 0;
            this.codeEditor.SelectionStart = 0;
            this.codeEditor.Size = new System.Drawing.Size(501, 226);
            this.codeEditor.TabIndex = 1;
            this.codeEditor.Tokenizer = wordTokenizer1;
            this.codeEditor.WrapText = false;
            // 
            // clientMessageEditor
            // 
            this.clientMessageEditor.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.clientMessageEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clientMessageEditor.Location = new System.Drawing.Point(91, 248);
            this.clientMessageEditor.Name = "clientMessageEditor";
            this.clientMessageEditor.Size = new System.Drawing.Size(420, 27);
            this.clientMessageEditor.TabIndex = 16;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(0, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Configuration";
            // 
            // MachineStepEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.clientMessageEditor);
            this.Controls.Add(this.targetVariableTextBox);
            this.Controls.Add(this.modeControl);
            this.Controls.Add(label2);
            this.Controls.Add(this.targetVariableLabel);
            this.Controls.Add(this.iteratorComboBox);
            this.Controls.Add(this.iterateCheckBox);
            this.MinimumSize = new System.Drawing.Size(430, 50);
            this.Name = "MachineStepEditorControl";
            this.Size = new System.Drawing.Size(514, 283);
            this.modeControl.ResumeLayout(false);
            this.onlineTab.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.offlineTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
