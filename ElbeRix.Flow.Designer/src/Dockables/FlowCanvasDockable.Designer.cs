using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace ElbeRix.Flow.Designer.Dockables
{
    partial class FlowCanvasDockable
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.menuToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.publishButton = new System.Windows.Forms.Button();
            this.commitButton = new System.Windows.Forms.Button();
            this.revertButton = new System.Windows.Forms.Button();
            this.shareButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.debuggerRunMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.runAsOtherUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forwardButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.playButton = new System.Windows.Forms.Button();
            this.dependencyMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateAllDependenciesToLatestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.startEditButton = new System.Windows.Forms.Button();
            this.dependencyPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.dependencyLabel = new System.Windows.Forms.Label();
            this.dependencyWarning = new System.Windows.Forms.Label();
            this.dependencyMenuButton = new System.Windows.Forms.Button();
            this.readOnlyPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.debugMenuPanel = new System.Windows.Forms.Panel();
            this.lastSaveLabel = new System.Windows.Forms.Label();
            this.saveInfoPanel = new System.Windows.Forms.Panel();
            this.debuggerRunMenuStrip.SuspendLayout();
            this.dependencyMenuStrip.SuspendLayout();
            this.menuPanel.SuspendLayout();
            this.dependencyPanel.SuspendLayout();
            this.readOnlyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.debugMenuPanel.SuspendLayout();
            this.saveInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // publishButton
            // 
            this.publishButton.Enabled = false;
            this.publishButton.FlatAppearance.BorderSize = 0;
            this.publishButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.publishButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.ship;
            this.publishButton.Location = new System.Drawing.Point(44, 0);
            this.publishButton.Margin = new System.Windows.Forms.Padding(0);
            this.publishButton.Name = "publishButton";
            this.publishButton.Size = new System.Drawing.Size(44, 44);
            this.publishButton.TabIndex = 2;
            this.publishButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.publishButton, "Publish (Alt+P)");
            this.publishButton.UseVisualStyleBackColor = true;
            this.publishButton.Click += new System.EventHandler(this.publishButton_Click);
            // 
            // commitButton
            // 
            this.commitButton.FlatAppearance.BorderSize = 0;
            this.commitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.commitButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.check;
            this.commitButton.Location = new System.Drawing.Point(132, 0);
            this.commitButton.Margin = new System.Windows.Forms.Padding(0);
            this.commitButton.Name = "commitButton";
            this.commitButton.Size = new System.Drawing.Size(44, 44);
            this.commitButton.TabIndex = 3;
            this.commitButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.commitButton, "Mark as done (Alt+C)");
            this.commitButton.UseVisualStyleBackColor = true;
            this.commitButton.Click += new System.EventHandler(this.commitButton_Click);
            // 
            // revertButton
            // 
            this.revertButton.Enabled = false;
            this.revertButton.FlatAppearance.BorderSize = 0;
            this.revertButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.revertButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.revert;
            this.revertButton.Location = new System.Drawing.Point(176, 0);
            this.revertButton.Margin = new System.Windows.Forms.Padding(0);
            this.revertButton.Name = "revertButton";
            this.revertButton.Size = new System.Drawing.Size(44, 44);
            this.revertButton.TabIndex = 3;
            this.revertButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.revertButton, "Revert current edit session (Alt+R)");
            this.revertButton.UseVisualStyleBackColor = true;
            this.revertButton.Click += new System.EventHandler(this.revertButton_Click);
            // 
            // shareButton
            // 
            this.shareButton.Enabled = false;
            this.shareButton.FlatAppearance.BorderSize = 0;
            this.shareButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.shareButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.share;
            this.shareButton.Location = new System.Drawing.Point(88, 0);
            this.shareButton.Margin = new System.Windows.Forms.Padding(0);
            this.shareButton.Name = "shareButton";
            this.shareButton.Size = new System.Drawing.Size(44, 44);
            this.shareButton.TabIndex = 14;
            this.shareButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.shareButton, "Share");
            this.shareButton.UseVisualStyleBackColor = true;
            this.shareButton.Click += new System.EventHandler(this.shareButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.nextButton.ContextMenuStrip = this.debuggerRunMenuStrip;
            this.nextButton.FlatAppearance.BorderSize = 0;
            this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.nextButton.Location = new System.Drawing.Point(0, 0);
            this.nextButton.Margin = new System.Windows.Forms.Padding(0);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(44, 44);
            this.nextButton.TabIndex = 7;
            this.nextButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.nextButton, "Next (F10)");
            this.nextButton.UseVisualStyleBackColor = true;
            // 
            // debuggerRunMenuStrip
            // 
            this.debuggerRunMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runAsOtherUserToolStripMenuItem});
            this.debuggerRunMenuStrip.Name = "debuggerRunMenuStrip";
            this.debuggerRunMenuStrip.Size = new System.Drawing.Size(166, 26);
            // 
            // runAsOtherUserToolStripMenuItem
            // 
            this.runAsOtherUserToolStripMenuItem.Name = "runAsOtherUserToolStripMenuItem";
            this.runAsOtherUserToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.runAsOtherUserToolStripMenuItem.Text = "Run as other user";
            // 
            // forwardButton
            // 
            this.forwardButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.forwardButton.FlatAppearance.BorderSize = 0;
            this.forwardButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.forwardButton.Location = new System.Drawing.Point(44, 0);
            this.forwardButton.Margin = new System.Windows.Forms.Padding(0);
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.Size = new System.Drawing.Size(44, 44);
            this.forwardButton.TabIndex = 14;
            this.forwardButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.forwardButton, "Forward (F11)");
            this.forwardButton.UseVisualStyleBackColor = true;
            // 
            // stopButton
            // 
            this.stopButton.FlatAppearance.BorderSize = 0;
            this.stopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.stopButton.Location = new System.Drawing.Point(88, 0);
            this.stopButton.Margin = new System.Windows.Forms.Padding(0);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(44, 44);
            this.stopButton.TabIndex = 8;
            this.stopButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.stopButton, "Stop (Ctrl+Enter)");
            this.stopButton.UseVisualStyleBackColor = true;
            // 
            // playButton
            // 
            this.playButton.ContextMenuStrip = this.debuggerRunMenuStrip;
            this.playButton.FlatAppearance.BorderSize = 0;
            this.playButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.playButton.Location = new System.Drawing.Point(0, 0);
            this.playButton.Margin = new System.Windows.Forms.Padding(0);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(44, 44);
            this.playButton.TabIndex = 6;
            this.playButton.TabStop = false;
            this.menuToolTip.SetToolTip(this.playButton, "Play (F12)");
            this.playButton.UseVisualStyleBackColor = true;
            // 
            // dependencyMenuStrip
            // 
            this.dependencyMenuStrip.DropShadowEnabled = false;
            this.dependencyMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateAllDependenciesToLatestToolStripMenuItem});
            this.dependencyMenuStrip.Name = "dependencyMenuStrip";
            this.dependencyMenuStrip.Size = new System.Drawing.Size(281, 26);
            // 
            // updateAllDependenciesToLatestToolStripMenuItem
            // 
            this.updateAllDependenciesToLatestToolStripMenuItem.Name = "updateAllDependenciesToLatestToolStripMenuItem";
            this.updateAllDependenciesToLatestToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
            this.updateAllDependenciesToLatestToolStripMenuItem.Text = "Update all dependencies to this version";
            // 
            // menuPanel
            // 
            this.menuPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.menuPanel.Controls.Add(this.startEditButton);
            this.menuPanel.Controls.Add(this.publishButton);
            this.menuPanel.Controls.Add(this.shareButton);
            this.menuPanel.Controls.Add(this.commitButton);
            this.menuPanel.Controls.Add(this.revertButton);
            this.menuPanel.Controls.Add(this.dependencyPanel);
            this.menuPanel.Location = new System.Drawing.Point(0, 0);
            this.menuPanel.Margin = new System.Windows.Forms.Padding(0);
            this.menuPanel.Name = "menuPanel";
            this.menuPanel.Size = new System.Drawing.Size(420, 44);
            this.menuPanel.TabIndex = 12;
            // 
            // startEditButton
            // 
            this.startEditButton.FlatAppearance.BorderSize = 0;
            this.startEditButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startEditButton.Location = new System.Drawing.Point(0, 0);
            this.startEditButton.Margin = new System.Windows.Forms.Padding(0);
            this.startEditButton.Name = "startEditButton";
            this.startEditButton.Size = new System.Drawing.Size(44, 44);
            this.startEditButton.TabIndex = 1;
            this.startEditButton.TabStop = false;
            this.startEditButton.UseVisualStyleBackColor = true;
            this.startEditButton.Click += new System.EventHandler(this.startEditButton_Click);
            // 
            // dependencyPanel
            // 
            this.dependencyPanel.Controls.Add(this.dependencyLabel);
            this.dependencyPanel.Controls.Add(this.dependencyWarning);
            this.dependencyPanel.Controls.Add(this.dependencyMenuButton);
            this.dependencyPanel.Location = new System.Drawing.Point(0, 44);
            this.dependencyPanel.Margin = new System.Windows.Forms.Padding(0);
            this.dependencyPanel.Name = "dependencyPanel";
            this.dependencyPanel.Size = new System.Drawing.Size(420, 44);
            this.dependencyPanel.TabIndex = 13;
            // 
            // dependencyLabel
            // 
            this.dependencyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dependencyLabel.AutoEllipsis = true;
            this.dependencyLabel.AutoSize = true;
            this.dependencyLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dependencyLabel.ForeColor = System.Drawing.Color.Gray;
            this.dependencyLabel.Location = new System.Drawing.Point(10, 15);
            this.dependencyLabel.Margin = new System.Windows.Forms.Padding(10, 15, 0, 10);
            this.dependencyLabel.Name = "dependencyLabel";
            this.dependencyLabel.Size = new System.Drawing.Size(0, 13);
            this.dependencyLabel.TabIndex = 7;
            this.dependencyLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dependencyWarning
            // 
            this.dependencyWarning.Image = global::ElbeRix.Flow.Designer.Properties.Resources.warning;
            this.dependencyWarning.Location = new System.Drawing.Point(10, 11);
            this.dependencyWarning.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
            this.dependencyWarning.Name = "dependencyWarning";
            this.dependencyWarning.Size = new System.Drawing.Size(22, 22);
            this.dependencyWarning.TabIndex = 8;
            // 
            // dependencyMenuButton
            // 
            this.dependencyMenuButton.FlatAppearance.BorderSize = 0;
            this.dependencyMenuButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dependencyMenuButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.open_menu;
            this.dependencyMenuButton.Location = new System.Drawing.Point(35, 11);
            this.dependencyMenuButton.Margin = new System.Windows.Forms.Padding(3, 11, 3, 11);
            this.dependencyMenuButton.Name = "dependencyMenuButton";
            this.dependencyMenuButton.Size = new System.Drawing.Size(22, 22);
            this.dependencyMenuButton.TabIndex = 9;
            this.dependencyMenuButton.TabStop = false;
            this.dependencyMenuButton.UseVisualStyleBackColor = true;
            this.dependencyMenuButton.Click += new System.EventHandler(this.dependencyMenuButton_Click);
            // 
            // readOnlyPanel
            // 
            this.readOnlyPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readOnlyPanel.Controls.Add(this.pictureBox1);
            this.readOnlyPanel.Controls.Add(this.label1);
            this.readOnlyPanel.Controls.Add(this.label2);
            this.readOnlyPanel.Location = new System.Drawing.Point(0, 44);
            this.readOnlyPanel.Margin = new System.Windows.Forms.Padding(0);
            this.readOnlyPanel.Name = "readOnlyPanel";
            this.readOnlyPanel.Size = new System.Drawing.Size(675, 44);
            this.readOnlyPanel.TabIndex = 12;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::ElbeRix.Flow.Designer.Properties.Resources.icon_lock;
            this.pictureBox1.Location = new System.Drawing.Point(16, 7);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(16, 7, 16, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(21, 30);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(53, 15);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 15, 20, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 17);
            this.label1.TabIndex = 8;
            this.label1.Text = "READ-ONLY MODE";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(197, 15);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 15, 20, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(276, 17);
            this.label2.TabIndex = 9;
            this.label2.Text = "Start a new version by clicking the edit button.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // debugMenuPanel
            // 
            this.debugMenuPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.debugMenuPanel.Controls.Add(this.forwardButton);
            this.debugMenuPanel.Controls.Add(this.playButton);
            this.debugMenuPanel.Controls.Add(this.nextButton);
            this.debugMenuPanel.Controls.Add(this.stopButton);
            this.debugMenuPanel.Location = new System.Drawing.Point(540, 0);
            this.debugMenuPanel.Margin = new System.Windows.Forms.Padding(0);
            this.debugMenuPanel.Name = "debugMenuPanel";
            this.debugMenuPanel.Size = new System.Drawing.Size(132, 44);
            this.debugMenuPanel.TabIndex = 10;
            // 
            // lastSaveLabel
            // 
            this.lastSaveLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lastSaveLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lastSaveLabel.ForeColor = System.Drawing.Color.Gray;
            this.lastSaveLabel.Location = new System.Drawing.Point(2, 10);
            this.lastSaveLabel.Margin = new System.Windows.Forms.Padding(10, 10, 0, 10);
            this.lastSaveLabel.Name = "lastSaveLabel";
            this.lastSaveLabel.Size = new System.Drawing.Size(116, 24);
            this.lastSaveLabel.TabIndex = 6;
            this.lastSaveLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // saveInfoPanel
            // 
            this.saveInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveInfoPanel.Controls.Add(this.lastSaveLabel);
            this.saveInfoPanel.Location = new System.Drawing.Point(420, 0);
            this.saveInfoPanel.Name = "saveInfoPanel";
            this.saveInfoPanel.Size = new System.Drawing.Size(120, 44);
            this.saveInfoPanel.TabIndex = 13;
            // 
            // FlowCanvasDockable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 490);
            this.Controls.Add(this.saveInfoPanel);
            this.Controls.Add(this.menuPanel);
            this.Controls.Add(this.readOnlyPanel);
            this.Controls.Add(this.debugMenuPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FlowCanvasDockable";
            this.Text = "FlowCanvasDockable";
            this.debuggerRunMenuStrip.ResumeLayout(false);
            this.dependencyMenuStrip.ResumeLayout(false);
            this.menuPanel.ResumeLayout(false);
            this.dependencyPanel.ResumeLayout(false);
            this.dependencyPanel.PerformLayout();
            this.readOnlyPanel.ResumeLayout(false);
            this.readOnlyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.debugMenuPanel.ResumeLayout(false);
            this.saveInfoPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Button publishButton;
        private ToolTip menuToolTip;
        private Button commitButton;
        private Button revertButton;
        private Label lastSaveLabel;
        private Button playButton;
        private Panel debugMenuPanel;
        private FlowLayoutPanel menuPanel;
        private FlowLayoutPanel readOnlyPanel;
        private FlowLayoutPanel dependencyPanel;
        private Label dependencyLabel;
        private Button startEditButton;
        private ContextMenuStrip dependencyMenuStrip;
        private ToolStripMenuItem updateAllDependenciesToLatestToolStripMenuItem;
        private Label dependencyWarning;
        private Button dependencyMenuButton;
        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        private Button shareButton;
        private ContextMenuStrip debuggerRunMenuStrip;
        private ToolStripMenuItem runAsOtherUserToolStripMenuItem;
        private Panel saveInfoPanel;
        private Button nextButton;
        private Button stopButton;
        private Button forwardButton;

    }
}
