namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Sorting
{
    partial class CrmSortConditionControl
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
            this.attributesComboBox = new ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmAttributeComboBox();
            this.sortTypeComboBox = new System.Windows.Forms.ComboBox();
            this.downButton = new System.Windows.Forms.Button();
            this.upButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // attributesComboBox
            // 
            this.attributesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.attributesComboBox.FormattingEnabled = true;
            this.attributesComboBox.Location = new System.Drawing.Point(4, 4);
            this.attributesComboBox.Name = "attributesComboBox";
            this.attributesComboBox.SelectedAttribute = "not set";
            this.attributesComboBox.Size = new System.Drawing.Size(121, 21);
            this.attributesComboBox.TabIndex = 0;
            this.attributesComboBox.SelectedIndexChanged += new System.EventHandler(this.attributesComboBox_SelectedIndexChanged);
            // 
            // sortTypeComboBox
            // 
            this.sortTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sortTypeComboBox.FormattingEnabled = true;
            this.sortTypeComboBox.Location = new System.Drawing.Point(132, 4);
            this.sortTypeComboBox.Name = "sortTypeComboBox";
            this.sortTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.sortTypeComboBox.TabIndex = 1;
            this.sortTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.sortTypeComboBox_SelectedIndexChanged);
            // 
            // downButton
            // 
            this.downButton.Location = new System.Drawing.Point(260, 4);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(75, 23);
            this.downButton.TabIndex = 2;
            this.downButton.Text = "Down";
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // upButton
            // 
            this.upButton.Location = new System.Drawing.Point(341, 4);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(75, 23);
            this.upButton.TabIndex = 3;
            this.upButton.Text = "Up";
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // CrmSortConditionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.sortTypeComboBox);
            this.Controls.Add(this.attributesComboBox);
            this.Name = "CrmSortConditionControl";
            this.Size = new System.Drawing.Size(421, 31);
            this.ResumeLayout(false);

        }

        private ListAndCombo.CrmAttributeComboBox attributesComboBox;
        private System.Windows.Forms.ComboBox sortTypeComboBox;
        private System.Windows.Forms.Button downButton;
        private System.Windows.Forms.Button upButton;
    }
}
