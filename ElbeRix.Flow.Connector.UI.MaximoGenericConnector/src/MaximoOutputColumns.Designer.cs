namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector
{
	partial class MaximoOutputColumns
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.outputColumnsGrid = new System.Windows.Forms.DataGridView();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.checkBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.serviceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.userNameColumn = new ElbeRix.Controls.GridControls.CustomColumns.DataGridCustomColumn();
			((System.ComponentModel.ISupportInitialize)(this.outputColumnsGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// outputColumnsGrid
			// 
			this.outputColumnsGrid.AllowUserToAddRows = false;
			this.outputColumnsGrid.AllowUserToDeleteRows = false;
			this.outputColumnsGrid.AllowUserToResizeRows = false;
			this.outputColumnsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.outputColumnsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.outputColumnsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.outputColumnsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.checkBoxColumn,
            this.serviceNameColumn,
            this.userNameColumn});
			this.outputColumnsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.outputColumnsGrid.Location = new System.Drawing.Point(12, 12);
			this.outputColumnsGrid.MultiSelect = false;
			this.outputColumnsGrid.Name = "outputColumnsGrid";
			this.outputColumnsGrid.RowHeadersVisible = false;
			this.outputColumnsGrid.Size = new System.Drawing.Size(484, 321);
			this.outputColumnsGrid.TabIndex = 0;
			this.outputColumnsGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.outputColumnsGrid_MouseClick);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(340, 339);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "Ok";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(421, 339);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// checkBoxColumn
			// 
			this.checkBoxColumn.HeaderText = "Include";
			this.checkBoxColumn.Name = "checkBoxColumn";
			this.checkBoxColumn.ReadOnly = true;
			this.checkBoxColumn.Width = 48;
			// 
			// serviceNameColumn
			// 
			this.serviceNameColumn.HeaderText = "Service name";
			this.serviceNameColumn.Name = "serviceNameColumn";
			this.serviceNameColumn.ReadOnly = true;
			this.serviceNameColumn.Width = 97;
			// 
			// userNameColumn
			// 
			this.userNameColumn.HeaderText = "User name";
			this.userNameColumn.Name = "userNameColumn";
			this.userNameColumn.Width = 83;
			// 
			// MaximoOutputColumns
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(508, 365);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.outputColumnsGrid);
			this.Name = "MaximoOutputColumns";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Output columns";
			((System.ComponentModel.ISupportInitialize)(this.outputColumnsGrid)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.DataGridView outputColumnsGrid;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.DataGridViewCheckBoxColumn checkBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn serviceNameColumn;
		private ElbeRix.Controls.GridControls.CustomColumns.DataGridCustomColumn userNameColumn;
	}
}
