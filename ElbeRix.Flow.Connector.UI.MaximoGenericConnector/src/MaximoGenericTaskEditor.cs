/*
 * A user-control editor for one Maximo task: the user picks a service, then one of its methods,
 * edits that method's input fields in a tree grid, can test-call it, and can choose its output
 * columns. The host drives it through IFlowConnectorTaskEditor. Bind reads saved XML into
 * taskConfig and loads the service into wrapper through the shared MaximoCurrent.Instance. The
 * combo handlers fill the same taskConfig and wrapper, and CommandElementContents copies grid
 * values back before serializing. Server work runs inside a modal ExecuteActionForm, with errors
 * sent to a result window instead of being thrown. Only the connector constructor creates
 * taskConfig and points MaximoCurrent at the connector's settings, and the other members rely on
 * both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.GridControls.TreeGridControl;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.CustomCellControl;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework.Util;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector
{
  public class MaximoGenericTaskEditor : UserControl, IFlowConnectorTaskEditor
  {
    /// <summary>
    /// Builds the controls and gives the name column the colors WsNode uses for read-only cells, so
    /// field names look fixed while values stay editable.
    /// </summary>
    public MaximoGenericTaskEditor()
    {
      InitializeComponent();
      // Name column fits its longest entry; the value column fills the remaining width, as set in
      // InitializeComponent.
      FieldName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
      FieldName.CellTemplate.Style.SelectionBackColor = WsNode.ReadOnlyBackColor;
      FieldName.CellTemplate.Style.BackColor = WsNode.ReadOnlyBackColor;
      FieldName.CellTemplate.Style.SelectionForeColor = WsNode.ActiveSelectionForekColor;
      // Header visual styles must be off, or the theme would override the gray header color set
      // next.
      wsTreeGrid.EnableHeadersVisualStyles = false;
      wsTreeGrid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(208, 208, 208);
      // If another editor already loaded services on the shared instance, the button reads "Reload
      // Services" from the start.
      UpdateLoadButtonName();
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the controls exist before Reload and
    /// EnableControls use them.
    /// </summary>
    public MaximoGenericTaskEditor(ElbeRix.Flow.Connector.MaximoGeneric.MaximoGenericConnector maximoGenericConnector) : this()
    {
      taskConfig = new MaximoGenericTaskConfig();
      // Every later load and call goes through MaximoCurrent.Instance, configured here from this
      // connector.
      MaximoCurrent.SetMaximoGeneric(maximoGenericConnector.ConnectorConfig);
      // With a fresh, empty config this fills the service list from whatever the shared instance
      // already holds.
      serviceNameComboBox.Reload(taskConfig);
      EnableControls();
    }

    /// <summary>
    /// One config object for the editor's lifetime; Bind, the combo handlers and the grid change it
    /// in place.
    /// </summary>
    private readonly MaximoGenericTaskConfig taskConfig;

    /// <summary>
    /// Raised after a method is picked, so the host re-reads IsAcceptable.
    /// </summary>
    public event EventHandler<EventArgs> AcceptableChanged;
    public event EventHandler<EventArgs> RootOutputTypeChanged;
    /// <summary>
    /// Raised with an empty string at the end of Bind.
    /// </summary>
    public event EventHandler<string> HelpContextChanged;

    public bool IsReversible
    {
      // Only methods whose name contains "Query" count as reversible; a null config or method
      // gives false.
      get { return taskConfig != null && taskConfig.ServiceMethod != null && taskConfig.ServiceMethod.Name.Contains("Query"); }
    }

    /// <summary>
    /// This editor never reports itself as a trigger.
    /// </summary>
    public bool IsTrigger
    {
      get { return false; }
    }

    public bool IsEditable { get; set; }

    /// <summary>
    /// The host embeds the editor control itself.
    /// </summary>
    public Control Control
    {
      get { return this; }
    }

    public bool IsAcceptable
    {
      // Empty config means no service and method chosen yet, which also disables execute, output
      // and the tree grid.
      get { return !taskConfig.IsEmpty; }
    }

    /// <summary>
    /// Yields exactly one element, built only when enumerated; building it first pulls current grid
    /// values into the config.
    /// </summary>
    public IEnumerable<XElement> CommandElementContents
    {
      get
      {
        yield return TaskConfigToXElement();
      }
    }

    /// <summary>
    /// Only ResponseColumns is counted, not UserResponseColumns; for example, a method with three
    /// response columns gives DataSet.
    /// </summary>
    public FlowConnectorOutputType RootOutputType
    {
      get
      {
        // Any response column makes the task output a data set; a method with none, or none
        // chosen, outputs a scalar.
        if (taskConfig.ServiceMethod != null && taskConfig.ServiceMethod.ResponseColumns.Count > 0)
          return FlowConnectorOutputType.DataSet;
        return FlowConnectorOutputType.Scalar;
      }
    }

    /// <summary>
    /// Sets the variable space before reading anything, then restores the config from XML, loads
    /// its saved service if there is one, and refreshes lists and control states.
    /// </summary>
    public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
    {
      MaximoCurrent.VariableSpace = variableSpace;
      try
      {
        taskConfig.ReadXElement(commandElementOrNull);
        // Nothing was saved, so the list is filled without contacting the server.
        if (taskConfig.IsEmpty)
        {
          serviceNameComboBox.Reload(taskConfig);
          return;
        }
        using (var actionForm = new ExecuteActionForm())
        {
          // For a saved service named "Assets", the label reads "...load Assets service".
          actionForm.SetExecuteLabel("...load " + taskConfig.ServiceName + " service");
          actionForm.SetFunction(() =>
                                   {
                                     // Loading the saved service also refreshes the stored method
                                     // from the live service description into wrapper.
                                     wrapper = taskConfig.LoadWsServiceAndUpdateMethod(MaximoCurrent.Instance);
                                   });
          // Load errors go to the result window rather than being thrown, so Bind carries on.
          actionForm.ExecuteActionFinishException += exc =>
                                                       {
                                                         ShowMaximoExecuteResult(exc.AllMessages());
                                                       };
          // ShowDialog blocks until the action ends, so wrapper is settled before the list reload
          // below.
          actionForm.ShowDialog();
        }
      }
      catch (Exception exc)
      {
        // A failure while reading or loading still falls through to reload the list and set
        // control states below.
        ShowExceptionInfo("Unable load saved data" + Environment.NewLine + exc.Message);
      }
      // Runs after a load or a caught exception; the empty-config path returns earlier and skips
      // EnableControls and HelpContextChanged.
      serviceNameComboBox.Reload(taskConfig);
      EnableControls();
      // Copying the handler to a local first keeps the null check and the call on the same
      // delegate.
      var handler = HelpContextChanged;
      if (handler != null) handler(this, string.Empty);
    }

    /// <summary>
    /// Timed under a named measurement, which is also handed to ReLoad so the server load is
    /// recorded inside it.
    /// </summary>
    private void loadServicesButton_Click(object sender, EventArgs e)
    {
      Framework.Diagnostic.RootTimeMeasurement.Measure("MaximoGenericTaskEditor.LoadServices", measurement =>
                                                                                                 {
                                                                                                   using (var actionForm = new ExecuteActionForm())
                                                                                                   {
                                                                                                     actionForm.SetExecuteLabel("...load main service");
                                                                                                     actionForm.SetFunction(() =>
                                                                                                                              {
                                                                                                                                // Reloads the service list on the shared instance,
                                                                                                                                // which all editors bound to this server see.
                                                                                                                                MaximoCurrent.Instance.ReLoad(measurement);
                                                                                                                              });
                                                                                                     actionForm.ExecuteActionFinishException += exc =>
                                                                                                                                                  {
                                                                                                                                                    ShowMaximoExecuteResult(exc.AllMessages());
                                                                                                                                                  };
                                                                                                     actionForm.ShowDialog();
                                                                                                   }
                                                                                                   // Runs once the dialog returns, refreshing the list,
                                                                                                   // the button label and the control states from the
                                                                                                   // reloaded instance.
                                                                                                   serviceNameComboBox.Reload(taskConfig);
                                                                                                   UpdateLoadButtonName();
                                                                                                   EnableControls();
                                                                                                   // Measure takes a function, so the lambda returns a
                                                                                                   // value, which this handler ignores.
                                                                                                   return true;
                                                                                                 });
    }
    private void serviceNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Changes not made by the user, such as a programmatic Reload, only refresh the method list
      // and keep the config as is.
      if (! serviceNameComboBox.Focused)
      {
        // For a programmatic change, such as Reload during Bind, only the method list is rebuilt,
        // from the current wrapper and config.
        methodNameComboBox.Reload(wsTreeGrid, wrapper, taskConfig);
        return;
      }
      // The config takes the user's choice before the service is loaded.
      taskConfig.ServiceName = serviceNameComboBox.SelectedService;
      // A null selection leaves the method list and wrapper untouched.
      if (taskConfig.ServiceName == null) return;
      // Once a service is chosen the other entries are dropped, so a different service needs the
      // list loaded again.
      serviceNameComboBox.RemoveListNotSelected();
      using (var actionForm = new ExecuteActionForm())
      {
        actionForm.SetExecuteLabel("...load " + taskConfig.ServiceName + " service");
        actionForm.SetFunction(() =>
                                 {
                                    // A failed load leaves wrapper empty, so no methods of the
                                    // previous service are offered.
                                    wrapper = null;
                                    wrapper = MaximoCurrent.Instance.GetWsWrapper(taskConfig.ServiceName);
                                 });
        actionForm.ExecuteActionFinishException += exc =>
                                                     {
                                                       ShowMaximoExecuteResult(exc.AllMessages());
                                                     };
        actionForm.ShowDialog();
      }
      // Rebuilds the method list from the newly loaded wrapper.
      methodNameComboBox.Reload(wsTreeGrid, wrapper, taskConfig);
      // The method list becomes enabled now that a service is selected.
      EnableControls();
    }

    private void methodNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Assigned before the null check, so clearing the selection also clears the config's method.
      taskConfig.ServiceMethod = methodNameComboBox.SelectedMethod;
      if (taskConfig.ServiceMethod == null)
        return;
      // As with services, the other methods are dropped once one is chosen.
      methodNameComboBox.RemoveListNotSelected();

      // Shows the chosen method's input fields before the engine is told that acceptability and
      // output type changed.
      wsTreeGrid.ShowWsClassOnTree(taskConfig.ServiceMethod.Input);
      // Both events are raised with null arguments.
      if (AcceptableChanged != null)
        AcceptableChanged(this, null);
      if (RootOutputTypeChanged != null)
        RootOutputTypeChanged(this, null);
      EnableControls();
    }

    private void outputDefinitionButton_Click(object sender, EventArgs e)
    {
      using (var maximoOutputColumns = new MaximoOutputColumns())
      {
        // The dialog receives the whole method, so it can list its response columns.
        maximoOutputColumns.Bind(taskConfig.ServiceMethod);
        // Output columns change only when the dialog is confirmed.
        if (maximoOutputColumns.ShowDialog() == DialogResult.OK)
          taskConfig.ServiceMethod.UserResponseColumns = maximoOutputColumns.UserResponseColumns;
      }
    }

    private void executeButton_Click(object sender, EventArgs e)
    {
      // Needs a chosen method and a loaded wrapper; after a failed service load wrapper is null,
      // so the click does nothing.
      if (taskConfig.ServiceMethod == null || wrapper == null) return;

      // Script-valued fields need test values from the user before a call; cancelling that dialog
      // aborts the run.
      if (wsTreeGrid.GetScriptNodes().Any())
      {
        using (var scriptValueForm = new ScriptValueForm())
        {
          // Bound to the same grid whose script nodes caused the prompt.
          scriptValueForm.Bind(wsTreeGrid);
          scriptValueForm.ShowDialog();
          if (scriptValueForm.DialogResult != DialogResult.OK)
            return;
        }
      }

      // Copies the grid's current values into the method input so the call uses what is on screen.
      wsTreeGrid.ReadWsClassFromTree(taskConfig.ServiceMethod.Input);
      // InvokeMethod does not throw for call failures; it returns either the call's result or
      // error text.
      var result = InvokeMethod();

      ShowMaximoExecuteResult(result);
    }

    /// <summary>
    /// Runs the call in a timed measurement, which is also passed to wrapper.InvokeMethod, and
    /// returns what the lambda returns.
    /// </summary>
    private object InvokeMethod()
    {
     return Framework.Diagnostic.RootTimeMeasurement.Measure("MaximoGenericTaskEditor.InvokeMethod", measurement =>
                                                   {
                                                     // Stays null if the action neither sets a result nor
                                                     // reports an error.
                                                     object result = null;
                                                     try
                                                     {
                                                       using (var actionForm = new ExecuteActionForm())
                                                       {
                                                         // The label names the method, for example "execute
                                                         // Query method".
                                                         actionForm.SetExecuteLabel("execute " + taskConfig.ServiceMethod.Name + " method");
                                                         actionForm.SetFunction(() =>
                                                                                  {
                                                                                    result = wrapper.InvokeMethod(taskConfig.ServiceMethod, measurement);
                                                                                  });
                                                         actionForm.ExecuteActionFinishException += exc =>
                                                                                                    {
                                                                                                      // A failure inside the action form becomes the error
                                                                                                      // text shown as the result instead of throwing.
                                                                                                      result = exc.AllMessages();
                                                                                                    };
                                                         actionForm.ShowDialog();
                                                       }
                                                       return result;
                                                     }
                                                     catch (Exception exc)
                                                     {
                                                       // Exceptions raised outside the action form are
                                                       // returned as text too, so the result window always
                                                       // opens.
                                                       return "Method invoke excection:" + Environment.NewLine + exc.Message + Environment.NewLine + Environment.NewLine + exc;
                                                     }
                                                   });
    }

    /// <summary>
    /// Recomputes all enabled states from the config and the shared instance; it is called after
    /// every load and selection.
    /// </summary>
    private void EnableControls()
    {
      // The service list stays usable for a saved task even before services have been loaded from
      // the server.
      serviceNameComboBox.Enabled = !taskConfig.IsEmpty || MaximoCurrent.Instance.IsLoad;
      // Example: a fresh editor with nothing loaded has an empty config and IsLoad false, so both
      // lists, both buttons and the grid are disabled.
      methodNameComboBox.Enabled = serviceNameComboBox.Enabled && serviceNameComboBox.SelectedService != null;
      // Execute, Output and the grid all follow IsAcceptable, so they switch on together once a
      // method is set.
      executeButton.Enabled = IsAcceptable;
      outputDefinitionButton.Enabled = IsAcceptable;
      wsTreeGrid.Enabled = IsAcceptable;
    }

    private XElement TaskConfigToXElement()
    {
      // Reads grid values first so the saved XML holds the latest edits; this needs ServiceMethod
      // to be set.
      wsTreeGrid.ReadWsClassFromTree(taskConfig.ServiceMethod.Input);
      // Serializes the config, including the grid values just copied in.
      return taskConfig.WriteXElement();
    }

    private void UpdateLoadButtonName()
    {
      // The label changes only once services are loaded, and is never set back to "Load Services".
      if (MaximoCurrent.Instance != null && MaximoCurrent.Instance.IsLoad)
      {
        // The instance is checked for null before IsLoad is read.
        loadServicesButton.Text = "Reload Services";
      }
    }

    private static void ShowExceptionInfo(string exceptionInfo)
    {
      // Modal, blocking until the user clicks OK.
      MessageBox.Show(exceptionInfo, "Exception", MessageBoxButtons.OK);
    }

    private void ShowMaximoExecuteResult(object result)
    {
      // The result window borrows the host form's icon when the editor sits inside a form, else
      // keeps the default.
      var resultForm = new MaximoExecuteResultForm{ Icon = ParentForm?.Icon};
      // Binds either a call result or an error string; all callers pass one of these.
      resultForm.Bind(result);
      // Modal, so the editor waits until the result window closes.
      resultForm.ShowDialog();
    }

    /// <summary>
    /// Live service object for the chosen service; set by Bind and the service handler, read by the
    /// method-list reload and Execute, and null until a service loads.
    /// </summary>
    private WsWrapper wrapper;

    private System.ComponentModel.IContainer components;
    private Button loadServicesButton;
    private Label serviceNameLabel;
    /// <summary>
    /// Custom lists whose Reload and RemoveListNotSelected calls keep them in step with taskConfig.
    /// </summary>
    private WsServiceComboBox serviceNameComboBox;
    private Label methodNameLabel;
    private WsMethodComboBox methodNameComboBox;
    private Button executeButton;
    private WsTreeGrid wsTreeGrid;
    private Button outputDefinitionButton;
    /// <summary>
    /// FieldName shows read-only field names styled in the constructor; FieldValue holds each
    /// field's value or script cell.
    /// </summary>
    private TreeGridColumn FieldName;
    private TypeOrScriptGridColumn FieldValue;

    /// <summary>
    /// Disposes the component container only when called from Dispose, not from a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a fixed top row of buttons and lists above the grid, and wires the click and
    /// selection handlers. The grid is anchored on all four sides so it grows with the editor.
    /// EditOnEnter puts a value cell into edit mode as soon as it is selected.
    /// </summary>
    private void InitializeComponent()
    {
      this.loadServicesButton = new System.Windows.Forms.Button();
      this.serviceNameLabel = new System.Windows.Forms.Label();
      this.methodNameLabel = new System.Windows.Forms.Label();
      this.executeButton = new System.Windows.Forms.Button();
      this.outputDefinitionButton = new System.Windows.Forms.Button();
      this.wsTreeGrid = new ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.WsTreeGrid();
      this.FieldName = new ElbeRix.Controls.GridControls.TreeGridControl.TreeGridColumn();
      this.FieldValue = new ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.CustomCellControl.TypeOrScriptGridColumn();
      this.methodNameComboBox = new ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes.WsMethodComboBox();
      this.serviceNameComboBox = new ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes.WsServiceComboBox();
      ((System.ComponentModel.ISupportInitialize) (this.wsTreeGrid)).BeginInit();
      this.SuspendLayout();
      // 
      // loadServicesButton
      // 
      this.loadServicesButton.Location = new System.Drawing.Point(4, 4);
      this.loadServicesButton.Name = "loadServicesButton";
      this.loadServicesButton.Size = new System.Drawing.Size(95, 23);
      this.loadServicesButton.TabIndex = 0;
      this.loadServicesButton.Text = "Load Services";
      this.loadServicesButton.UseVisualStyleBackColor = true;
      this.loadServicesButton.Click += new System.EventHandler(this.loadServicesButton_Click);
      // 
      // serviceNameLabel
      // 
      this.serviceNameLabel.AutoSize = true;
      this.serviceNameLabel.Location = new System.Drawing.Point(98, 9);
      this.serviceNameLabel.Name = "serviceNameLabel";
      this.serviceNameLabel.Size = new System.Drawing.Size(46, 13);
      this.serviceNameLabel.TabIndex = 1;
      this.serviceNameLabel.Text = "Service:";
      // 
      // methodNameLabel
      // 
      this.methodNameLabel.AutoSize = true;
      this.methodNameLabel.Location = new System.Drawing.Point(243, 9);
      this.methodNameLabel.Name = "methodNameLabel";
      this.methodNameLabel.Size = new System.Drawing.Size(46, 13);
      this.methodNameLabel.TabIndex = 3;
      this.methodNameLabel.Text = "Method:";
      // 
      // executeButton
      // 
      this.executeButton.Location = new System.Drawing.Point(469, 4);
      this.executeButton.Name = "executeButton";
      this.executeButton.Size = new System.Drawing.Size(70, 23);
      this.executeButton.TabIndex = 5;
      this.executeButton.Text = "Execute";
      this.executeButton.UseVisualStyleBackColor = true;
      this.executeButton.Click += new System.EventHandler(this.executeButton_Click);
      // 
      // outputDefinitionButton
      // 
      this.outputDefinitionButton.Location = new System.Drawing.Point(394, 4);
      this.outputDefinitionButton.Name = "outputDefinitionButton";
      this.outputDefinitionButton.Size = new System.Drawing.Size(70, 23);
      this.outputDefinitionButton.TabIndex = 7;
      this.outputDefinitionButton.Text = "Output";
      this.outputDefinitionButton.UseVisualStyleBackColor = true;
      this.outputDefinitionButton.Click += new System.EventHandler(this.outputDefinitionButton_Click);
      // 
      // wsTreeGrid
      // 
      this.wsTreeGrid.AllowUserToAddRows = false;
      this.wsTreeGrid.AllowUserToDeleteRows = false;
      this.wsTreeGrid.AllowUserToResizeRows = false;
      this.wsTreeGrid.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.wsTreeGrid.BackgroundColor = System.Drawing.SystemColors.Control;
      this.wsTreeGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.wsTreeGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.wsTreeGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FieldName,
            this.FieldValue});
      this.wsTreeGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
      this.wsTreeGrid.ImageList = null;
      this.wsTreeGrid.Location = new System.Drawing.Point(4, 34);
      this.wsTreeGrid.MultiSelect = false;
      this.wsTreeGrid.Name = "wsTreeGrid";
      this.wsTreeGrid.RowHeadersVisible = false;
      this.wsTreeGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.wsTreeGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.wsTreeGrid.Size = new System.Drawing.Size(535, 281);
      this.wsTreeGrid.TabIndex = 6;
      // 
      // FieldName
      // 
      this.FieldName.DefaultNodeImage = null;
      this.FieldName.HeaderText = "Field name";
      this.FieldName.Name = "FieldName";
      this.FieldName.ReadOnly = true;
      this.FieldName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.FieldName.Width = 141;
      // 
      // FieldValue
      // 
      this.FieldValue.HeaderText = "Field value";
      this.FieldValue.Name = "FieldValue";
      this.FieldValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.FieldValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      // 
      // methodNameComboBox
      // 
      this.methodNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.methodNameComboBox.FormattingEnabled = true;
      this.methodNameComboBox.Location = new System.Drawing.Point(290, 5);
      this.methodNameComboBox.Name = "methodNameComboBox";
      this.methodNameComboBox.Size = new System.Drawing.Size(98, 21);
      this.methodNameComboBox.TabIndex = 4;
      this.methodNameComboBox.SelectedIndexChanged += new System.EventHandler(this.methodNameComboBox_SelectedIndexChanged);
      // 
      // serviceNameComboBox
      // 
      this.serviceNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.serviceNameComboBox.DropDownWidth = 130;
      this.serviceNameComboBox.FormattingEnabled = true;
      this.serviceNameComboBox.Location = new System.Drawing.Point(144, 5);
      this.serviceNameComboBox.Name = "serviceNameComboBox";
      this.serviceNameComboBox.Size = new System.Drawing.Size(98, 21);
      this.serviceNameComboBox.TabIndex = 2;
      this.serviceNameComboBox.SelectedIndexChanged += new System.EventHandler(this.serviceNameComboBox_SelectedIndexChanged);
      // 
      // MaximoGenericTaskEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.wsTreeGrid);
      this.Controls.Add(this.outputDefinitionButton);
      this.Controls.Add(this.executeButton);
      this.Controls.Add(this.methodNameComboBox);
      this.Controls.Add(this.methodNameLabel);
      this.Controls.Add(this.serviceNameComboBox);
      this.Controls.Add(this.serviceNameLabel);
      this.Controls.Add(this.loadServicesButton);
      this.MinimumSize = new System.Drawing.Size(526, 308);
      this.Name = "MaximoGenericTaskEditor";
      this.Size = new System.Drawing.Size(543, 318);
      ((System.ComponentModel.ISupportInitialize) (this.wsTreeGrid)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
