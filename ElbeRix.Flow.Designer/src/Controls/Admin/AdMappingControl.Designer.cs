namespace ElbeRix.Flow.Designer.Controls.Admin {
    partial class AdMappingControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.label2 = new System.Windows.Forms.Label();
            this.cbRoleTree = new ComboTreeBox();
            this.line1 = new DevAge.Windows.Forms.Line();
            this.btnRemove = new ElbeRix.Controls.TextOnlyButton();
            this.btnScript = new System.Windows.Forms.Button();
            this.labelAdDuplicateError = new System.Windows.Forms.Label();
            this.labelAdGroupSelectionError = new System.Windows.Forms.Label();
            this.excludeDisabledUsersCheckBox = new System.Windows.Forms.CheckBox();
            this.cbAdSyncOptions = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbAdGroup = new Syncfusion.WinForms.ListView.SfComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.cbAdGroup)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(332, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(30, 13);
            this.label1.Text = "Role";
            this.label1.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.Text = "AD Group";
            this.label2.TabStop = false;
            // 
            // cbRoleTree
            // 
            this.cbRoleTree.AllWhite = false;
            this.cbRoleTree.DroppedDown = false;
            this.cbRoleTree.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbRoleTree.Location = new System.Drawing.Point(368, 5);
            this.cbRoleTree.Name = "cbRoleTree";
            this.cbRoleTree.SelectedNode = null;
            this.cbRoleTree.Size = new System.Drawing.Size(250, 22);
            this.cbRoleTree.TabIndex = 1;
            this.cbRoleTree.TabStop = true;
            // 
            // line1
            // 
            this.line1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.line1.FirstColor = System.Drawing.SystemColors.ControlDark;
            this.line1.LineStyle = DevAge.Windows.Forms.LineStyle.Horizontal;
            this.line1.Location = new System.Drawing.Point(11, 38);
            this.line1.Name = "line1";
            this.line1.SecondColor = System.Drawing.SystemColors.ControlLightLight;
            this.line1.Size = new System.Drawing.Size(1198, 2);
            this.line1.TabStop = false;
            // 
            // btnRemove
            // 
            this.btnRemove.ActiveForeColor = System.Drawing.Color.Black;
            this.btnRemove.Alignment = System.Drawing.StringAlignment.Center;
            this.btnRemove.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnRemove.DrawLines = false;
            this.btnRemove.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemove.ForeColor = System.Drawing.Color.Gray;
            this.btnRemove.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btnRemove.Location = new System.Drawing.Point(1079, 5);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.SelectedTab = false;
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "Remove";
            // 
            // btnScript
            // 
            this.btnScript.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnScript.Location = new System.Drawing.Point(1052, 5);
            this.btnScript.Name = "btnScript";
            this.btnScript.Size = new System.Drawing.Size(24, 23);
            this.btnScript.TabIndex = 4;
            this.btnScript.UseVisualStyleBackColor = true;
            // 
            // labelAdDuplicateError
            // 
            this.labelAdDuplicateError.AutoSize = true;
            this.labelAdDuplicateError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAdDuplicateError.ForeColor = System.Drawing.Color.Red;
            this.labelAdDuplicateError.Location = new System.Drawing.Point(71, 33);
            this.labelAdDuplicateError.Name = "labelAdDuplicateError";
            this.labelAdDuplicateError.Size = new System.Drawing.Size(103, 13);
            this.labelAdDuplicateError.Text = "Duplicate AD entry";
            this.labelAdDuplicateError.TabStop = false;
            // 
            // labelAdGroupSelectionError
            // 
            this.labelAdGroupSelectionError.AutoSize = true;
            this.labelAdGroupSelectionError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAdGroupSelectionError.ForeColor = System.Drawing.Color.Red;
            this.labelAdGroupSelectionError.Location = new System.Drawing.Point(71, 33);
            this.labelAdGroupSelectionError.Name = "labelAdGroupSelectionError";
            this.labelAdGroupSelectionError.Size = new System.Drawing.Size(103, 13);
            this.labelAdGroupSelectionError.Text = "Group does not exist";
            this.labelAdGroupSelectionError.TabStop = false;
            // 
            // excludeDisabledUsersCheckBox
            // 
            this.excludeDisabledUsersCheckBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.excludeDisabledUsersCheckBox.Location = new System.Drawing.Point(904, 5);
            this.excludeDisabledUsersCheckBox.Name = "excludeDisabledUsersCheckBox";
            this.excludeDisabledUsersCheckBox.Size = new System.Drawing.Size(148, 24);
            this.excludeDisabledUsersCheckBox.TabIndex = 3;
            this.excludeDisabledUsersCheckBox.Text = "Exclude Disabled Users";
            this.excludeDisabledUsersCheckBox.UseVisualStyleBackColor = true;
            // 
            // cbAdSyncOptions
            // 
            this.cbAdSyncOptions.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAdSyncOptions.FormattingEnabled = true;
            this.cbAdSyncOptions.Location = new System.Drawing.Point(715, 5);
            this.cbAdSyncOptions.Name = "cbAdSyncOptions";
            this.cbAdSyncOptions.Size = new System.Drawing.Size(181, 21);
            this.cbAdSyncOptions.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(634, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.Text = "Sync Options";
            this.label3.TabStop = false;
            // 
            // cbAdGroup
            // 
            this.cbAdGroup.DropDownPosition = Syncfusion.WinForms.Core.Enums.PopupRelativeAlignment.Center;
            this.cbAdGroup.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cbAdGroup.Location = new System.Drawing.Point(74, 7);
            this.cbAdGroup.Name = "cbAdGroup";
            this.cbAdGroup.Size = new System.Drawing.Size(252, 19);
            this.cbAdGroup.Style.EditorStyle.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cbAdGroup.Style.ReadOnlyEditorStyle.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cbAdGroup.Style.TokenStyle.CloseButtonBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cbAdGroup.Style.TokenStyle.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cbAdGroup.TabIndex = 0;
            // 
            // AdMappingControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cbAdGroup);
            this.Controls.Add(this.cbAdSyncOptions);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.excludeDisabledUsersCheckBox);
            this.Controls.Add(this.labelAdDuplicateError);
            this.Controls.Add(this.labelAdGroupSelectionError);
            this.Controls.Add(this.btnScript);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.cbRoleTree);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AdMappingControl";
            this.Size = new System.Drawing.Size(1217, 49);
            ((System.ComponentModel.ISupportInitialize)(this.cbAdGroup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label label2;
        private ComboTreeBox cbRoleTree;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbAdSyncOptions;
        private System.Windows.Forms.CheckBox excludeDisabledUsersCheckBox;
        private DevAge.Windows.Forms.Line line1;
        private ElbeRix.Controls.TextOnlyButton btnRemove;
        private System.Windows.Forms.Button btnScript;
        private System.Windows.Forms.Label labelAdDuplicateError;
        private System.Windows.Forms.Label labelAdGroupSelectionError;
        private Syncfusion.WinForms.ListView.SfComboBox cbAdGroup;
    }
}
