using System.Windows.Forms;
using ElbeRix.Controls.TaskPanel;
using ElbeRix.Flow.Connector.Maximo.Maximo;
namespace ElbeRix.Flow.Connector.UI.Maximo;

partial class ServiceSelectorDialog
{
    private System.ComponentModel.IContainer components;
    private Button cancelButton;
    private Button okButton;
    private ElbeRix.Controls.TaskPanel.TaskPanel taskPanel;
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        cancelButton = new Button();
        okButton = new Button();
        taskPanel = new TaskPanel();
        SuspendLayout();
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(375, 232);
        cancelButton.Name = "cancelButton";
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 0;
        cancelButton.Text = "Cancel";
        cancelButton.UseVisualStyleBackColor = true;
        okButton.DialogResult = DialogResult.OK;
        okButton.Enabled = false;
        okButton.Location = new System.Drawing.Point(294, 232);
        okButton.Name = "okButton";
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = true;
        taskPanel.BackColor = System.Drawing.Color.White;
        taskPanel.BorderStyle = BorderStyle.FixedSingle;
        taskPanel.IdleText = "(No Services)";
        taskPanel.LoadingText = "Loading Services...";
        taskPanel.Location = new System.Drawing.Point(13, 13);
        taskPanel.Name = "taskPanel";
        taskPanel.Size = new System.Drawing.Size(437, 200);
        taskPanel.TabIndex = 2;
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(462, 267);
        Controls.Add(taskPanel);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "ServiceSelectorDialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Select Maximo Service";
        ResumeLayout(false);
    }

}
