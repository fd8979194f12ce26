using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer
{
    partial class ListEditorRowControl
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
            this.removeButton = new Button();
            this.addButton = new Button();
            this.contentPanel = new Panel();
            this.SuspendLayout();
            // 
            // removeButton
            // 
            this.removeButton.Anchor = AnchorStyles.Right;
            this.removeButton.BackgroundImageLayout = ImageLayout.Center;
            this.removeButton.FlatAppearance.BorderColor = SystemColors.Control;
            this.removeButton.FlatStyle = FlatStyle.Flat;
            this.removeButton.Location = new Point(248, 0);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new Size(23, 21);
            this.removeButton.TabIndex = 1;
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // addButton
            // 
            this.addButton.Anchor = AnchorStyles.Right;
            this.addButton.BackgroundImageLayout = ImageLayout.Center;
            this.addButton.FlatAppearance.BorderColor = SystemColors.Control;
            this.addButton.FlatStyle = FlatStyle.Flat;
            this.addButton.Location = new Point(277, 0);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(23, 21);
            this.addButton.TabIndex = 2;
            this.addButton.UseVisualStyleBackColor = true;
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.contentPanel.Location = new Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new Size(242, 23);
            this.contentPanel.TabIndex = 0;
            // 
            // ListEditorRowControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Name = "ListEditorRowControl";
            this.Size = new Size(300, 23);
            this.ResumeLayout(false);
        }

        private Button removeButton;
        private Button addButton;
        private Panel contentPanel;
    }
}
