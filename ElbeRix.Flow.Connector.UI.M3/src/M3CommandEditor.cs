using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.UI;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.M3.Contracts;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.M3;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Connector.UI.M3
{
    #region dialog file (do not edit)
    partial class M3CommandEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            this.selectedProgram = new System.Windows.Forms.TextBox();
            this.getProgram = new System.Windows.Forms.Button();
            this.selectedTransaction = new System.Windows.Forms.TextBox();
            this.handleExceptionsManually = new System.Windows.Forms.CheckBox();
            this.iteratorSelector = new ElbeRix.Controls.Variable.VariableBrowserControl();
            this.parametersPropertyGrid = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
            this.checkBoxReversable = new System.Windows.Forms.CheckBox();
            this.checkBoxRecordLimit = new System.Windows.Forms.CheckBox();
            this.numericUpDownNumRecord = new System.Windows.Forms.NumericUpDown();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelRecordLimit = new System.Windows.Forms.Panel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelMiddle = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageInput = new System.Windows.Forms.TabPage();
            this.tabPageOutput = new System.Windows.Forms.TabPage();
            this.outputPropertyGrid = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumRecord)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.panelRecordLimit.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelMiddle.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageInput.SuspendLayout();
            this.tabPageOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(-3, 5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(50, 13);
            label1.TabIndex = 0;
            label1.Text = "Program";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(-3, 31);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(65, 13);
            label2.TabIndex = 4;
            label2.Text = "Transaction";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new System.Drawing.Point(-3, 61);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(45, 13);
            label3.TabIndex = 8;
            label3.Text = "Iterator";
            // 
            // selectedProgram
            // 
            this.selectedProgram.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedProgram.Location = new System.Drawing.Point(69, 2);
            this.selectedProgram.Name = "selectedProgram";
            this.selectedProgram.ReadOnly = true;
            this.selectedProgram.Size = new System.Drawing.Size(343, 20);
            this.selectedProgram.TabIndex = 1;
            // 
            // getProgram
            // 
            this.getProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.getProgram.Location = new System.Drawing.Point(415, 0);
            this.getProgram.Name = "getProgram";
            this.getProgram.Size = new System.Drawing.Size(29, 23);
            this.getProgram.TabIndex = 2;
            this.getProgram.Text = "...";
            this.getProgram.UseVisualStyleBackColor = true;
            this.getProgram.Click += new System.EventHandler(this.getProgram_Click);
            // 
            // selectedTransaction
            // 
            this.selectedTransaction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedTransaction.Location = new System.Drawing.Point(69, 28);
            this.selectedTransaction.Name = "selectedTransaction";
            this.selectedTransaction.ReadOnly = true;
            this.selectedTransaction.Size = new System.Drawing.Size(343, 20);
            this.selectedTransaction.TabIndex = 6;
            // 
            // handleExceptionsManually
            // 
            this.handleExceptionsManually.AutoSize = true;
            this.handleExceptionsManually.Dock = System.Windows.Forms.DockStyle.Top;
            this.handleExceptionsManually.Enabled = false;
            this.handleExceptionsManually.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.handleExceptionsManually.Location = new System.Drawing.Point(0, 0);
            this.handleExceptionsManually.Name = "handleExceptionsManually";
            this.handleExceptionsManually.Size = new System.Drawing.Size(444, 17);
            this.handleExceptionsManually.TabIndex = 9;
            this.handleExceptionsManually.Text = "Errors will be handled manually";
            this.handleExceptionsManually.UseVisualStyleBackColor = true;
            this.handleExceptionsManually.CheckedChanged += new System.EventHandler(this.handleExceptionsManually_CheckedChanged);
            // 
            // iteratorSelector
            // 
            this.iteratorSelector.AllWhite = false;
            this.iteratorSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.iteratorSelector.Location = new System.Drawing.Point(69, 54);
            this.iteratorSelector.Name = "iteratorSelector";
            this.iteratorSelector.Size = new System.Drawing.Size(375, 26);
            this.iteratorSelector.TabIndex = 7;
            this.iteratorSelector.VariableReferenceChanged += new System.EventHandler(this.iteratorSelector_VariableReferenceChanged);
            // 
            // parametersPropertyGrid
            // 
            this.parametersPropertyGrid.AutoScroll = true;
            this.parametersPropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.parametersPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersPropertyGrid.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.parametersPropertyGrid.Location = new System.Drawing.Point(3, 3);
            this.parametersPropertyGrid.MinLabelWidth = 80;
            this.parametersPropertyGrid.Name = "parametersPropertyGrid";
            this.parametersPropertyGrid.PropertyGridAdapter = null;
            this.parametersPropertyGrid.Size = new System.Drawing.Size(430, 245);
            this.parametersPropertyGrid.TabIndex = 0;
            this.parametersPropertyGrid.WrapContents = false;
            // 
            // checkBoxReversable
            // 
            this.checkBoxReversable.AutoSize = true;
            this.checkBoxReversable.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxReversable.Enabled = false;
            this.checkBoxReversable.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxReversable.Location = new System.Drawing.Point(0, 17);
            this.checkBoxReversable.Name = "checkBoxReversable";
            this.checkBoxReversable.Size = new System.Drawing.Size(444, 17);
            this.checkBoxReversable.TabIndex = 10;
            this.checkBoxReversable.Text = "Step can be repeated";
            this.checkBoxReversable.UseVisualStyleBackColor = true;
            this.checkBoxReversable.CheckedChanged += new System.EventHandler(this.checkBoxReversable_CheckedChanged);
            // 
            // checkBoxRecordLimit
            // 
            this.checkBoxRecordLimit.AutoSize = true;
            this.checkBoxRecordLimit.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxRecordLimit.Location = new System.Drawing.Point(0, 3);
            this.checkBoxRecordLimit.Name = "checkBoxRecordLimit";
            this.checkBoxRecordLimit.Size = new System.Drawing.Size(87, 17);
            this.checkBoxRecordLimit.TabIndex = 11;
            this.checkBoxRecordLimit.Text = "Record limit";
            this.checkBoxRecordLimit.UseVisualStyleBackColor = true;
            this.checkBoxRecordLimit.CheckedChanged += new System.EventHandler(this.checkBoxRecordLimit_CheckedChanged);
            // 
            // numericUpDownNumRecord
            // 
            this.numericUpDownNumRecord.Enabled = false;
            this.numericUpDownNumRecord.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownNumRecord.Location = new System.Drawing.Point(91, 2);
            this.numericUpDownNumRecord.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownNumRecord.Name = "numericUpDownNumRecord";
            this.numericUpDownNumRecord.Size = new System.Drawing.Size(108, 20);
            this.numericUpDownNumRecord.TabIndex = 12;
            this.numericUpDownNumRecord.ThousandsSeparator = true;
            this.numericUpDownNumRecord.ValueChanged += new System.EventHandler(this.numericUpDownNumRecords_ValueChanged);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panelRecordLimit);
            this.panelBottom.Controls.Add(this.checkBoxReversable);
            this.panelBottom.Controls.Add(this.handleExceptionsManually);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 364);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(444, 59);
            this.panelBottom.TabIndex = 13;
            // 
            // panelRecordLimit
            // 
            this.panelRecordLimit.Controls.Add(this.checkBoxRecordLimit);
            this.panelRecordLimit.Controls.Add(this.numericUpDownNumRecord);
            this.panelRecordLimit.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRecordLimit.Location = new System.Drawing.Point(0, 34);
            this.panelRecordLimit.Name = "panelRecordLimit";
            this.panelRecordLimit.Size = new System.Drawing.Size(444, 34);
            this.panelRecordLimit.TabIndex = 13;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(label1);
            this.panelTop.Controls.Add(label2);
            this.panelTop.Controls.Add(this.iteratorSelector);
            this.panelTop.Controls.Add(this.getProgram);
            this.panelTop.Controls.Add(label3);
            this.panelTop.Controls.Add(this.selectedTransaction);
            this.panelTop.Controls.Add(this.selectedProgram);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(444, 87);
            this.panelTop.TabIndex = 14;
            // 
            // panelMiddle
            // 
            this.panelMiddle.Controls.Add(this.tabControl1);
            this.panelMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMiddle.Location = new System.Drawing.Point(0, 87);
            this.panelMiddle.Name = "panelMiddle";
            this.panelMiddle.Size = new System.Drawing.Size(444, 277);
            this.panelMiddle.TabIndex = 15;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageInput);
            this.tabControl1.Controls.Add(this.tabPageOutput);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(444, 277);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageInput
            // 
            this.tabPageInput.Controls.Add(this.parametersPropertyGrid);
            this.tabPageInput.Location = new System.Drawing.Point(4, 22);
            this.tabPageInput.Name = "tabPageInput";
            this.tabPageInput.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInput.Size = new System.Drawing.Size(436, 251);
            this.tabPageInput.TabIndex = 0;
            this.tabPageInput.Text = "Input";
            this.tabPageInput.UseVisualStyleBackColor = true;
            // 
            // tabPageOutput
            // 
            this.tabPageOutput.Controls.Add(this.outputPropertyGrid);
            this.tabPageOutput.Location = new System.Drawing.Point(4, 22);
            this.tabPageOutput.Name = "tabPageOutput";
            this.tabPageOutput.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOutput.Size = new System.Drawing.Size(436, 251);
            this.tabPageOutput.TabIndex = 1;
            this.tabPageOutput.Text = "Output";
            this.tabPageOutput.UseVisualStyleBackColor = true;
            // 
            // outputPropertyGrid
            // 
            this.outputPropertyGrid.AutoScroll = true;
            this.outputPropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.outputPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outputPropertyGrid.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.outputPropertyGrid.Location = new System.Drawing.Point(3, 3);
            this.outputPropertyGrid.MinLabelWidth = 80;
            this.outputPropertyGrid.Name = "outputPropertyGrid";
            this.outputPropertyGrid.PropertyGridAdapter = null;
            this.outputPropertyGrid.Size = new System.Drawing.Size(430, 245);
            this.outputPropertyGrid.TabIndex = 1;
            this.outputPropertyGrid.WrapContents = false;
            // 
            // M3CommandEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMiddle);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.Name = "M3CommandEditor";
            this.Size = new System.Drawing.Size(444, 423);
            this.Load += new System.EventHandler(this.M3CommandEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumRecord)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.panelRecordLimit.ResumeLayout(false);
            this.panelRecordLimit.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelMiddle.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageInput.ResumeLayout(false);
            this.tabPageOutput.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TextBox selectedProgram;
        private Button getProgram;
        private AmazingPropertyGrid parametersPropertyGrid;
        private TextBox selectedTransaction;
        private VariableBrowserControl iteratorSelector;
        private CheckBox handleExceptionsManually;
        private CheckBox checkBoxReversable;
        private CheckBox checkBoxRecordLimit;
        private NumericUpDown numericUpDownNumRecord;
        private Panel panelBottom;
        private Panel panelRecordLimit;
        private Panel panelTop;
        private Panel panelMiddle;
        private TabControl tabControl1;
        private TabPage tabPageInput;
        private TabPage tabPageOutput;
        private AmazingPropertyGrid outputPropertyGrid;
    

    }
    #endregion

    public partial class M3CommandEditor : UserControl, IFlowConnectorTaskEditor
    {
        private string programName, programDescription;
        private Command command;
        private IVariableSpace variableSpace;
        private IApiConnectorServiceFactory connectorServiceFactory;
        private readonly M3Connector connector;

        public const string ELEMENT_NAME = "movex";

        public M3CommandEditor(M3Connector connectorInstance)
        {
            InitializeComponent();
            connector = connectorInstance;
        }

        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, 
            IApiConnectorServiceFactory factoryOrNull)
        {
            this.variableSpace = variableSpace;
            this.connectorServiceFactory = factoryOrNull;
            if (connectorServiceFactory == null)
            {
                MessageBox.Show("Cannot establish connection to the connector API. " +
                                Environment.NewLine +
                                "Possible connector data corruption or non-certified connector usage. ",
                    "Connector service failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ParentForm?.Close();
                return;
            }

            if (commandElementOrNull == null)
            {
                iteratorSelector.Bind(this.variableSpace, null, true, WorkflowVariable.VariableType.LIST);
                return;
            }

            foreach (var element in commandElementOrNull.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "script":
                        command = new Script(element);
                        break;
                    case "singleValueQuery":
                        command = new SingleValueQuery(element);
                        break;
                    case "singleRecordQuery":
                        command = new SingleRecordQuery(element);
                        break;
                    case "recordSetQuery":
                        command = new TableQuery(element);
                        break;
                    default:
                        throw new System.IO.InvalidDataException("Element type '" + element.Name.LocalName + "' is unknown.");
                }
            }
            programName = command.Name;
            programDescription = command.Description;
            handleExceptionsManually.Enabled = true;
            checkBoxReversable.Enabled = true;
            handleExceptionsManually.Checked = command.HandleErrorsManually;
            checkBoxReversable.Checked = command.ReversableOverride;
            if(command.RecordLimit >= 0)
            {
                numericUpDownNumRecord.Value = Math.Min(command.RecordLimit , numericUpDownNumRecord.Maximum);
            }
            checkBoxRecordLimit.Checked = (command.RecordLimitEnabled);
            SetupOutputPropertyGrid();
            PopulateUI();
            HelpContextChanged?.Invoke(this, string.Empty);
        }

        private void SetupOutputPropertyGrid()
        {
            // dynamically create a type to contain the properties in the Transaction object

            AssemblyBuilder assemblyBuilder =
                AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName {Name = "M3Output"},
                    AssemblyBuilderAccess.RunAndSave);
            var module = assemblyBuilder.DefineDynamicModule("M3OutputModule");

            TypeBuilder typeBuilder = module.DefineType("Outputs", TypeAttributes.Public);

            // Add a 'public property' to the class, based on the field information
            foreach (var field in command.Transaction.OutputFields)
            {
                AddProperty(typeBuilder, field);
            }

            Type type = typeBuilder.CreateType();
            var outputFields = Activator.CreateInstance(type);

            // set all the properties to useful values
            foreach (var outputInformation in command.Transaction.OutputFields)
            {
                type.GetProperty(outputInformation.Name)?.SetValue(outputFields, !outputInformation.Omitted);
            }

            // create an adapter for the PropertyGrid
            var pgadapter = new ReflectingPropertyGridAdapter(outputFields, null);
            pgadapter.PropertyChanged += (sender, o) =>
            {
                var wrapper = (sender as IReflectingPropertyGridItem);
                var changedOutputInfo =
                    command.Transaction.OutputFields.First(m => m.Name == wrapper?.PropertyInfo.Name);
                changedOutputInfo.Omitted = !bool.Parse(o.ToString());
            };
            outputPropertyGrid.PropertyGridAdapter = pgadapter;
        }

        private static void AddProperty(TypeBuilder typeBuilder, M3Field outputField)
        {
            // Define a private field that will back up the property values
            FieldBuilder field = typeBuilder.DefineField("m_" + outputField, typeof(bool), FieldAttributes.Private);

            // Define the property 
            PropertyBuilder property = typeBuilder.DefineProperty(outputField.Name,
                PropertyAttributes.None,
                CallingConventions.Any,
                typeof(bool),
                null);

            MethodAttributes methodAttributes =
                MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
            // Define the 'get' accessor method (it only returns the value of the private field)
            MethodBuilder getMethod = typeBuilder.DefineMethod("get_" + outputField,
                methodAttributes,
                typeof(bool),
                Type.EmptyTypes);
            ILGenerator getMethodIlGenerator = getMethod.GetILGenerator();
            getMethodIlGenerator.Emit(OpCodes.Ldarg_0);
            getMethodIlGenerator.Emit(OpCodes.Ldfld, field);
            getMethodIlGenerator.Emit(OpCodes.Ret);

            // Define the 'set' accessor method (it only sets the value of the field)
            MethodBuilder setMethod = typeBuilder.DefineMethod("set_" + outputField,
                methodAttributes,
                null,
                new[] {typeof(bool)});
            ILGenerator setMethodIlGenerator = setMethod.GetILGenerator();
            setMethodIlGenerator.Emit(OpCodes.Ldarg_0);
            setMethodIlGenerator.Emit(OpCodes.Ldarg_1);
            setMethodIlGenerator.Emit(OpCodes.Stfld, field);
            setMethodIlGenerator.Emit(OpCodes.Ret);

            // map the two methods created above to our PropertyBuilder to complete the 
            // property's definition.
            property.SetGetMethod(getMethod);
            property.SetSetMethod(setMethod);

            // Ahora se amplia con el nombre
            property.SetCustomAttribute(new CustomAttributeBuilder(
                typeof(DisplayNameAttribute).GetConstructor(new[] {typeof(string)}),
                new object[] {outputField.Name.Replace("&", "&&") + " (" + outputField.Description + ")"}));
        }

        private void PopulateUI()
        {
            selectedProgram.Text = programName + " - " + programDescription;
            if (command?.Transaction != null)
            {
                selectedTransaction.Text = command.Transaction.ToString();

                VariableUsage iteratorVariableUsageFromCommand = command?.Iterator;

                iteratorSelector.Bind(variableSpace, iteratorVariableUsageFromCommand, true, WorkflowVariable.VariableType.LIST);

                parametersPropertyGrid.PropertyGridAdapter = command?.Transaction != null
                    ? new M3CommandPropertyGridAdapter(command.InputFields, variableSpace,iteratorVariableUsageFromCommand)
                    : null;
            }

            handleExceptionsManually.Enabled = command != null;
            checkBoxReversable.Enabled = command != null;

            panelRecordLimit.Enabled = (RootOutputType == FlowConnectorOutputType.ForEach);
            OnRootOutputTypeChanged();
        }

        #region IFlowConnectorTaskEditor implementation

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                yield return new XElement(ELEMENT_NAME, command.AsXElement);
            }
        }

        public bool IsReversible => checkBoxReversable.Checked;

        public bool IsTrigger => false;

        public Control Control => this;

        public bool IsAcceptable => command != null;

        public event EventHandler<EventArgs> AcceptableChanged;

        public FlowConnectorOutputType RootOutputType
        {
            get
            {
                if (command == null)
                    return default(FlowConnectorOutputType);

                if (command.HasIterator)
                    return FlowConnectorOutputType.ForEach;

                switch (command.Type)
                {
                    case M3Command.CommandType.SingleValue: return FlowConnectorOutputType.Single;
                    case M3Command.CommandType.SingleRecord: return FlowConnectorOutputType.DocumentSet;
                    case M3Command.CommandType.Recordset: return FlowConnectorOutputType.ForEach;
                    default: return default(FlowConnectorOutputType);
                }
            }
        }

        public bool IsEditable { get; set; }

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        #endregion

        private void OnRootOutputTypeChanged()
        {
            RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void getProgram_Click(object sender, EventArgs e)
        {
            var methodSelectForm = new MethodSelectForm();
            var progressForm = new OperationProgressInfoForm {Icon = Form.ActiveForm?.Icon};
            
            // load the service metadata
            // will be forwarded to MethodSelectForm.Bind directly to avoid multiple instance loading
            IWcfClient<IApiConnectorMetadataService> metaService = null;
            progressForm.Run(() =>
            {
                progressForm.AutoIncreaseProgress(100, 500, 4, false);
                progressForm.AddLog(OperationProgressSourceLevels.Information, "Loading connector metadata");
                metaService = connectorServiceFactory.GetMetadataService(connector);
                return null;
            }, null, exception =>
            {
                return true;
            }, true, true);
            var metadataCachingDecorator = new WcfMetadataCachingDecorator(metaService, connector,
                connector.InstanceName);
            methodSelectForm.Bind(metadataCachingDecorator, connector.Configuration,
                progressForm, connector.InstanceName, 
                null);
            methodSelectForm.ShowFilterOnLoadedNodesPanel = true;

            if (methodSelectForm.ShowDialog() == DialogResult.OK)
            {
                OperationDescription operationDescription = methodSelectForm.ResultMethod;

                if (operationDescription is M3TransactionDescription selectedMethod)
                {
                    programName = selectedMethod.Program.Identifier;
                    programDescription = selectedMethod.Program.Description;

                    M3Transaction.TransactionType transactionType;
                    switch (selectedMethod.Type)
                    {
                        case TransactionType.Single:
                            transactionType = M3Transaction.TransactionType.Single;
                            break;
                        case TransactionType.Multiple:
                            transactionType = M3Transaction.TransactionType.Multiple;
                            break;
                        case TransactionType.Update:
                            transactionType = M3Transaction.TransactionType.Update;
                            break;
                        case TransactionType.Insert:
                            transactionType = M3Transaction.TransactionType.Insert;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    List<M3FieldDescription> fieldDescriptions = new List<M3FieldDescription>();

                    progressForm.Run(() =>
                    {
                        progressForm.AutoIncreaseProgress(100, 500, 4, false);
                        progressForm.AddLog(OperationProgressSourceLevels.Information, "Loading fields");
                        var parameterRequest = new GetParametersRequest
                        {
                            Configuration = connector.Configuration.ToDictionary(kvp => kvp.Key, kvp => kvp.Value),
                            Operation = selectedMethod,
                            NonCachedDataRequired = methodSelectForm.MetadataRefreshed
                        };
                        var response = metadataCachingDecorator.Call(service => service.GetParameters(parameterRequest));
                        fieldDescriptions = response.Parameters.OfType<M3FieldDescription>().ToList();
                        return null;
                    }, null, exception =>
                    {
                        return true;
                    }, true, true);

                    M3Transaction transaction = new M3Transaction(
                        selectedMethod.Identifier, selectedMethod.Description, transactionType,
                        fieldDescriptions.Where(f => f.Direction == M3FieldUtil.FieldDirection.Input)
                            .Select(M3Field.FromContract)
                            .ToArray(),
                        fieldDescriptions.Where(f => f.Direction == M3FieldUtil.FieldDirection.Output)
                            .Select(M3Field.FromContract)
                            .ToArray());
                    switch (transaction.Type)
                    {
                        case M3Transaction.TransactionType.Single:
                            command = new SingleRecordQuery(programName, programDescription, transaction, null,
                                handleExceptionsManually.Checked, checkBoxReversable.Checked);
                            break;
                        case M3Transaction.TransactionType.Multiple:
                            command = new TableQuery(programName, programDescription, transaction, null,
                                handleExceptionsManually.Checked, checkBoxReversable.Checked);
                            break;
                        default:
                            command = new Script(programName, programDescription, transaction, null,
                                handleExceptionsManually.Checked, checkBoxReversable.Checked);
                            break;
                    }

                    SetupOutputPropertyGrid();
                }
                else
                {
                    command = null;
                    return;
                }
            }

            if (command != null)
                checkBoxReversable.Checked = (command.Type != M3Command.CommandType.Script);
            PopulateUI();
        }

        private void iteratorSelector_VariableReferenceChanged(object sender, EventArgs e)
        {
            if (command == null)
                return;

            parametersPropertyGrid.PropertyGridAdapter = new M3CommandPropertyGridAdapter(command.InputFields, variableSpace,
                iteratorSelector.VariableUsage);

            var variableValue = (iteratorSelector.VariableUsage == null) ? string.Empty : iteratorSelector.VariableUsage.ToString();
            
            command.SetIterator(variableValue);
        }

        private void handleExceptionsManually_CheckedChanged(object sender, EventArgs e)
        {
            command.HandleErrorsManually = handleExceptionsManually.Checked;
        }

        private void checkBoxReversable_CheckedChanged(object sender, EventArgs e)
        {
            command.ReversableOverride = checkBoxReversable.Checked;
        }

        private void checkBoxRecordLimit_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownNumRecord.Enabled = checkBoxRecordLimit.Checked;
            command.RecordLimitEnabled = checkBoxRecordLimit.Checked;
        }

        private void numericUpDownNumRecords_ValueChanged(object sender, EventArgs e)
        {
            command.RecordLimit = (int)numericUpDownNumRecord.Value;
        }
        
        private void M3CommandEditor_Load(object sender, EventArgs e)
        {
            if (RootOutputType == FlowConnectorOutputType.ForEach)
            {
                panelRecordLimit.Enabled = true;
                return;

            }
            panelRecordLimit.Enabled = false;
        }
    }
}
