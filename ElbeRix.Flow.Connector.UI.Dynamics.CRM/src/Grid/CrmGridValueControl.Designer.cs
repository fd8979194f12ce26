namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Grid
{
	partial class CrmGridValueControl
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

		private void InitializeComponent()
		{
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.typeOrScriptControl = new ElbeRix.Controls.SplitButtonControls.TypeOrScriptControl();
			this.SuspendLayout();
			// 
			// valueTextBox
			// 
			this.valueTextBox.Location = new System.Drawing.Point(4, 3);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.ReadOnly = true;
			this.valueTextBox.Size = new System.Drawing.Size(195, 20);
			this.valueTextBox.TabIndex = 0;
			// 
			// typeOrScriptControl
			// 
			this.typeOrScriptControl.Location = new System.Drawing.Point(205, 3);
			this.typeOrScriptControl.Name = "typeOrScriptControl";
			this.typeOrScriptControl.Size = new System.Drawing.Size(289, 21);
			this.typeOrScriptControl.TabIndex = 1;
			// 
			// CrmGridValueControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.typeOrScriptControl);
			this.Controls.Add(this.valueTextBox);
			this.Name = "CrmGridValueControl";
			this.Size = new System.Drawing.Size(500, 28);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox valueTextBox;
		private ElbeRix.Controls.SplitButtonControls.TypeOrScriptControl typeOrScriptControl;
	}
}
