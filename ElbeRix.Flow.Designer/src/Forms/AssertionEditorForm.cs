/*
 * Hosts an AssertionEditorControl in a dialog: Bind passes it a variable space and configuration,
 * and AssertionConfiguration reads the result back. On load the form publishes itself to the
 * IRealignableForm message handler and restores its saved size and maximized state. When a
 * FlowCanvasDockable owns it, the form follows that dockable's edit status through SetEditable.
 * The Edit button closes the dialog with Retry, and the closing handler turns that into a
 * start-edit request through FormStartEditService. Size, location and the maximized flag are saved
 * to Settings on resize end and on close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Flow.Designer.Forms
{
  public class AssertionEditorForm : Form, IRealignableForm, IEditableEditorForm
  {
    private System.ComponentModel.IContainer components;
    private Button cancelButton;
    private Button editButton;
    private Button okButton;
    private AssertionEditorControl editor;
    private ElbeRix.Flow.Designer.Controls.FlowHelpProvider flowHelpProvider1;

    public AssertionEditorForm()
    {
      InitializeComponent();
      // Subscribing is skipped when DesignMode is true; otherwise OK follows editor.IsAcceptable
      // whenever the editor reports a change.
      if (!DesignMode)
      {
        editor.AcceptableChanged += editor_AcceptableChanged;
      }
    }

    private void editor_AcceptableChanged(object sender, EventArgs e)
    {
      okButton.Enabled = editor.IsAcceptable;
    }

    private void AssertionEditorForm_Load(object sender, EventArgs e)
    {
      NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>().Publish(new Message<IRealignableForm>(this, MessageChangeType.AddOrUpdate));
      ClientSize = Settings.Default.AssertionStepWindowSize;
      if (Settings.Default.AssertionStepMaximized)
      {
        WindowState = FormWindowState.Maximized;
      }

      // Only a FlowCanvasDockable owner supplies an edit status; with any other owner, or none,
      // the Edit button keeps its designer state and no handler is attached.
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

    private void AssertionEditorForm_ResizeEnd(object sender, EventArgs e)
    {
      SetDefaultWindowSettings();
    }

    private async void AssertionEditorForm_OnClosing(object sender, FormClosingEventArgs e)
    {
      // Retry comes from editButton, whose DialogResult closes the dialog; e.Cancel is set to true
      // before the await, so the close is already cancelled when the handler first yields.
      if (DialogResult == DialogResult.Retry)
      {
        if (Owner is not FlowCanvasDockable owner)
        {
          return;
        }

        e.Cancel = true;
        StartEditResult result = await FormStartEditService.PerformStartEditFromTaskEditor(this, owner);
        e.Cancel = result != StartEditResult.Success;

        // A failed start-edit attempt leaves the window settings unsaved.
        if (result != StartEditResult.Success)
        {
          return;
        }
      }

      //No need to do anything if nothing has been altered
      if (Settings.Default.AssertionStepWindowSize == ClientSize && Settings.Default.AssertionStepLocation == Location)
      {
        return;
      }

      // A minimized window's size and location are never stored.
      if (WindowState == FormWindowState.Minimized)
      {
        return;
      }

      SetDefaultWindowSettings();
    }

    /// <summary>
    /// Writes the maximized flag, client size and location together and persists them at once; it
    /// runs on every ResizeEnd and on close when size or location differ from the saved values.
    /// </summary>
    private void SetDefaultWindowSettings()
    {
      Settings.Default.AssertionStepMaximized = WindowState == FormWindowState.Maximized;
      Settings.Default.AssertionStepWindowSize = ClientSize;
      Settings.Default.AssertionStepLocation = Location;
      Settings.Default.Save();
    }


    public AssertionConfiguration2 AssertionConfiguration => editor.AssertionConfiguration;

    public void Bind(IVariableSpace variableSpace, AssertionConfiguration2 configOrNull, System.Collections.Generic.IEnumerable<string> languageCodes, string defaultLanguageCode)
    {
      editor.Bind(variableSpace, configOrNull, languageCodes, defaultLanguageCode);
      okButton.Enabled = editor.IsAcceptable;
    }

    public void SetEditable(bool isEditable)
    {
      editor.Enabled = isEditable;
      // OK needs both edit permission and an acceptable editor; editButton shares okButton's
      // position and size and is shown only while editing is off.
      okButton.Enabled = isEditable && editor.IsAcceptable;
      editButton.Visible = !isEditable;
    }

    public Point FormLocationPoint()
    {
      return Settings.Default.AssertionStepLocation;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssertionEditorForm));
      cancelButton = new Button();
      editButton = new Button();
      okButton = new Button();
      editor = new AssertionEditorControl();
      flowHelpProvider1 = new FlowHelpProvider();
      SuspendLayout();
      // 
      // cancelButton
      // 
      cancelButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      cancelButton.Location = new Point(587, 358);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 5;
      cancelButton.Text = "Cancel";
      cancelButton.UseVisualStyleBackColor = true;
      // 
      // okButton
      // 
      okButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      okButton.DialogResult = DialogResult.OK;
      okButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      okButton.Location = new Point(506, 358);
      okButton.Name = "okButton";
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 7;
      okButton.Text = "OK";
      okButton.UseVisualStyleBackColor = true;
      // 
      // editButton
      // 
      editButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      editButton.DialogResult = DialogResult.Retry;
      editButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      editButton.Location = new Point(506, 358);
      editButton.Name = "editButton";
      editButton.Size = new Size(75, 23);
      editButton.TabIndex = 7;
      editButton.Text = "Edit";
      editButton.UseVisualStyleBackColor = true;
      // 
      // editor
      // 
      editor.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)
          | AnchorStyles.Right));
      editor.Location = new Point(13, 12);
      editor.Name = "editor";
      editor.Size = new Size(649, 340);
      editor.TabIndex = 8;
      // 
      // AssertionEditorForm
      // 
#pragma warning disable CA1416, CA1422
      AcceptButton = okButton;
#pragma warning restore CA1416, CA1422
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
#pragma warning disable CA1416, CA1422
      CancelButton = cancelButton;
#pragma warning restore CA1416, CA1422
      ClientSize = new Size(674, 393);
      Controls.Add(editor);
      Controls.Add(editButton);
      Controls.Add(okButton);
      Controls.Add(cancelButton);
      flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/workflow/assertion-step");
      Icon = ((Icon)(resources.GetObject("$this.Icon")));
      MinimumSize = new Size(500, 300);
      Name = "AssertionEditorForm";
      flowHelpProvider1.SetShowHelp(this, true);
      StartPosition = FormStartPosition.CenterParent;
      Text = "Assertion";
      FormClosing += AssertionEditorForm_OnClosing;
      ResizeEnd += AssertionEditorForm_ResizeEnd;
      Load += AssertionEditorForm_Load;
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
