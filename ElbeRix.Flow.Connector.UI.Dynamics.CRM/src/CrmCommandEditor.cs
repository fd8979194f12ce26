/*
 * Edits one CRM connector task: the user picks an operation and an entity, and a query panel or a
 * no-query panel edits the rest of a shared CrmTaskConfig. Bind loads metadata, refills both combo
 * boxes and parses any saved command into the config. The combo handlers then write the selection
 * back and rebind the matching panel. CommandElementContents and the Execute button both read the
 * panels into the config before serializing or running it, while metadata and the variable space
 * sit in the static CrmCurrent and are shared by every editor instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo;
using ElbeRix.Flow.Connector.Dynamics.CRM.Execute;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;
using ElbeRix.Controls.Forms;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    public partial class CrmCommandEditor : UserControl, IFlowConnectorTaskEditor
    {
        /// <summary>
        /// Created once in the constructor and rebound to the current config on every entity
        /// change; both forward their AcceptableChanged through OnAcceptableChanged.
        /// </summary>
        private readonly CrmOperationQueryControl queryControl;
        private readonly CrmOperationNoQueryControl noQueryControl;
        private readonly CrmConnector privateConnector;
        /// <summary>
        /// Starts as an empty config so handlers fired before Bind have something to write to; Bind
        /// replaces it with the parsed command, and the combo handlers and panels change it in
        /// place.
        /// </summary>
        private CrmTaskConfig taskConfig;

        public CrmCommandEditor(CrmConnector connector)
        {
            privateConnector = connector;
            InitializeComponent();

            queryControl = new CrmOperationQueryControl();
            queryControl.AcceptableChanged += OnAcceptableChanged;
            noQueryControl = new CrmOperationNoQueryControl();
            noQueryControl.AcceptableChanged += OnAcceptableChanged;
            taskConfig = new CrmTaskConfig();
        }

        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            try
            {
                // A load failure is reported inside LoadMetadata and not rethrown, so the combo
                // boxes below are still reloaded.
                LoadMetadata(() => CrmCurrent.Metadata.Load(privateConnector.CrmConnectionParameters));
                operationComboBox.Reload();
                entitiesComboBox.Reload();
                CrmCurrent.VariableSpace = variableSpace;
                // With no saved command the editor keeps its empty config; this return also skips
                // the HelpContextChanged notification at the end.
                if (commandElementOrNull == null)
                    return;

                taskConfig = CrmTaskConfig.Parse(commandElementOrNull);
                // The operation change reloads the entity list, whose handler writes its placeholder into the config.
                var entityName = taskConfig.EntityName;
                operationComboBox.SelectedOperation = taskConfig.Operation;
                // Restoring the entity raises the entity handler, which binds the matching panel
                // to the parsed config; the focus check there keeps its attribute, condition and
                // order lists from being cleared.
                entitiesComboBox.SelectedEntity = entityName;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception during run CRM connector." + Environment.NewLine + e.AllMessages(), @"Connector run failed");
            }
            HelpContextChanged?.Invoke(this, string.Empty);
        }

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                // With no operation chosen the sequence is empty. Because this is an iterator,
                // ReadTaskConfig and serialization run only when the caller enumerates it.
                if (operationComboBox.SelectedIndex == -1)
                    yield break;

                var stringBuilder = new StringBuilder();
                using (var writer = new StringWriter(stringBuilder))
                {
                    ReadTaskConfig();
                    XmlSerializerFactory<CrmTaskConfig>.Serialize(writer, taskConfig);
                    yield return XElement.Parse(stringBuilder.ToString());
                }
            }
        }

        public bool IsTrigger => false;
        public bool IsEditable { get; set; }

        public event EventHandler<EventArgs> AcceptableChanged;
        public Control Control => this;

        /// <summary>
        /// Query and PickList give an object, SingleRecordQuery a string, Create and Delete an
        /// int, and every other operation a plain string.
        /// </summary>
        public FlowConnectorOutputType RootOutputType
        {
            get
            {
                switch (taskConfig.Operation)
                {
                    case CrmOperation.Query:
                    case CrmOperation.PickList:
                        return FlowConnectorOutputType.SingleObject;
                    case CrmOperation.SingleRecordQuery:
                        return FlowConnectorOutputType.SingleString;
                }

                if (taskConfig.Operation.In(CrmOperation.Create, CrmOperation.Delete))
                    return FlowConnectorOutputType.Int;

                return FlowConnectorOutputType.String;
            }
        }

        public event EventHandler<EventArgs> RootOutputTypeChanged;
        public event EventHandler<string> HelpContextChanged;

        protected void OnAcceptableChanged(object sender, EventArgs e)
        {
            // Re-raises the panels' notification with this editor as the sender, so the host sees
            // one source.
            AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        private void operationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The operation is stored before the entity list reloads, so the entity handler raised
            // by the reload rebinds a panel against a config that already carries the new
            // operation.
            taskConfig.Operation = operationComboBox.SelectedOperation;
            entitiesComboBox.Reload();
            // The output type depends on the operation, so the host is told to read RootOutputType
            // again.
            RootOutputTypeChanged?.Invoke(this, null);
        }

        private void entitiesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            taskConfig.EntityName = entitiesComboBox.SelectedEntity;

            // The placeholder entry means no entity is chosen, so both panels drop their content.
            if (entitiesComboBox.SelectedEntity == "not set")
            {
                queryControl.Clear();
                noQueryControl.Clear();
            }

            // Only a change made from the focused combo box discards the lists; a programmatic
            // selection in Bind keeps the ones parsed from the saved command.
            if (entitiesComboBox.Focused)
            {
                taskConfig.OparationAttributes.Clear();
                taskConfig.OperationConditions.Clear();
                taskConfig.OperationOrders.Clear();
            }

            // Query, SingleRecordQuery and PickList use the query panel; Create, Update and
            // Delete use the no-query panel.
            switch (operationComboBox.SelectedOperation)
            {
                case CrmOperation.Query:
                case CrmOperation.SingleRecordQuery:
                case CrmOperation.PickList:
                    queryControl.Bind(taskConfig);
                    break;
                case CrmOperation.Create:
                case CrmOperation.Update:
                case CrmOperation.Delete:
                    noQueryControl.Bind(taskConfig);
                    break;
            }

            ShowOperationControl();

            AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        private void executeButton_Click(object sender, EventArgs e)
        {
            object result = null;
            try
            {
                ReadTaskConfig();

                // Values for script placeholders are asked for first; cancelling that dialog
                // returns without running the operation and without showing a result form.
                if (taskConfig.GetScriptValues().Any())
                {
                    using (var form = new CrmScriptValueForm())
                    {
                        form.Bind(taskConfig);
                        form.ShowDialog();
                        if (form.DialogResult != DialogResult.OK)
                            return;
                    }
                }

                using (var frm = new ExecuteActionForm())
                {
                    frm.SetExecuteLabel("execute " + taskConfig.Operation + " operation");
                    // The lambda assigns the captured result, so result stays null if the action
                    // never runs it.
                    frm.SetFunction(
                        () => { result = new CrmExecutor(privateConnector.CrmConnectionParameters).ExecuteOperation(taskConfig); });
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors become the result text, so the result form below shows them and no
                // exception leaves the click handler.
                result = "Operation execute exception:" + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine +
                         ex.ToString();
            }

            var form2 = new CrmExecuteResultForm();
            form2.Bind(result);
            form2.ShowDialog();
        }

        private void loadMetadataButton_Click(object sender, EventArgs e)
        {
            LoadMetadata(() => CrmCurrent.Metadata.ReLoad(privateConnector.CrmConnectionParameters));
        }

        /// <summary>
        /// Shared by Bind, which loads, and the reload button, which reloads; the action runs
        /// inside an ExecuteActionForm dialog, and an exception that reaches this method is shown
        /// in a message box, not rethrown.
        /// </summary>
        private static void LoadMetadata(Action loadAction)
        {
            try
            {
                using (var frm = new ExecuteActionForm())
                {
                    frm.SetExecuteLabel("loading metadata");
                    frm.SetFunction(loadAction);
                    frm.ShowDialog();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Load metadata exception:" + Environment.NewLine + e.AllMessages(), @"Load failed");
            }
        }
    }
}
