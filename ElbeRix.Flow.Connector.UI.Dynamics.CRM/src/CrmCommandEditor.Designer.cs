namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    partial class CrmCommandEditor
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
            this.entityLabel = new System.Windows.Forms.Label();
            this.executeButton = new System.Windows.Forms.Button();
            this.operationLabel = new System.Windows.Forms.Label();
            this.operationPanel = new System.Windows.Forms.Panel();
            this.loadMetadataButton = new System.Windows.Forms.Button();
            this.operationComboBox = new ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmOperationComboBox();
            this.entitiesComboBox = new ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmEntityComboBox();
            this.SuspendLayout();
            // 
            // entityLabel
            // 
            this.entityLabel.AutoSize = true;
            this.entityLabel.Location = new System.Drawing.Point(2, 27);
            this.entityLabel.Name = "entityLabel";
            this.entityLabel.Size = new System.Drawing.Size(36, 13);
            this.entityLabel.TabIndex = 8;
            this.entityLabel.Text = "Entity:";
            // 
            // executeButton
            // 
            this.executeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.executeButton.Location = new System.Drawing.Point(765, 0);
            this.executeButton.Name = "executeButton";
            this.executeButton.Size = new System.Drawing.Size(75, 23);
            this.executeButton.TabIndex = 22;
            this.executeButton.Text = "Execute";
            this.executeButton.UseVisualStyleBackColor = true;
            this.executeButton.Click += new System.EventHandler(this.executeButton_Click);
            // 
            // operationLabel
            // 
            this.operationLabel.AutoSize = true;
            this.operationLabel.Location = new System.Drawing.Point(2, 3);
            this.operationLabel.Name = "operationLabel";
            this.operationLabel.Size = new System.Drawing.Size(56, 13);
            this.operationLabel.TabIndex = 23;
            this.operationLabel.Text = "Operation:";
            // 
            // operationPanel
            // 
            this.operationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.operationPanel.Location = new System.Drawing.Point(3, 53);
            this.operationPanel.Name = "operationPanel";
            this.operationPanel.Size = new System.Drawing.Size(837, 491);
            this.operationPanel.TabIndex = 24;
            // 
            // loadMetadataButton
            // 
            this.loadMetadataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loadMetadataButton.Location = new System.Drawing.Point(658, 0);
            this.loadMetadataButton.Name = "loadMetadataButton";
            this.loadMetadataButton.Size = new System.Drawing.Size(101, 23);
            this.loadMetadataButton.TabIndex = 25;
            this.loadMetadataButton.Text = "Reload Metadata";
            this.loadMetadataButton.UseVisualStyleBackColor = true;
            this.loadMetadataButton.Click += new System.EventHandler(this.loadMetadataButton_Click);
            // 
            // operationComboBox
            // 
            this.operationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.operationComboBox.FormattingEnabled = true;
            this.operationComboBox.Location = new System.Drawing.Point(69, 0);
            this.operationComboBox.Name = "operationComboBox";
            this.operationComboBox.SelectedOperation = default(ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig.CrmOperation);
            this.operationComboBox.Size = new System.Drawing.Size(270, 21);
            this.operationComboBox.TabIndex = 0;
            this.operationComboBox.SelectedIndexChanged += new System.EventHandler(this.operationComboBox_SelectedIndexChanged);
            // 
            // entitiesComboBox
            // 
            this.entitiesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.entitiesComboBox.FormattingEnabled = true;
            this.entitiesComboBox.Location = new System.Drawing.Point(69, 26);
            this.entitiesComboBox.Name = "entitiesComboBox";
            this.entitiesComboBox.SelectedEntity = "not set";
            this.entitiesComboBox.Size = new System.Drawing.Size(270, 21);
            this.entitiesComboBox.TabIndex = 6;
            this.entitiesComboBox.SelectedIndexChanged += new System.EventHandler(this.entitiesComboBox_SelectedIndexChanged);
            // 
            // CrmCommandEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.loadMetadataButton);
            this.Controls.Add(this.operationPanel);
            this.Controls.Add(this.operationLabel);
            this.Controls.Add(this.executeButton);
            this.Controls.Add(this.operationComboBox);
            this.Controls.Add(this.entityLabel);
            this.Controls.Add(this.entitiesComboBox);
            this.Name = "CrmCommandEditor";
            this.Size = new System.Drawing.Size(843, 547);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label entityLabel;
        private ListAndCombo.CrmOperationComboBox operationComboBox;
        private ListAndCombo.CrmEntityComboBox entitiesComboBox;
        private System.Windows.Forms.Button executeButton;
        private System.Windows.Forms.Label operationLabel;
        private System.Windows.Forms.Panel operationPanel;
        private System.Windows.Forms.Button loadMetadataButton;
    }

}
