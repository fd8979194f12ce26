using System.ComponentModel;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls.Branding
{
    partial class BrandingLogo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.logoUrl = new System.Windows.Forms.Label();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.logoLabel = new System.Windows.Forms.Label();
            this.removeLogoButton = new System.Windows.Forms.PictureBox();
            this.uploadLogoButton = new System.Windows.Forms.PictureBox();
            this.defaultLogoButton = new System.Windows.Forms.PictureBox();
            this.separatorLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.removeLogoButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadLogoButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultLogoButton)).BeginInit();
            this.SuspendLayout();
            // 
            // logoUrl
            // 
            this.logoUrl.AutoSize = true;
            this.logoUrl.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logoUrl.Location = new System.Drawing.Point(3, 167);
            this.logoUrl.Name = "logoUrl";
            this.logoUrl.Size = new System.Drawing.Size(54, 17);
            this.logoUrl.TabIndex = 2;
            this.logoUrl.Text = "logo url";
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logoPictureBox.Location = new System.Drawing.Point(4, 44);
            this.logoPictureBox.MaximumSize = new System.Drawing.Size(240, 120);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(240, 120);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabIndex = 4;
            this.logoPictureBox.TabStop = false;
            // 
            // logoLabel
            // 
            this.logoLabel.AutoSize = true;
            this.logoLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logoLabel.Location = new System.Drawing.Point(0, 10);
            this.logoLabel.Name = "logoLabel";
            this.logoLabel.Size = new System.Drawing.Size(43, 20);
            this.logoLabel.TabIndex = 5;
            this.logoLabel.Text = "Logo";
            // 
            // removeLogoButton
            // 
            this.removeLogoButton.Location = new System.Drawing.Point(266, 126);
            this.removeLogoButton.Name = "removeLogoButton";
            this.removeLogoButton.Size = new System.Drawing.Size(24, 24);
            this.removeLogoButton.TabIndex = 6;
            this.removeLogoButton.TabStop = false;
            this.removeLogoButton.Visible = false;
            this.removeLogoButton.Click += new System.EventHandler(this.RemoveLogoClick);
            this.removeLogoButton.MouseEnter += new System.EventHandler(this.RemoveLogoMouseOver);
            this.removeLogoButton.MouseLeave += new System.EventHandler(this.RemoveLogoMouseLeave);
            // 
            // uploadLogoButton
            // 
            this.uploadLogoButton.Location = new System.Drawing.Point(266, 66);
            this.uploadLogoButton.Name = "uploadLogoButton";
            this.uploadLogoButton.Size = new System.Drawing.Size(24, 24);
            this.uploadLogoButton.TabIndex = 7;
            this.uploadLogoButton.TabStop = false;
            this.uploadLogoButton.Click += new System.EventHandler(this.UploadLogoClick);
            this.uploadLogoButton.MouseEnter += new System.EventHandler(this.UploadLogoMouseOver);
            this.uploadLogoButton.MouseLeave += new System.EventHandler(this.UploadLogoMouseLeave);
            // 
            // defaultLogoButton
            // 
            this.defaultLogoButton.Location = new System.Drawing.Point(266, 96);
            this.defaultLogoButton.Name = "defaultLogoButton";
            this.defaultLogoButton.Size = new System.Drawing.Size(24, 24);
            this.defaultLogoButton.TabIndex = 8;
            this.defaultLogoButton.TabStop = false;
            this.defaultLogoButton.Click += new System.EventHandler(this.DefaultLogoClick);
            this.defaultLogoButton.MouseEnter += new System.EventHandler(this.DefaultLogoMouseOver);
            this.defaultLogoButton.MouseLeave += new System.EventHandler(this.DefaultLogoMouseLeave);
            // 
            // separatorLabel
            // 
            this.separatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.separatorLabel.Location = new System.Drawing.Point(4, 36);
            this.separatorLabel.Name = "separatorLabel";
            this.separatorLabel.Size = new System.Drawing.Size(552, 2);
            this.separatorLabel.TabIndex = 19;
            // 
            // BrandingLogo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.separatorLabel);
            this.Controls.Add(this.defaultLogoButton);
            this.Controls.Add(this.uploadLogoButton);
            this.Controls.Add(this.removeLogoButton);
            this.Controls.Add(this.logoLabel);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.logoUrl);
            this.Name = "BrandingLogo";
            this.Size = new System.Drawing.Size(600, 188);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.removeLogoButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadLogoButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultLogoButton)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label logoUrl;
        private PictureBox logoPictureBox;
        private Label logoLabel;
        private PictureBox removeLogoButton;
        private PictureBox uploadLogoButton;
        private PictureBox defaultLogoButton;
        private Label separatorLabel;
    }
}
