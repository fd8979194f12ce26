namespace ElbeRix.Flow.Designer.Forms
{
    partial class SwimLaneForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox swimLaneNameTextBox;
        private System.Windows.Forms.Label label2;
        private Controls.TreeSelectorControl roleSelectionControl;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button saveButton;
        private ElbeRix.Controls.ColorPallete.ColorPalette colorPalette;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox modeComboBox;
        private System.Windows.Forms.CheckBox seededOfflineCheckbox;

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
            label1 = new System.Windows.Forms.Label();
            swimLaneNameTextBox = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            roleSelectionControl = new Controls.TreeSelectorControl();
            closeButton = new System.Windows.Forms.Button();
            saveButton = new System.Windows.Forms.Button();
            colorPalette = new ElbeRix.Controls.ColorPallete.ColorPalette();
            label3 = new System.Windows.Forms.Label();
            modeComboBox = new System.Windows.Forms.ComboBox();
            seededOfflineCheckbox = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.White;
            label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(11, 9);
            label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(39, 13);
            label1.TabIndex = 0;
            label1.Text = "Name:";
            // 
            // swimLaneNameTextBox
            // 
            swimLaneNameTextBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            swimLaneNameTextBox.Location = new System.Drawing.Point(13, 22);
            swimLaneNameTextBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            swimLaneNameTextBox.Name = "swimLaneNameTextBox";
            swimLaneNameTextBox.Size = new System.Drawing.Size(345, 22);
            swimLaneNameTextBox.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.White;
            label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label2.Location = new System.Drawing.Point(11, 111);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(38, 13);
            label2.TabIndex = 4;
            label2.Text = "Roles:";
            // 
            // roleSelectionControl
            // 
            roleSelectionControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            roleSelectionControl.BackColor = System.Drawing.SystemColors.Window;
            roleSelectionControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            roleSelectionControl.Cursor = System.Windows.Forms.Cursors.Default;
            roleSelectionControl.Location = new System.Drawing.Point(13, 127);
            roleSelectionControl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            roleSelectionControl.Name = "roleSelectionControl";
            roleSelectionControl.Size = new System.Drawing.Size(345, 215);
            roleSelectionControl.TabIndex = 6;
            roleSelectionControl.Click += TreeViewAdv1_Click;
            // 
            // closeButton
            // 
            closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            closeButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            closeButton.Location = new System.Drawing.Point(283, 348);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 8;
            closeButton.Text = "Cancel";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += CloseButton_Click;
            // 
            // saveButton
            // 
            saveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            saveButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            saveButton.Location = new System.Drawing.Point(164, 348);
            saveButton.Name = "saveButton";
            saveButton.Size = new System.Drawing.Size(113, 23);
            saveButton.TabIndex = 7;
            saveButton.Text = "Save";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += CommitButton_Click;
            // 
            // colorPalette
            // 
            colorPalette.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            colorPalette.BackColor = System.Drawing.Color.White;
            colorPalette.Location = new System.Drawing.Point(12, 88);
            colorPalette.Name = "colorPalette";
            colorPalette.Size = new System.Drawing.Size(179, 20);
            colorPalette.TabIndex = 9;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.White;
            label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label3.Location = new System.Drawing.Point(11, 45);
            label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(40, 13);
            label3.TabIndex = 10;
            label3.Text = "Mode:";
            // 
            // modeComboBox
            // 
            modeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            modeComboBox.BackColor = System.Drawing.Color.White;
            modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            modeComboBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            modeComboBox.FormattingEnabled = true;
            modeComboBox.Items.AddRange(new object[] { "Online", "Offline", "Online/Offline", "Machine" });
            modeComboBox.Location = new System.Drawing.Point(14, 61);
            modeComboBox.Name = "modeComboBox";
            modeComboBox.Size = new System.Drawing.Size(344, 21);
            modeComboBox.TabIndex = 11;
            // 
            // seededOfflineCheckbox
            // 
            seededOfflineCheckbox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            seededOfflineCheckbox.AutoSize = true;
            seededOfflineCheckbox.BackColor = System.Drawing.Color.White;
            seededOfflineCheckbox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            seededOfflineCheckbox.Location = new System.Drawing.Point(255, 91);
            seededOfflineCheckbox.Name = "seededOfflineCheckbox";
            seededOfflineCheckbox.Size = new System.Drawing.Size(103, 17);
            seededOfflineCheckbox.TabIndex = 12;
            seededOfflineCheckbox.Text = "Seeded Offline";
            seededOfflineCheckbox.UseVisualStyleBackColor = false;
            // 
            // SwimLaneForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(371, 383);
            Controls.Add(seededOfflineCheckbox);
            Controls.Add(modeComboBox);
            Controls.Add(label3);
            Controls.Add(colorPalette);
            Controls.Add(closeButton);
            Controls.Add(saveButton);
            Controls.Add(roleSelectionControl);
            Controls.Add(label2);
            Controls.Add(swimLaneNameTextBox);
            Controls.Add(label1);
            Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            Name = "SwimLaneForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Edit Swim Lane";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
