namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering
{
	partial class CrmFilterConditionControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.operatorComboBox = new System.Windows.Forms.ComboBox();
			this.valueControl = new ElbeRix.Controls.SplitButtonControls.TypeOrScriptControl();
			this.nextConditionOperatorComboBox = new System.Windows.Forms.ComboBox();
			this.attributesComboBox = new ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmAttributeComboBox();
			this.SuspendLayout();
			// 
			// operatorComboBox
			// 
			this.operatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.operatorComboBox.FormattingEnabled = true;
			this.operatorComboBox.Location = new System.Drawing.Point(132, 4);
			this.operatorComboBox.Name = "operatorComboBox";
			this.operatorComboBox.Size = new System.Drawing.Size(121, 21);
			this.operatorComboBox.TabIndex = 1;
			this.operatorComboBox.SelectedIndexChanged += new System.EventHandler(this.operatorComboBox_SelectedIndexChanged);
			// 
			// valueControl
			// 
			this.valueControl.Location = new System.Drawing.Point(260, 4);
			this.valueControl.Name = "valueControl";
			this.valueControl.Size = new System.Drawing.Size(304, 21);
			this.valueControl.TabIndex = 2;
			// 
			// nextConditionOperatorComboBox
			// 
			this.nextConditionOperatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.nextConditionOperatorComboBox.FormattingEnabled = true;
			this.nextConditionOperatorComboBox.Location = new System.Drawing.Point(570, 3);
			this.nextConditionOperatorComboBox.Name = "nextConditionOperatorComboBox";
			this.nextConditionOperatorComboBox.Size = new System.Drawing.Size(121, 21);
			this.nextConditionOperatorComboBox.TabIndex = 3;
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
			// CrmFilterConditionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nextConditionOperatorComboBox);
			this.Controls.Add(this.valueControl);
			this.Controls.Add(this.operatorComboBox);
			this.Controls.Add(this.attributesComboBox);
			this.Name = "CrmFilterConditionControl";
			this.Size = new System.Drawing.Size(694, 31);
			this.ResumeLayout(false);
		}

		#endregion

		private ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmAttributeComboBox attributesComboBox;
		private System.Windows.Forms.ComboBox operatorComboBox;
		private ElbeRix.Controls.SplitButtonControls.TypeOrScriptControl valueControl;
		private System.Windows.Forms.ComboBox nextConditionOperatorComboBox;
	}
}
