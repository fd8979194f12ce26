using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.ListEditor;

namespace ElbeRix.Flow.Designer
{
    partial class PathEditorControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.targetStepLabel = new Label();
            this.conditionRelationCombo = new ComboBox();
            this.labelTextBox = new TextBox();
            this.clDataSetWarningLabel = new Label();
            this.ruleListEditor = new ListEditorControl();
            Label label1 = new Label();
            Label label2 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(28, 11);
            label1.Name = "label1";
            label1.Size = new Size(64, 13);
            label1.TabIndex = 0;
            label1.Text = "Route label:";
            label1.TextAlign = ContentAlignment.TopRight;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 38);
            label2.Name = "label2";
            label2.Size = new Size(89, 13);
            label2.TabIndex = 6;
            label2.Text = "Take this route if:";
            label2.TextAlign = ContentAlignment.TopRight;
            // 
            // targetStepLabel
            // 
            this.targetStepLabel.AutoSize = true;
            this.targetStepLabel.Location = new Point(315, 12);
            this.targetStepLabel.Name = "targetStepLabel";
            this.targetStepLabel.Size = new Size(61, 13);
            this.targetStepLabel.TabIndex = 2;
            this.targetStepLabel.Text = "Target step";
            // 
            // conditionRelationCombo
            // 
            this.conditionRelationCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.conditionRelationCombo.FormattingEnabled = true;
            this.conditionRelationCombo.Items.AddRange(new object[] {
                "Any of these conditions are met:",
                "All of these conditions are met:",
                "None of these conditions are met:",
                "None of the other routes are taken"});
            this.conditionRelationCombo.Location = new Point(98, 35);
            this.conditionRelationCombo.Name = "conditionRelationCombo";
            this.conditionRelationCombo.Size = new Size(211, 21);
            this.conditionRelationCombo.TabIndex = 4;
            this.conditionRelationCombo.SelectedIndexChanged += new System.EventHandler(this.conditionRelationCombo_SelectedIndexChanged);
            // 
            // labelTextBox
            // 
            this.labelTextBox.Location = new Point(98, 9);
            this.labelTextBox.Name = "labelTextBox";
            this.labelTextBox.Size = new Size(211, 20);
            this.labelTextBox.TabIndex = 5;
            // 
            // clDataSetWarningLabel
            // 
            this.clDataSetWarningLabel.AutoSize = true;
            this.clDataSetWarningLabel.Location = new Point(3, 63);
            this.clDataSetWarningLabel.Name = "clDataSetWarningLabel";
            this.clDataSetWarningLabel.Size = new Size(0, 13);
            this.clDataSetWarningLabel.TabIndex = 7;
            // 
            // ruleListEditor
            // 
            this.ruleListEditor.Border = false;
            this.ruleListEditor.BorderColor = Color.Black;
            this.ruleListEditor.Dock = DockStyle.Bottom;
            this.ruleListEditor.Location = new Point(0, 62);
            this.ruleListEditor.Name = "ruleListEditor";
            this.ruleListEditor.Size = new Size(417, 27);
            this.ruleListEditor.TabIndex = 3;
            // 
            // PathEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.clDataSetWarningLabel);
            this.Controls.Add(label2);
            this.Controls.Add(this.labelTextBox);
            this.Controls.Add(this.conditionRelationCombo);
            this.Controls.Add(this.ruleListEditor);
            this.Controls.Add(this.targetStepLabel);
            this.Controls.Add(label1);
            this.Name = "PathEditorControl";
            this.Size = new Size(417, 89);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label targetStepLabel;
        private ListEditorControl ruleListEditor;
        private ComboBox conditionRelationCombo;
        private TextBox labelTextBox;
        private Label clDataSetWarningLabel;
    }
}
