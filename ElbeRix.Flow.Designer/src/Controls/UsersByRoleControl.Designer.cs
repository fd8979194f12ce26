namespace ElbeRix.Flow.Designer.Controls
{
    partial class UsersByRoleControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editButton = new ElbeRix.Controls.TextOnlyButton();
            this.listPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // editButton
            // 
            this.editButton.ActiveForeColor = System.Drawing.Color.Black;
            this.editButton.BackColor = System.Drawing.SystemColors.Window;
            this.editButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.editButton.DrawLines = false;
            this.editButton.Enabled = false;
            this.editButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editButton.ForeColor = System.Drawing.Color.Gray;
            this.editButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.editButton.Location = new System.Drawing.Point(11, 8);
            this.editButton.Name = "editButton";
            this.editButton.SelectedTab = false;
            this.editButton.Size = new System.Drawing.Size(36, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "Edit";
            this.editButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // listPanel
            // 
            this.listPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.listPanel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.listPanel.Location = new System.Drawing.Point(11, 38);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(136, 112);
            this.listPanel.TabIndex = 3;
            // 
            // UsersByRoleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.editButton);
            this.Name = "UsersByRoleControl";
            this.ResumeLayout(false);

        }

        #endregion

        private ElbeRix.Controls.TextOnlyButton editButton;
        private System.Windows.Forms.FlowLayoutPanel listPanel;
    }
}
