namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    partial class ApplicationConfigurationEditor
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
            this.amazingPropertyGrid1 = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
            this.buttonLoadFromFile = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.buttonSaveToFile = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // amazingPropertyGrid1
            // 
            this.amazingPropertyGrid1.AutoScroll = true;
            this.amazingPropertyGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.amazingPropertyGrid1.CategoryComparer = null;
            this.amazingPropertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.amazingPropertyGrid1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.amazingPropertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.amazingPropertyGrid1.MinLabelWidth = 250;
            this.amazingPropertyGrid1.Name = "amazingPropertyGrid1";
            this.amazingPropertyGrid1.PropertyGridAdapter = null;
            this.amazingPropertyGrid1.Size = new System.Drawing.Size(1142, 648);
            this.amazingPropertyGrid1.TabIndex = 0;
            this.amazingPropertyGrid1.WrapContents = false;
            // 
            // buttonLoadFromFile
            // 
            this.buttonLoadFromFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonLoadFromFile.Location = new System.Drawing.Point(12, 14);
            this.buttonLoadFromFile.Name = "buttonLoadFromFile";
            this.buttonLoadFromFile.Size = new System.Drawing.Size(158, 23);
            this.buttonLoadFromFile.TabIndex = 3;
            this.buttonLoadFromFile.Text = "Load from file...";
            this.buttonLoadFromFile.UseVisualStyleBackColor = true;
            this.buttonLoadFromFile.Click += new System.EventHandler(this.buttonLoadFromFile_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okButton.Location = new System.Drawing.Point(1055, 14);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 11;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // buttonSaveToFile
            // 
            this.buttonSaveToFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSaveToFile.Location = new System.Drawing.Point(176, 14);
            this.buttonSaveToFile.Name = "buttonSaveToFile";
            this.buttonSaveToFile.Size = new System.Drawing.Size(158, 23);
            this.buttonSaveToFile.TabIndex = 13;
            this.buttonSaveToFile.Text = "Save to file...";
            this.buttonSaveToFile.UseVisualStyleBackColor = true;
            this.buttonSaveToFile.Click += new System.EventHandler(this.buttonSaveToFile_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonSaveToFile);
            this.panelBottom.Controls.Add(this.okButton);
            this.panelBottom.Controls.Add(this.buttonLoadFromFile);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 648);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(1142, 51);
            this.panelBottom.TabIndex = 14;
            // 
            // ApplicationConfigurationEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1142, 699);
            this.Controls.Add(this.amazingPropertyGrid1);
            this.Controls.Add(this.panelBottom);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ApplicationConfigurationEditor";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration editor";
            this.Load += new System.EventHandler(this.ApplicationConfigurationEditor_Load);
            this.Shown += new System.EventHandler(this.ApplicationConfigurationEditor_Shown);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid amazingPropertyGrid1;
        private System.Windows.Forms.Button buttonLoadFromFile;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button buttonSaveToFile;
        private System.Windows.Forms.Panel panelBottom;
    }
}
