namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    partial class SessionConfigurationEditor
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.amazingPropertyGrid1 = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this.cancelButton.Location = new System.Drawing.Point(362, 14);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this.okButton.Location = new System.Drawing.Point(281, 14);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 11;
            this.okButton.Text = "Save";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.cancelButton);
            this.panelBottom.Controls.Add(this.okButton);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 399);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(449, 51);
            this.panelBottom.TabIndex = 14;
            // 
            // amazingPropertyGrid1
            // 
            this.amazingPropertyGrid1.AutoScroll = true;
            this.amazingPropertyGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.amazingPropertyGrid1.CategoryComparer = null;
            this.amazingPropertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.amazingPropertyGrid1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.amazingPropertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.amazingPropertyGrid1.MinLabelWidth = 80;
            this.amazingPropertyGrid1.Name = "amazingPropertyGrid1";
            this.amazingPropertyGrid1.PropertyGridAdapter = null;
            this.amazingPropertyGrid1.Size = new System.Drawing.Size(449, 399);
            this.amazingPropertyGrid1.TabIndex = 15;
            this.amazingPropertyGrid1.WrapContents = false;
            // 
            // SessionConfigurationEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(449, 450);
            this.Controls.Add(this.amazingPropertyGrid1);
            this.Controls.Add(this.panelBottom);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "SessionConfigurationEditor";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Session configuration";
            this.Shown += new System.EventHandler(this.IdentityConfigurationEditor_Shown);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Panel panelBottom;
        private ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid amazingPropertyGrid1;
    }
}
