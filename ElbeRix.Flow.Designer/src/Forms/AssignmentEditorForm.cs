/*
 * Edits a list of variable assignments, with one AssignmentRowEditorControl per row inside a
 * ListEditorControl, and validates them through the ValidationForm base when OK is clicked. Bind
 * fills the rows from an AssignmentConfiguration and stores the variable space given to every row,
 * including rows added later. Configuration builds a new AssignmentConfiguration from the current
 * rows on each read, and ValidateOutput checks it for duplicate and invalid target names. On load
 * the form publishes itself to the IRealignableForm message handler and follows a
 * FlowCanvasDockable owner's edit status. The Edit button's Retry result becomes a start-edit
 * request, and size and location are saved to Settings on close.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.Assignment;
using ElbeRix.Controls.ListEditor;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Flow.Designer.Forms
{
  public class AssignmentEditorForm : ValidationForm, IRealignableForm, IEditableEditorForm
  {
    private IVariableSpace variableSpace;
    private System.ComponentModel.IContainer components;
    private ListEditorControl assignmentListEditorControl;
    private Button editButton;
    private Button okButton;
    private Button cancelButton;
    private Panel panel;
    private ElbeRix.Flow.Designer.Controls.FlowHelpProvider flowHelpProvider1;

    public AssignmentEditorForm()
    {
      InitializeComponent();
      assignmentListEditorControl.AddButtonClick += assignmentListEditorControl_AddButtonClick;
      assignmentListEditorControl.RemoveButtonClick += assignmentListEditorControl_RemoveButtonClick;
      assignmentListEditorControl.RowAdded += assignmentListEditorControl_RowAdded;
      okButton.Click += OkButtonOnClick;
    }

    // Workaround for the problem that an overridden virtual event is never called.
    // SO: https://stackoverflow.com/questions/1180631/overridden-virtual-event-handler-is-never-called
    private void OkButtonOnClick(object sender, EventArgs e)
    {
      OkButtonClicked(sender, e);
    }

    /// <summary>
    /// Each new row gets focus in its target field, so typing starts on the variable name.
    /// </summary>
    void assignmentListEditorControl_RowAdded(object sender, ListEditorControl.RowAddedEventArgs e)
    {
      ((AssignmentRowEditorControl)e.RowContentControl).FocusTargetTextBox();
    }

    /// <summary>
    /// Here OK depends only on edit permission; editButton shares okButton's position and size and
    /// is shown only while editing is off.
    /// </summary>
    public void SetEditable(bool isEditable)
    {
      assignmentListEditorControl.Enabled = isEditable;
      okButton.Enabled = isEditable;
      editButton.Visible = !isEditable;
    }

    void assignmentListEditorControl_RemoveButtonClick(object sender, ListEditorControl.RemoveButtonClickEventArgs e)
    {
      // With a single child left in the list control, the removal is cancelled, so the remove
      // button does not take away the last child.
      if (assignmentListEditorControl.Controls.Count == 1)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Rows are appended to any already in the list. Existing expressions are parsed as
    /// LatestVersion templates, while a null config or null Assignments yields one starter row, x =
    /// 1, parsed as Version1.
    /// </summary>
    public void Bind(AssignmentConfiguration config, IVariableSpace newVariableSpace)
    {
      variableSpace = newVariableSpace;
      if (config?.Assignments != null)
      {
        foreach (AssignmentConfiguration.Assignment assignment in config.Assignments)
        {
          AssignmentRowEditorControl editor = new AssignmentRowEditorControl();
          editor.SetVariableSpace(variableSpace);
          editor.Lvalue = assignment.TargetVariable;
          editor.Rvalue = new TemplateString(assignment.Expression, FlowScriptContext.LatestVersion);
          assignmentListEditorControl.Controls.Add(editor);
        }
      }
      else
      {
        var editor = new AssignmentRowEditorControl { Lvalue = "x", Rvalue = new TemplateString("1", FlowScriptVersion.Version1) };
        editor.SetVariableSpace(variableSpace);
        assignmentListEditorControl.Controls.Add(editor);
      }
    }

    /// <summary>
    /// Focus goes to the first row's target field before base OnShown runs; with no rows, nothing
    /// is focused.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      if (assignmentListEditorControl.RowContentControls.Any())
      {
        ((AssignmentRowEditorControl)assignmentListEditorControl.RowContentControls.First()).FocusTargetTextBox();
      }

      base.OnShown(e);
    }

    /// <summary>
    /// Each read rebuilds the configuration from the rows in display order, and every row must be
    /// an AssignmentRowEditorControl or Cast throws. Each expression is stored as its template's
    /// ToString text.
    /// </summary>
    public AssignmentConfiguration Configuration => new()
    {
      Assignments = assignmentListEditorControl.RowContentControls
        .Cast<AssignmentRowEditorControl>()
        .Select(CreateAssignment)
        .ToArray()
    };

    private AssignmentConfiguration.Assignment CreateAssignment(AssignmentRowEditorControl control)
    {
      return new AssignmentConfiguration.Assignment { Expression = control.Rvalue.ToString(), TargetVariable = control.Lvalue};
    }

    /// <summary>
    /// The new row receives the variable space stored by the last Bind.
    /// </summary>
    void assignmentListEditorControl_AddButtonClick(object sender, ListEditorControl.AddButtonClickEventArgs e)
    {
      AssignmentRowEditorControl editor = new AssignmentRowEditorControl();
      editor.SetVariableSpace(variableSpace);
      e.ControlToAdd = editor;
    }

    /// <summary>
    /// Duplicates are checked first, with default string equality. Targets a, b, a give 3 names but
    /// only 2 distinct ones, so the unique-names error shows and false is returned. Two empty
    /// targets also fail here, before the validity check runs. Configuration is rebuilt for each of
    /// the two checks.
    /// </summary>
    protected override bool ValidateOutput()
    {
      var variablenames = Configuration.Assignments.Select(x => x.TargetVariable).ToList();
      bool uniqueVariableNames = variablenames.Count == variablenames.Distinct().Count();
      if (!uniqueVariableNames)
      {
        MessageBox.Show("Variable names must be unique!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      // Each target must be non-empty and must pass WorkflowVariable.IsValidName; if any target
      // fails, the error is shown and false is returned.
      bool nonEmptyVariableNames =
        Configuration.Assignments.All(a => !string.IsNullOrEmpty(a.TargetVariable) && WorkflowVariable.IsValidName(a.TargetVariable));

      if (!nonEmptyVariableNames)
      {
        MessageBox.Show("All assignment must have valid target variable names", "Error", MessageBoxButtons.OK,
          MessageBoxIcon.Error);
      }

      return nonEmptyVariableNames;
    }

    private void AssignmentEditorForm_OnLoad(object sender, EventArgs e)
    {
      NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>().Publish(new Message<IRealignableForm>(this, MessageChangeType.AddOrUpdate));
      // Only the size is restored on load; the saved location is returned by FormLocationPoint
      // instead.
      ClientSize = Settings.Default.AssignmentWindowSize;
      if (Owner is FlowCanvasDockable dockable)
      {
        editButton.Enabled = dockable.IsEditableFromTaskEditor();
        dockable.EditStatusChanged += FlowCanvasDockableOnEditStatusChanged;
      }
    }

    private void FlowCanvasDockableOnEditStatusChanged(object sender, bool value)
    {
      SetEditable(value);
    }

    protected override void OnClosed(EventArgs e)
    {
      // Detaches the handler attached in Load so the owning dockable stops calling into this
      // closed form.
      if (Owner is FlowCanvasDockable dockable)
      {
        dockable.EditStatusChanged -= FlowCanvasDockableOnEditStatusChanged;
      }
    }

    private async void AssignmentEditorForm_OnFormClosing(object sender, FormClosingEventArgs e)
    {
      // Retry comes from editButton; e.Cancel is set to true before the await, so the close is
      // already cancelled when the handler first yields, and a failed attempt returns without
      // saving settings.
      if (DialogResult == DialogResult.Retry)
      {
        if (Owner is not FlowCanvasDockable owner)
        {
          return;
        }

        e.Cancel = true;
        StartEditResult result = await FormStartEditService.PerformStartEditFromTaskEditor(this, owner);
        e.Cancel = result != StartEditResult.Success;

        if (result != StartEditResult.Success)
        {
          return;
        }
      }

      //No need to do anything if nothing has been altered
      if (Settings.Default.AssignmentWindowSize == ClientSize && Settings.Default.AssignmentLocation == Location)
      {
        return;
      }

      // Size and location are written together, and Save persists them at once so the next Load
      // reads the new size.
      Settings.Default.AssignmentWindowSize = ClientSize;
      Settings.Default.AssignmentLocation = Location;
      Settings.Default.Save();
    }

    public Point FormLocationPoint()
    {
      return Settings.Default.AssignmentLocation;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      editButton = new Button();
      okButton = new Button();
      cancelButton = new Button();
      panel = new Panel();
      assignmentListEditorControl = new ListEditorControl();
      flowHelpProvider1 = new ElbeRix.Flow.Designer.Controls.FlowHelpProvider();
      panel.SuspendLayout();
      SuspendLayout();
      // 
      // okButton
      // 
      okButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      okButton.DialogResult = DialogResult.OK;
      okButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      okButton.Location = new System.Drawing.Point(539, 246);
      okButton.Name = "okButton";
      okButton.Size = new System.Drawing.Size(75, 23);
      okButton.TabIndex = 3;
      okButton.Text = "OK";
      okButton.UseVisualStyleBackColor = true;
      // 
      // editButton
      // 
      editButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      editButton.DialogResult = DialogResult.Retry;
      editButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      editButton.Location = new System.Drawing.Point(539, 246);
      editButton.Name = "editButton";
      editButton.Size = new System.Drawing.Size(75, 23);
      editButton.TabIndex = 3;
      editButton.Text = "Edit";
      editButton.UseVisualStyleBackColor = true;
      // 
      // cancelButton
      // 
      cancelButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      cancelButton.Location = new System.Drawing.Point(620, 246);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new System.Drawing.Size(75, 23);
      cancelButton.TabIndex = 4;
      cancelButton.Text = "Cancel";
      cancelButton.UseVisualStyleBackColor = true;
      // 
      // panel
      // 
      panel.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
      panel.AutoScroll = true;
      panel.BorderStyle = BorderStyle.FixedSingle;
      panel.Controls.Add(assignmentListEditorControl);
      panel.Location = new System.Drawing.Point(13, 13);
      panel.Name = "panel";
      panel.Size = new System.Drawing.Size(682, 218);
      panel.TabIndex = 5;
      // 
      // assignmentListEditorControl
      // 
      assignmentListEditorControl.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      assignmentListEditorControl.AutoScroll = true;
      assignmentListEditorControl.BackColor = System.Drawing.SystemColors.Control;
      assignmentListEditorControl.Border = false;
      assignmentListEditorControl.BorderColor = System.Drawing.Color.Black;
      assignmentListEditorControl.HideAddRemoveButtons = false;
      assignmentListEditorControl.Location = new System.Drawing.Point(11, 10);
      assignmentListEditorControl.Name = "assignmentListEditorControl";
      assignmentListEditorControl.Size = new System.Drawing.Size(647, 202);
      assignmentListEditorControl.TabIndex = 0;
      // 
      // AssignmentEditorForm
      // 
#pragma warning disable CA1416, CA1422
      AcceptButton = okButton;
#pragma warning restore CA1416, CA1422
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
#pragma warning disable CA1416, CA1422
      CancelButton = cancelButton;
#pragma warning restore CA1416, CA1422
      ClientSize = new System.Drawing.Size(707, 281);
      Controls.Add(panel);
      Controls.Add(cancelButton);
      Controls.Add(editButton);
      Controls.Add(okButton);
      flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/workflow/assignment");
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AssignmentEditorForm";
      flowHelpProvider1.SetShowHelp(this, true);
      StartPosition = FormStartPosition.CenterParent;
      Text = "AssignmentEditorForm";
      FormClosing += AssignmentEditorForm_OnFormClosing;
      Load += AssignmentEditorForm_OnLoad;
      panel.ResumeLayout(false);
      ResumeLayout(false);
    }

    /// <summary>
    /// These explicit IRealignableForm members forward to the form's own bounds and ShowDialog.
    /// </summary>
    int IRealignableForm.Width
    {
      get => Width;
      set => Width = value;
    }

    int IRealignableForm.Height
    {
      get => Height;
      set => Height = value;
    }

    Point IRealignableForm.Location
    {
      get => Location;
      set => Location = value;
    }

    DialogResult IRealignableForm.ShowDialog()
    {
      return ShowDialog();
    }
  }
}
