/*
 * A WinForms control that lets a user pick an operation of an API connector, set its input values,
 * choose which outputs to keep and optionally pick a table variable as iterator, then stores the
 * choice as task XML. SetApiConnector has to run before Bind or the select button, because both
 * read the connector field. Bind restores a saved command, and the select button loads metadata
 * through the factory, shows MethodSelectForm, fetches parameters when they are missing, and
 * rebuilds both grids. selectedMethod is the shared state that the grids, the host events and the
 * IsAcceptable, IsReversible and RootOutputType properties all read. CommandElementContents turns
 * that state back into XML through a fresh MethodCallTask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.UI
{
	public class ApiConnectorTaskEditor : UserControl, IFlowConnectorTaskEditor
	{
		private ApiConnectorBase connector;

		private IVariableSpace variableSpace;

		/// <summary>
		/// The chosen operation; null means nothing is selected, and then IsAcceptable,
		/// IsReversible and RootOutputType all report the empty case.
		/// </summary>
		private OperationDescription selectedMethod;

		private MethodCallTask task;

		private IApiConnectorServiceFactory factory;

		/// <summary>
		/// Set to true from the connector configuration in Bind or on selection; nothing in this
		/// class sets it back to false.
		/// </summary>
		private bool _allowLeadingZero;

		/// <summary>
		/// Created once and reused for the metadata load and for every parameter request, so its
		/// status carries over between runs.
		/// </summary>
		private readonly OperationProgressInfoForm progressForm;

		private IContainer components;

		private AmazingPropertyGrid parameterPropertyGrid;

		private Label labelMethod;

		private Button buttonSelectOperation;

		private Panel panelSelectOperation;

		private TabControl tabControlInputOutput;

		private TabPage tabPageInput;

		private TabPage tabPageOutput;

		private AmazingPropertyGrid outputPropertyGrid;

		private Panel panelInputOutput;

		private Panel panelIterator;

		private VariableBrowserControl iteratorSelector;

		private ToolTip toolTip1;

		private Panel panel2;

		private LinkLabel linkLabelExportFile;

		private Panel panel1;

		public event EventHandler<EventArgs> AcceptableChanged;

		public event EventHandler<EventArgs> RootOutputTypeChanged;

		public event EventHandler<string> HelpContextChanged;

		public ApiConnectorTaskEditor()
		{
			InitializeComponent();
			OperationProgressInfoForm operationProgressInfoForm = new OperationProgressInfoForm();
			// Takes the icon of whichever form is active when the control is built; it is null if
			// no form is active.
			operationProgressInfoForm.Icon = Form.ActiveForm?.Icon;
			progressForm = operationProgressInfoForm;
		}

		/// <summary>
		/// When outputs can't be configured, the input grid is moved straight into panelInputOutput
		/// in place of the tab control, so the output tab and panelIterator (which lived on
		/// tabPageInput) leave the control tree.
		/// </summary>
		internal void SetApiConnector(ApiConnectorBase connector)
		{
			this.connector = connector;
			if (!connector.SupportsOutputConfiguration)
			{
				tabPageInput.Controls.Clear();
				panelInputOutput.Controls.Clear();
				panelInputOutput.Controls.Add(parameterPropertyGrid);
			}
			if (connector.SupportsIterators)
			{
				panelIterator.Visible = true;
			}
		}

		/// <summary>
		/// Restores the editor from a saved command element. The cast fails if ParseTask returns
		/// anything other than a MethodCallTask.
		/// </summary>
		public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factory)
		{
			this.variableSpace = variableSpace;
			this.factory = factory;
			if (commandElementOrNull != null)
			{
				task = (MethodCallTask)connector.ParseTask(commandElementOrNull);
				selectedMethod = task?.OperationDescription;
				if (selectedMethod != null)
				{
					string separator = " ― ";
					OperationDescription operationDescription = selectedMethod;
					IEnumerable<string> parentNames;
					if (operationDescription == null)
					{
						parentNames = null;
					}
					else
					{
						ParentNode[] parentNodes = operationDescription.ParentNodes;
						if (parentNodes == null)
						{
							parentNames = null;
						}
						else
						{
							parentNames = from p in parentNodes
								select p.DisplayName;
						}
					}
					if (parentNames == null)
					{
						// A single empty name joins to "", so the Length check below drops the
						// prefix; with parents "Sales" and "Orders" and a method "Create" the
						// label reads "Sales ― Orders ― Create".
						parentNames = Enumerable.Repeat(string.Empty, 1);
					}
					string parentPath = string.Join(separator, parentNames);
					labelMethod.Text = ((parentPath.Length > 0) ? (parentPath + " ― ") : "") + selectedMethod.DisplayName;
					// ToDictionary throws if the configuration holds a key twice; only the exact
					// text "Yes" turns leading zeros on.
					Dictionary<string, string> config = connector.Configuration.ToDictionary((KeyValuePair<string, string> kvp) => kvp.Key, (KeyValuePair<string, string> kvp) => kvp.Value);
					if (config.ContainsKey("AllowLeadingZerosInDecimals") && config["AllowLeadingZerosInDecimals"] == "Yes")
					{
						_allowLeadingZero = true;
					}
					// The grid is given the iterator stored in the task rather than the selector's
					// current value.
					parameterPropertyGrid.PropertyGridAdapter = new RuntimeValueGridAdapter(selectedMethod.Inputs.ToList(), variableSpace, task?.Iterator)
					{
						allowLeadingZero = _allowLeadingZero
					};
					IList<OutputParamterDescription> outputs = selectedMethod.Outputs;
					OutputParameterGridAdapter outputParameterGridAdapter = new OutputParameterGridAdapter(outputs?.ToList());
					outputPropertyGrid.PropertyGridAdapter = outputParameterGridAdapter;
					// Omitting an output can change RootOutputType, so the host is asked to
					// re-read it.
					outputParameterGridAdapter.OmitStatusChanged += delegate
					{
						RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
					};
					HelpContextChanged?.Invoke(this, selectedMethod.HelpLink);
					linkLabelExportFile.Visible = selectedMethod?.FileInputRequirement != null;
					iteratorSelector.Bind(variableSpace, task?.Iterator, showFieldsFromOtherSheets: true, WorkflowVariable.VariableType.Table);
				}
				iteratorSelector.Bind(variableSpace, task?.Iterator, showFieldsFromOtherSheets: true, WorkflowVariable.VariableType.Table);
			}
			else
			{
				// Without a stored command the selector starts with no table chosen.
				iteratorSelector.Bind(variableSpace, null, showFieldsFromOtherSheets: true, WorkflowVariable.VariableType.Table);
			}
			// Runs on every Bind path; with no method selected the null check skips it.
			selectedMethod?.AttachInputsEvents();
		}

		/// <summary>
		/// Builds a snapshot from the current selection, api source and iterator; selectedMethod
		/// may still be null here.
		/// </summary>
		private MethodCallTask ToTask()
		{
			return new MethodCallTask(selectedMethod, connector.ApiSource, iteratorSelector.VariableUsage);
		}

		public IEnumerable<XElement> CommandElementContents
		{
			get
			{
				// Yields exactly one element and builds it anew on each enumeration.
				yield return ToTask().ToXml();
			}
		}

		public Control Control => this;

		public bool IsAcceptable
		{
			get
			{
				if (connector.ValidateMethodInputInDesignTime)
				{
					if (selectedMethod != null)
					{
						// All returns true on an empty sequence, so an operation with no
						// validatable inputs is acceptable.
						return parameterPropertyGrid.PropertyGridAdapter.AllItems.OfType<RuntimeValueItem>().Select((RuntimeValueItem mi) => mi.IsValid).All((bool valid) => valid);
					}
					return false;
				}
				// Without design-time validation, any selection at all is enough.
				return selectedMethod != null;
			}
		}

		public bool IsTrigger => selectedMethod is TriggerDescription;

		public bool IsEditable { get; set; }

		public bool IsReversible
		{
			get
			{
				if (selectedMethod != null)
				{
					return !selectedMethod.HasSideEffects;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks run in order: no method or no outputs gives None; an iterator with any kept
		/// output gives DataTable; one output maps its own type, or None if omitted; more than one
		/// gives ComplexObject. For example, two outputs both omitted with no iterator still reach
		/// ComplexObject.
		/// </summary>
		public FlowConnectorOutputType RootOutputType
		{
			get
			{
				if (selectedMethod == null)
				{
					return FlowConnectorOutputType.None;
				}
				if (!selectedMethod.Outputs.Any())
				{
					return FlowConnectorOutputType.None;
				}
				// The iterator counts as set when its string form is not blank.
				if (!string.IsNullOrWhiteSpace(iteratorSelector.VariableUsage?.ToString()) && selectedMethod.Outputs.Any((OutputParamterDescription x) => !x.Omitted))
				{
					return FlowConnectorOutputType.DataTable;
				}
				if (selectedMethod.Outputs.Count == 1)
				{
					if (selectedMethod.Outputs.First().Omitted)
					{
						return FlowConnectorOutputType.None;
					}
					return FlowConnectorUIUtil.ConnectorOutputTypeFromVariableType(selectedMethod.Outputs.First().Type);
				}
				return FlowConnectorOutputType.ComplexObject;
			}
		}

		private void buttonSelectMethod_Click(object sender, EventArgs e)
		{
			// Kept so values from the earlier selection can be carried over if the same operation
			// is picked again.
			OperationDescription previousDescription = selectedMethod;
			MethodSelectForm methodSelectForm = new MethodSelectForm();
			if (ParentForm != null)
			{
				methodSelectForm.Icon = ParentForm.Icon;
				methodSelectForm.ShowIcon = methodSelectForm.Icon != null;
			}
			methodSelectForm.ShowFilterPanel = connector.MethodSelectionUISettings.ShowFilterPanel;
			methodSelectForm.ShowFilterOnLoadedNodesPanel = connector.MethodSelectionUISettings.ShowFilterOnLoadedPanel;
			methodSelectForm.AsyncExpanding = connector.MethodSelectionUISettings.AsyncExpanding;
			methodSelectForm.LoadNodesOnDemand = connector.MethodSelectionUISettings.LoadNodesOnDemand;
			methodSelectForm.MetadataRefreshed = false;
			IWcfClient<IApiConnectorMetadataService> metaService = null;
			progressForm.Run(delegate
			{
				progressForm.AutoIncreaseProgress(100.0, 500L, 4);
				progressForm.AddLog(OperationProgressSourceLevels.All, "Loading connector metadata");
				metaService = factory.GetMetadataService(connector);
				return null;
			}, null, (Exception exception) => true);
			// A copy, so blanking RestProject below affects only the requests made here and not
			// connector.Configuration.
			Dictionary<string, string> config = (from kvp in connector.Configuration
				select kvp).ToDictionary((KeyValuePair<string, string> kvp) => kvp.Key, (KeyValuePair<string, string> kvp) => kvp.Value);
			if (config.ContainsKey("RestProject"))
			{
				config["RestProject"] = "";
			}
			if (config.ContainsKey("AllowLeadingZerosInDecimals") && config["AllowLeadingZerosInDecimals"] == "Yes")
			{
				_allowLeadingZero = true;
			}
			// Always built, but used only when CacheMetadata is on.
			WcfMetadataCachingDecorator metadataCachingDecorator = new WcfMetadataCachingDecorator(metaService, connector, connector.InstanceName, connector.ConnectorId);
			if (!connector.CacheMetadata)
			{
				methodSelectForm.Bind(metaService, config, progressForm, connector.InstanceName, connector.IconService);
			}
			else
			{
				methodSelectForm.Bind(metadataCachingDecorator, config, progressForm, connector.InstanceName, connector.IconService);
			}
			methodSelectForm.PathSeparator = '.';
			methodSelectForm.SelectedFullPath = selectedMethod?.Identifier;
			if (ParentForm != null)
			{
				methodSelectForm.TopMost = ParentForm.TopMost;
			}
			if (selectedMethod?.ParentNodes != null && selectedMethod.ParentNodes.Length != 0)
			{
				// Passes the parent identifiers and then the method identifier as the path to
				// preselect.
				methodSelectForm.SetSelectedIdentifiers(selectedMethod.ParentNodes.Select((ParentNode p) => p.Identifier).And(selectedMethod.Identifier).ToArray());
			}
			if (methodSelectForm.ShowDialog() == DialogResult.OK)
			{
				// The selection form may return an operation without parameter lists; these are
				// then fetched.
				if (methodSelectForm.ResultMethod.Inputs == null || methodSelectForm.ResultMethod.Outputs == null)
				{
					progressForm.Run(delegate
					{
						progressForm.AddLog(OperationProgressSourceLevels.All, "Requesting parameters for " + methodSelectForm.ResultMethod.DisplayName);
						progressForm.AutoIncreaseProgress(85.0, 150L, 1);
						GetParametersRequest request = new GetParametersRequest
						{
							Operation = methodSelectForm.ResultMethod,
							Configuration = config,
							ConnectorName = connector.InstanceName
						};
						// The cache is skipped when caching is off or when the form refreshed the
						// metadata, so the parameters match the refreshed data.
						IList<MethodParameterDescription> parameters = ((!connector.CacheMetadata || methodSelectForm.MetadataRefreshed) ? metaService.Call((IApiConnectorMetadataService service) => service.GetParameters(request)).Parameters : metadataCachingDecorator.Call((IApiConnectorMetadataService service) => service.GetParameters(request)).Parameters);
						// Parameters are split by runtime type; a parameter that is neither an
						// input nor an output description is dropped.
						methodSelectForm.ResultMethod.Inputs = (from p in parameters
							where p is InputParameterDescription
							select p).Cast<InputParameterDescription>().ToList();
						methodSelectForm.ResultMethod.Outputs = (from p in parameters
							where p is OutputParamterDescription
							select p).Cast<OutputParamterDescription>().ToList();
						return null;
					}, null);
				}
				// If either list is still null, the selection is abandoned and the previous method
				// and label stay.
				if (methodSelectForm.ResultMethod.Inputs == null || methodSelectForm.ResultMethod.Outputs == null)
				{
					progressForm.ResetStatus();
				}
				else
				{
					selectedMethod = methodSelectForm.ResultMethod;
					// Defaults are set first, so values carried over from the old configuration
					// below overwrite them.
					SetDefaultValues(selectedMethod.Inputs);
					string separator = " ― ";
					OperationDescription operationDescription = selectedMethod;
					IEnumerable<string> parentNames;
					if (operationDescription == null)
					{
						parentNames = null;
					}
					else
					{
						ParentNode[] parentNodes = operationDescription.ParentNodes;
						if (parentNodes == null)
						{
							parentNames = null;
						}
						else
						{
							parentNames = from p in parentNodes
								select p.DisplayName;
						}
					}
					if (parentNames == null)
					{
						parentNames = Enumerable.Repeat(string.Empty, 1);
					}
					string parentPath = string.Join(separator, parentNames);
					labelMethod.Text = ((parentPath.Length > 0) ? (parentPath + " ― ") : "") + selectedMethod.DisplayName;
					// Carry-over matches inputs by identifier and by type name; an exception part
					// way through is swallowed, leaving the values copied so far.
					if (previousDescription != null && previousDescription.Identifier == selectedMethod.Identifier && DialogResult.Yes == MessageBox.Show("You have re-selected the same operation. Apply old configuration where applicable?", "Apply old configuration?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					{
						try
						{
							foreach (InputParameterDescription input in selectedMethod.Inputs)
							{
								InputParameterDescription previousInput = previousDescription.Inputs.FirstOrDefault((InputParameterDescription i) => i.Identifier == input.Identifier && AreTypesTheSame(i, input));
								if (previousInput != null)
								{
									input.RuntimeValue = previousInput.RuntimeValue.Clone();
									applyToChildren(input, previousInput);
								}
							}
						}
						catch
						{
						}
					}
					// The new grid uses the selector's current iterator, not the one from the
					// stored task.
					parameterPropertyGrid.PropertyGridAdapter = new RuntimeValueGridAdapter(selectedMethod.Inputs.ToList(), variableSpace, iteratorSelector.VariableUsage)
					{
						allowLeadingZero = _allowLeadingZero
					};
					OutputParameterGridAdapter outputParameterGridAdapter = new OutputParameterGridAdapter(selectedMethod.Outputs.ToList());
					outputPropertyGrid.PropertyGridAdapter = outputParameterGridAdapter;
					outputParameterGridAdapter.OmitStatusChanged += delegate
					{
						RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
					};
					linkLabelExportFile.Visible = selectedMethod?.FileInputRequirement != null;
					// Raised together so the host re-reads acceptability, output type and help for
					// the new operation.
					AcceptableChanged?.Invoke(this, EventArgs.Empty);
					RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
					HelpContextChanged?.Invoke(this, selectedMethod.HelpLink);
					selectedMethod?.AttachInputsEvents();
				}
			}
			// Walks nested members recursively, copying a value only where the same member with
			// the same type exists in the old tree.
			void applyToChildren(InputParameterDescription newInput, InputParameterDescription oldInput)
			{
				foreach (InputParameterDescription member in newInput.InputParameterDescriptions)
				{
					InputParameterDescription previousMember = oldInput.InputParameterDescriptions.FirstOrDefault((InputParameterDescription m) => m.Identifier == member.Identifier && AreTypesTheSame(m, member));
					if (previousMember != null)
					{
						member.RuntimeValue = previousMember.RuntimeValue.Clone();
						applyToChildren(member, previousMember);
					}
				}
			}
		}

		/// <summary>
		/// Compares only the text before the first comma of the type names, so "System.Int32,
		/// mscorlib" and "System.Int32, System.Private.CoreLib" match. If either name is blank the
		/// result is false, so untyped parameters never carry over.
		/// </summary>
		internal static bool AreTypesTheSame(MethodParameterDescription a, MethodParameterDescription b)
		{
			if (!string.IsNullOrWhiteSpace(a.DotNetTypeName) && !string.IsNullOrWhiteSpace(b.DotNetTypeName))
			{
				return a.DotNetTypeName.Split(',')[0] == b.DotNetTypeName.Split(',')[0];
			}
			return false;
		}

		/// <summary>
		/// Only inputs with a non-blank DefaultValue are touched. Each one is switched to Fixed
		/// mode and its text converted to the parameter type.
		/// </summary>
		private void SetDefaultValues(IEnumerable<InputParameterDescription> inputs)
		{
			foreach (InputParameterDescription input in inputs)
			{
				if (string.IsNullOrWhiteSpace(input.DefaultValue))
				{
					continue;
				}
				try
				{
					input.RuntimeValue.Mode = RuntimeMode.Fixed;
					if (input.DotNetType.IsEnum)
					{
						// Enum.Parse here is case-sensitive and also accepts numeric text.
						input.RuntimeValue.Value = Enum.Parse(input.DotNetType, input.DefaultValue);
					}
					else if (input.DotNetType.IsGenericType && input.DotNetType.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						// Nullable types convert to their underlying type, because
						// Convert.ChangeType can't target Nullable<T>.
						input.RuntimeValue.Value = Convert.ChangeType(input.DefaultValue, input.DotNetType.GetGenericArguments()[0]);
					}
					else
					{
						// Convert.ChangeType uses the current culture, so "1.5" for a double fails
						// where the decimal separator is a comma.
						input.RuntimeValue.Value = Convert.ChangeType(input.DefaultValue, input.DotNetType);
					}
				}
				catch
				{
					// On any conversion failure the input falls back to Auto mode.
					input.RuntimeValue.Mode = RuntimeMode.Auto;
				}
			}
		}

		/// <summary>
		/// A new iterator changes which values the inputs can refer to, and it can turn
		/// RootOutputType into DataTable, so both are refreshed.
		/// </summary>
		private void iteratorSelector_VariableReferenceChanged(object sender, EventArgs e)
		{
			if (selectedMethod != null)
			{
				parameterPropertyGrid.PropertyGridAdapter = new RuntimeValueGridAdapter(selectedMethod.Inputs.ToList(), variableSpace, iteratorSelector.VariableUsage);
				RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Writes the operation's required input file to a path the user picks; any exception,
		/// including one from the save itself, is shown as a message instead of escaping the
		/// handler.
		/// </summary>
		private void linkLabelExportFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = selectedMethod.FileInputRequirement.Extension;
				saveFileDialog.Filter = selectedMethod.FileInputRequirement.Filter;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					selectedMethod.FileInputRequirement.SaveFile(saveFileDialog.FileName);
					MessageBox.Show("File exported", "Done", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Failed to export", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Disposes the designer's component container, which owns the tooltip.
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
		/// Designer layout. panelSelectOperation is added after the fill panel, so it is docked
		/// first and takes the top strip, and panelInputOutput fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			labelMethod = new Label();
			buttonSelectOperation = new Button();
			panelSelectOperation = new Panel();
			tabControlInputOutput = new TabControl();
			tabPageInput = new TabPage();
			parameterPropertyGrid = new AmazingPropertyGrid();
			panelIterator = new Panel();
			iteratorSelector = new VariableBrowserControl();
			tabPageOutput = new TabPage();
			outputPropertyGrid = new AmazingPropertyGrid();
			panelInputOutput = new Panel();
			toolTip1 = new ToolTip(components);
			linkLabelExportFile = new LinkLabel();
			panel1 = new Panel();
			panel2 = new Panel();
			Label label3 = new Label();
			panelSelectOperation.SuspendLayout();
			tabControlInputOutput.SuspendLayout();
			tabPageInput.SuspendLayout();
			panelIterator.SuspendLayout();
			tabPageOutput.SuspendLayout();
			panelInputOutput.SuspendLayout();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			SuspendLayout();
			label3.Dock = DockStyle.Left;
			label3.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label3.Location = new Point(0, 3);
			label3.Name = "label3";
			label3.Size = new Size(48, 24);
			label3.TabIndex = 10;
			label3.Text = "Iterator";
			label3.TextAlign = ContentAlignment.MiddleLeft;
			toolTip1.SetToolTip(label3, "Execute operation for each row in selected table");
			labelMethod.Dock = DockStyle.Fill;
			labelMethod.Font = new Font("Segoe UI", 8.25f);
			labelMethod.ForeColor = Color.Black;
			labelMethod.Location = new Point(0, 0);
			labelMethod.Name = "labelMethod";
			labelMethod.Padding = new Padding(0, 0, 0, 3);
			labelMethod.Size = new Size(626, 24);
			labelMethod.TabIndex = 0;
			labelMethod.Text = "No operation selected";
			labelMethod.TextAlign = ContentAlignment.BottomLeft;
			buttonSelectOperation.Font = new Font("Segoe UI", 8.25f);
			buttonSelectOperation.ForeColor = Color.Black;
			buttonSelectOperation.Location = new Point(0, 0);
			buttonSelectOperation.Name = "buttonSelectOperation";
			buttonSelectOperation.Size = new Size(118, 24);
			buttonSelectOperation.TabIndex = 1;
			buttonSelectOperation.Text = "Select operation...";
			buttonSelectOperation.UseVisualStyleBackColor = true;
			buttonSelectOperation.Click += buttonSelectMethod_Click;
			panelSelectOperation.Controls.Add(panel2);
			panelSelectOperation.Controls.Add(panel1);
			panelSelectOperation.Dock = DockStyle.Top;
			panelSelectOperation.Location = new Point(0, 0);
			panelSelectOperation.Name = "panelSelectOperation";
			panelSelectOperation.Padding = new Padding(0, 0, 0, 5);
			panelSelectOperation.Size = new Size(697, 53);
			panelSelectOperation.TabIndex = 3;
			tabControlInputOutput.Controls.Add(tabPageInput);
			tabControlInputOutput.Controls.Add(tabPageOutput);
			tabControlInputOutput.Dock = DockStyle.Fill;
			tabControlInputOutput.Location = new Point(0, 0);
			tabControlInputOutput.Name = "tabControlInputOutput";
			tabControlInputOutput.SelectedIndex = 0;
			tabControlInputOutput.Size = new Size(697, 359);
			tabControlInputOutput.TabIndex = 0;
			tabPageInput.Controls.Add(parameterPropertyGrid);
			tabPageInput.Controls.Add(panelIterator);
			tabPageInput.Location = new Point(4, 22);
			tabPageInput.Name = "tabPageInput";
			tabPageInput.Padding = new Padding(3);
			tabPageInput.Size = new Size(689, 333);
			tabPageInput.TabIndex = 0;
			tabPageInput.Text = "Input";
			tabPageInput.UseVisualStyleBackColor = true;
			parameterPropertyGrid.AutoScroll = true;
			parameterPropertyGrid.BorderStyle = BorderStyle.FixedSingle;
			parameterPropertyGrid.CategoryComparer = null;
			parameterPropertyGrid.Dock = DockStyle.Fill;
			parameterPropertyGrid.FlowDirection = FlowDirection.TopDown;
			parameterPropertyGrid.Location = new Point(3, 33);
			parameterPropertyGrid.MinLabelWidth = 200;
			parameterPropertyGrid.Name = "parameterPropertyGrid";
			parameterPropertyGrid.PropertyGridAdapter = null;
			parameterPropertyGrid.Size = new Size(683, 297);
			parameterPropertyGrid.TabIndex = 2;
			parameterPropertyGrid.WrapContents = false;
			panelIterator.Controls.Add(iteratorSelector);
			panelIterator.Controls.Add(label3);
			panelIterator.Dock = DockStyle.Top;
			panelIterator.Location = new Point(3, 3);
			panelIterator.Name = "panelIterator";
			panelIterator.Padding = new Padding(0, 3, 0, 3);
			panelIterator.Size = new Size(683, 30);
			panelIterator.TabIndex = 11;
			panelIterator.Visible = false;
			iteratorSelector.AllWhite = false;
			iteratorSelector.Dock = DockStyle.Fill;
			iteratorSelector.Location = new Point(48, 3);
			iteratorSelector.Name = "iteratorSelector";
			iteratorSelector.Size = new Size(635, 24);
			iteratorSelector.TabIndex = 9;
			toolTip1.SetToolTip(iteratorSelector, "Execute operation for each row in selected table");
			iteratorSelector.VariableReferenceChanged += iteratorSelector_VariableReferenceChanged;
			tabPageOutput.Controls.Add(outputPropertyGrid);
			tabPageOutput.Location = new Point(4, 22);
			tabPageOutput.Name = "tabPageOutput";
			tabPageOutput.Padding = new Padding(3);
			tabPageOutput.Size = new Size(689, 333);
			tabPageOutput.TabIndex = 1;
			tabPageOutput.Text = "Output";
			tabPageOutput.UseVisualStyleBackColor = true;
			outputPropertyGrid.AutoScroll = true;
			outputPropertyGrid.BorderStyle = BorderStyle.FixedSingle;
			outputPropertyGrid.CategoryComparer = null;
			outputPropertyGrid.Dock = DockStyle.Fill;
			outputPropertyGrid.FlowDirection = FlowDirection.TopDown;
			outputPropertyGrid.Location = new Point(3, 3);
			outputPropertyGrid.MinLabelWidth = 80;
			outputPropertyGrid.Name = "outputPropertyGrid";
			outputPropertyGrid.PropertyGridAdapter = null;
			outputPropertyGrid.Size = new Size(683, 327);
			outputPropertyGrid.TabIndex = 3;
			outputPropertyGrid.WrapContents = false;
			panelInputOutput.Controls.Add(tabControlInputOutput);
			panelInputOutput.Dock = DockStyle.Fill;
			panelInputOutput.Location = new Point(0, 53);
			panelInputOutput.Name = "panelInputOutput";
			panelInputOutput.Size = new Size(697, 359);
			panelInputOutput.TabIndex = 2;
			linkLabelExportFile.Dock = DockStyle.Right;
			linkLabelExportFile.Location = new Point(626, 0);
			linkLabelExportFile.Name = "linkLabelExportFile";
			linkLabelExportFile.Size = new Size(71, 24);
			linkLabelExportFile.TabIndex = 2;
			linkLabelExportFile.TabStop = true;
			linkLabelExportFile.Text = "Export file...";
			linkLabelExportFile.TextAlign = ContentAlignment.MiddleRight;
			linkLabelExportFile.Visible = false;
			linkLabelExportFile.LinkClicked += linkLabelExportFile_LinkClicked;
			panel1.Controls.Add(buttonSelectOperation);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(697, 24);
			panel1.TabIndex = 3;
			panel2.Controls.Add(labelMethod);
			panel2.Controls.Add(linkLabelExportFile);
			panel2.Dock = DockStyle.Fill;
			panel2.Location = new Point(0, 24);
			panel2.Name = "panel2";
			panel2.Size = new Size(697, 24);
			panel2.TabIndex = 4;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(panelInputOutput);
			Controls.Add(panelSelectOperation);
			Name = "ApiConnectorTaskEditor";
			Size = new Size(697, 412);
			panelSelectOperation.ResumeLayout(false);
			tabControlInputOutput.ResumeLayout(false);
			tabPageInput.ResumeLayout(false);
			panelIterator.ResumeLayout(false);
			tabPageOutput.ResumeLayout(false);
			panelInputOutput.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
