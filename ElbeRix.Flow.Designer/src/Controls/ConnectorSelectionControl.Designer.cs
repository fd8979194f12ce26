namespace ElbeRix.Flow.Designer.Controls
{
    partial class ConnectorSelectionControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelConnectorName = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelCS = new System.Windows.Forms.Panel();
            this.panelCSStatusOuter = new System.Windows.Forms.Panel();
            this.panelSep1 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.labelCSVersion = new System.Windows.Forms.Label();
            this.panelSep2 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.labelCSName = new System.Windows.Forms.Label();
            this.labelCSStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelCS.SuspendLayout();
            this.panelCSStatusOuter.SuspendLayout();
            this.panelSep1.SuspendLayout();
            this.panelSep2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelConnectorName
            // 
            this.labelConnectorName.AutoEllipsis = true;
            this.labelConnectorName.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelConnectorName.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelConnectorName.Location = new System.Drawing.Point(0, 0);
            this.labelConnectorName.Name = "labelConnectorName";
            this.labelConnectorName.Size = new System.Drawing.Size(450, 20);
            this.labelConnectorName.TabIndex = 0;
            this.labelConnectorName.Text = "my connector name not longer than this aaaaaaaaaaaaaab";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(450, 40);
            this.panel1.TabIndex = 2;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panelCS);
            this.panel3.Controls.Add(this.labelConnectorName);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(450, 40);
            this.panel3.TabIndex = 3;
            // 
            // panelCS
            // 
            this.panelCS.Controls.Add(this.panelCSStatusOuter);
            this.panelCS.Controls.Add(this.panelSep1);
            this.panelCS.Controls.Add(this.labelCSVersion);
            this.panelCS.Controls.Add(this.panelSep2);
            this.panelCS.Controls.Add(this.labelCSName);
            this.panelCS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCS.Location = new System.Drawing.Point(0, 20);
            this.panelCS.Name = "panelCS";
            this.panelCS.Size = new System.Drawing.Size(450, 20);
            this.panelCS.TabIndex = 3;
            // 
            // panelCSStatusOuter
            // 
            this.panelCSStatusOuter.Controls.Add(this.progressBar1);
            this.panelCSStatusOuter.Controls.Add(this.labelCSStatus);
            this.panelCSStatusOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCSStatusOuter.Location = new System.Drawing.Point(237, 0);
            this.panelCSStatusOuter.Name = "panelCSStatusOuter";
            this.panelCSStatusOuter.Padding = new System.Windows.Forms.Padding(3, 9, 0, 0);
            this.panelCSStatusOuter.Size = new System.Drawing.Size(213, 20);
            this.panelCSStatusOuter.TabIndex = 3;
            // 
            // panelSep1
            // 
            this.panelSep1.BackColor = System.Drawing.Color.Transparent;
            this.panelSep1.Controls.Add(this.panel8);
            this.panelSep1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSep1.Location = new System.Drawing.Point(236, 0);
            this.panelSep1.Name = "panelSep1";
            this.panelSep1.Padding = new System.Windows.Forms.Padding(0, 9, 0, 0);
            this.panelSep1.Size = new System.Drawing.Size(1, 20);
            this.panelSep1.TabIndex = 5;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Gray;
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(0, 9);
            this.panel8.Name = "panel8";
            this.panel8.Padding = new System.Windows.Forms.Padding(0, 3, 0, 9);
            this.panel8.Size = new System.Drawing.Size(1, 11);
            this.panel8.TabIndex = 4;
            // 
            // labelCSVersion
            // 
            this.labelCSVersion.AutoEllipsis = true;
            this.labelCSVersion.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCSVersion.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.labelCSVersion.Location = new System.Drawing.Point(171, 0);
            this.labelCSVersion.Name = "labelCSVersion";
            this.labelCSVersion.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelCSVersion.Size = new System.Drawing.Size(60, 20);
            this.labelCSVersion.TabIndex = 4;
            this.labelCSVersion.Text = "1.10.10.110";
            this.labelCSVersion.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // panelSep2
            // 
            this.panelSep2.BackColor = System.Drawing.Color.Transparent;
            this.panelSep2.Controls.Add(this.panel6);
            this.panelSep2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSep2.Location = new System.Drawing.Point(170, 0);
            this.panelSep2.Name = "panelSep2";
            this.panelSep2.Padding = new System.Windows.Forms.Padding(0, 9, 0, 0);
            this.panelSep2.Size = new System.Drawing.Size(1, 20);
            this.panelSep2.TabIndex = 3;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Gray;
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(0, 9);
            this.panel6.Name = "panel6";
            this.panel6.Padding = new System.Windows.Forms.Padding(0, 3, 0, 9);
            this.panel6.Size = new System.Drawing.Size(1, 11);
            this.panel6.TabIndex = 4;
            // 
            // labelCSName
            // 
            this.labelCSName.AutoEllipsis = true;
            this.labelCSName.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCSName.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.labelCSName.Location = new System.Drawing.Point(0, 0);
            this.labelCSName.Name = "labelCSName";
            this.labelCSName.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelCSName.Size = new System.Drawing.Size(170, 20);
            this.labelCSName.TabIndex = 2;
            this.labelCSName.Text = "Local connector";
            this.labelCSName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labelCSStatus
            // 
            this.labelCSStatus.AutoEllipsis = true;
            this.labelCSStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCSStatus.Font = new System.Drawing.Font("Segoe UI", 6.25F, System.Drawing.FontStyle.Bold);
            this.labelCSStatus.ForeColor = System.Drawing.Color.Orange;
            this.labelCSStatus.Location = new System.Drawing.Point(3, 9);
            this.labelCSStatus.Name = "labelCSStatus";
            this.labelCSStatus.Size = new System.Drawing.Size(101, 11);
            this.labelCSStatus.TabIndex = 5;
            this.labelCSStatus.Text = "Checking status...";
            this.labelCSStatus.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelCSStatus.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.progressBar1.Location = new System.Drawing.Point(104, 9);
            this.progressBar1.MarqueeAnimationSpeed = 50;
            this.progressBar1.Maximum = 10;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(35, 11);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 6;
            // 
            // ConnectorSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "ConnectorSelectionControl";
            this.Size = new System.Drawing.Size(450, 45);
            this.Load += new System.EventHandler(this.ConnectorSelectionControl_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panelCS.ResumeLayout(false);
            this.panelCSStatusOuter.ResumeLayout(false);
            this.panelSep1.ResumeLayout(false);
            this.panelSep2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelConnectorName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panelCS;
        private System.Windows.Forms.Panel panelCSStatusOuter;
        private System.Windows.Forms.Panel panelSep1;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label labelCSVersion;
        private System.Windows.Forms.Panel panelSep2;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label labelCSName;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelCSStatus;
    }
}
