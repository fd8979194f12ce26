namespace ElbeRix.Flow.Designer.Controls.Branding
{
    partial class BrandingControl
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
            this.brandingLabel = new System.Windows.Forms.Label();
            this.brandingThemes = new ElbeRix.Flow.Designer.Controls.Branding.BrandingThemes();
            this.brandingLogo = new ElbeRix.Flow.Designer.Controls.Branding.BrandingLogo();
            this.SuspendLayout();
            // 
            // brandingLabel
            // 
            this.brandingLabel.AutoSize = true;
            this.brandingLabel.Font = new System.Drawing.Font("Segoe UI", 15.75F);
            this.brandingLabel.Location = new System.Drawing.Point(43, 43);
            this.brandingLabel.Name = "brandingLabel";
            this.brandingLabel.Size = new System.Drawing.Size(96, 30);
            this.brandingLabel.TabIndex = 0;
            this.brandingLabel.Text = "Branding";
            // 
            // brandingThemes
            // 
            this.brandingThemes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.brandingThemes.BackColor = System.Drawing.Color.White;
            this.brandingThemes.Location = new System.Drawing.Point(45, 264);
            this.brandingThemes.Name = "brandingThemes";
            this.brandingThemes.Size = new System.Drawing.Size(725, 214);
            this.brandingThemes.TabIndex = 2;
            // 
            // brandingLogo
            // 
            this.brandingLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.brandingLogo.BackColor = System.Drawing.Color.White;
            this.brandingLogo.Location = new System.Drawing.Point(45, 76);
            this.brandingLogo.Name = "brandingLogo";
            this.brandingLogo.Size = new System.Drawing.Size(725, 188);
            this.brandingLogo.TabIndex = 3;
            // 
            // BrandingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.brandingLogo);
            this.Controls.Add(this.brandingThemes);
            this.Controls.Add(this.brandingLabel);
            this.Name = "BrandingControl";
            this.Size = new System.Drawing.Size(770, 592);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label brandingLabel;
        private BrandingThemes brandingThemes;
        private BrandingLogo brandingLogo;
    }
}
