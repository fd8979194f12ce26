using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// Control for editing certificate validation options.
    /// </summary>
	partial class ValidationOptionsEditor
	{
		System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			flowLayoutPanel1 = new FlowLayoutPanel();
			checkBoxDefault = new CheckBox();
			checkBoxSuppressCertificateExpired = new CheckBox();
			checkBoxSuppressHostNameInvalid = new CheckBox();
			checkBoxSuppressRevocationStatusUnknown = new CheckBox();
			checkBoxCheckRevocationStatusOnline = new CheckBox();
			checkBoxCheckRevocationStatusOffline = new CheckBox();
			checkBoxTreatAsInvalid = new CheckBox();
			panel2 = new Panel();
			label1 = new Label();
			panel1 = new Panel();
			cancelButton = new Button();
			okButton = new Button();
			flowLayoutPanel1.SuspendLayout();
			panel2.SuspendLayout();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.BackColor = System.Drawing.Color.White;
			flowLayoutPanel1.Controls.Add(checkBoxDefault);
			flowLayoutPanel1.Controls.Add(checkBoxSuppressCertificateExpired);
			flowLayoutPanel1.Controls.Add(checkBoxSuppressHostNameInvalid);
			flowLayoutPanel1.Controls.Add(checkBoxSuppressRevocationStatusUnknown);
			flowLayoutPanel1.Controls.Add(checkBoxCheckRevocationStatusOnline);
			flowLayoutPanel1.Controls.Add(checkBoxCheckRevocationStatusOffline);
			flowLayoutPanel1.Controls.Add(checkBoxTreatAsInvalid);
			flowLayoutPanel1.Dock = DockStyle.Fill;
			flowLayoutPanel1.Location = new System.Drawing.Point(0, 47);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(513, 280);
			flowLayoutPanel1.TabIndex = 3;
			// 
			// checkBoxDefault
			// 
			checkBoxDefault.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxDefault, true);
			checkBoxDefault.Location = new System.Drawing.Point(3, 3);
			checkBoxDefault.Name = "checkBoxDefault";
			checkBoxDefault.Size = new System.Drawing.Size(64, 17);
			checkBoxDefault.TabIndex = 0;
			checkBoxDefault.Tag = "0";
			checkBoxDefault.Text = "Default";
			checkBoxDefault.UseVisualStyleBackColor = true;
			checkBoxDefault.CheckedChanged += checkBoxDefault_CheckedChanged;
			// 
			// checkBoxSuppressCertificateExpired
			// 
			checkBoxSuppressCertificateExpired.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxSuppressCertificateExpired, true);
			checkBoxSuppressCertificateExpired.Location = new System.Drawing.Point(3, 26);
			checkBoxSuppressCertificateExpired.Name = "checkBoxSuppressCertificateExpired";
			checkBoxSuppressCertificateExpired.Size = new System.Drawing.Size(159, 17);
			checkBoxSuppressCertificateExpired.TabIndex = 1;
			checkBoxSuppressCertificateExpired.Tag = "1";
			checkBoxSuppressCertificateExpired.Text = "Ignore expired certificates";
			checkBoxSuppressCertificateExpired.UseVisualStyleBackColor = true;
			checkBoxSuppressCertificateExpired.CheckedChanged += checkBox_CheckedChanged;
			// 
			// checkBoxSuppressHostNameInvalid
			// 
			checkBoxSuppressHostNameInvalid.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxSuppressHostNameInvalid, true);
			checkBoxSuppressHostNameInvalid.Location = new System.Drawing.Point(3, 49);
			checkBoxSuppressHostNameInvalid.Name = "checkBoxSuppressHostNameInvalid";
			checkBoxSuppressHostNameInvalid.Size = new System.Drawing.Size(403, 17);
			checkBoxSuppressHostNameInvalid.TabIndex = 2;
			checkBoxSuppressHostNameInvalid.Tag = "2";
			checkBoxSuppressHostNameInvalid.Text = "Ignore mismatches between the URL and the DNS names in the certificate";
			checkBoxSuppressHostNameInvalid.UseVisualStyleBackColor = true;
			checkBoxSuppressHostNameInvalid.CheckedChanged += checkBox_CheckedChanged;
			// 
			// checkBoxSuppressRevocationStatusUnknown
			// 
			checkBoxSuppressRevocationStatusUnknown.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxSuppressRevocationStatusUnknown, true);
			checkBoxSuppressRevocationStatusUnknown.Location = new System.Drawing.Point(3, 72);
			checkBoxSuppressRevocationStatusUnknown.Name = "checkBoxSuppressRevocationStatusUnknown";
			checkBoxSuppressRevocationStatusUnknown.Size = new System.Drawing.Size(450, 17);
			checkBoxSuppressRevocationStatusUnknown.TabIndex = 3;
			checkBoxSuppressRevocationStatusUnknown.Tag = "8";
			checkBoxSuppressRevocationStatusUnknown.Text = "Ignore errors when it is not possible to check the revocation status for a certificate";
			checkBoxSuppressRevocationStatusUnknown.UseVisualStyleBackColor = true;
			checkBoxSuppressRevocationStatusUnknown.CheckedChanged += checkBox_CheckedChanged;
			// 
			// checkBoxCheckRevocationStatusOnline
			// 
			checkBoxCheckRevocationStatusOnline.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxCheckRevocationStatusOnline, true);
			checkBoxCheckRevocationStatusOnline.Location = new System.Drawing.Point(3, 95);
			checkBoxCheckRevocationStatusOnline.Name = "checkBoxCheckRevocationStatusOnline";
			checkBoxCheckRevocationStatusOnline.Size = new System.Drawing.Size(260, 17);
			checkBoxCheckRevocationStatusOnline.TabIndex = 4;
			checkBoxCheckRevocationStatusOnline.Tag = "16";
			checkBoxCheckRevocationStatusOnline.Text = "Attempt to check the revocation status online";
			checkBoxCheckRevocationStatusOnline.UseVisualStyleBackColor = true;
			checkBoxCheckRevocationStatusOnline.CheckedChanged += checkBox_CheckedChanged;
			// 
			// checkBoxCheckRevocationStatusOffline
			// 
			checkBoxCheckRevocationStatusOffline.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxCheckRevocationStatusOffline, true);
			checkBoxCheckRevocationStatusOffline.Location = new System.Drawing.Point(3, 118);
			checkBoxCheckRevocationStatusOffline.Name = "checkBoxCheckRevocationStatusOffline";
			checkBoxCheckRevocationStatusOffline.Size = new System.Drawing.Size(261, 17);
			checkBoxCheckRevocationStatusOffline.TabIndex = 5;
			checkBoxCheckRevocationStatusOffline.Tag = "32";
			checkBoxCheckRevocationStatusOffline.Text = "Attempt to check the revocation status offline";
			checkBoxCheckRevocationStatusOffline.UseVisualStyleBackColor = true;
			checkBoxCheckRevocationStatusOffline.CheckedChanged += checkBox_CheckedChanged;
			// 
			// checkBoxTreatAsInvalid
			// 
			checkBoxTreatAsInvalid.AutoSize = true;
			flowLayoutPanel1.SetFlowBreak(checkBoxTreatAsInvalid, true);
			checkBoxTreatAsInvalid.Location = new System.Drawing.Point(3, 141);
			checkBoxTreatAsInvalid.Name = "checkBoxTreatAsInvalid";
			checkBoxTreatAsInvalid.Size = new System.Drawing.Size(155, 17);
			checkBoxTreatAsInvalid.TabIndex = 6;
			checkBoxTreatAsInvalid.Tag = "64";
			checkBoxTreatAsInvalid.Text = "Never trust the certificate";
			checkBoxTreatAsInvalid.UseVisualStyleBackColor = true;
			checkBoxTreatAsInvalid.CheckedChanged += checkBox_CheckedChanged;
			// 
			// panel2
			// 
			panel2.BackColor = System.Drawing.Color.White;
			panel2.Controls.Add(label1);
			panel2.Dock = DockStyle.Top;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Padding = new Padding(3);
			panel2.Size = new System.Drawing.Size(513, 47);
			panel2.TabIndex = 6;
			// 
			// label1
			// 
			label1.Dock = DockStyle.Fill;
			label1.Location = new System.Drawing.Point(3, 3);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(507, 41);
			label1.TabIndex = 0;
			label1.Text = "Options that can be used to suppress certificate validation errors.";
			// 
			// panel1
			// 
			panel1.Controls.Add(cancelButton);
			panel1.Controls.Add(okButton);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new System.Drawing.Point(0, 327);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(513, 46);
			panel1.TabIndex = 6;
			// 
			// cancelButton
			// 
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			cancelButton.Location = new System.Drawing.Point(426, 11);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 10;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.DialogResult = DialogResult.OK;
			okButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			okButton.Location = new System.Drawing.Point(345, 11);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 9;
			okButton.Text = "Save";
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += okButton_Click;
			// 
			// ValidationOptionsEditor
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(513, 373);
			ControlBox = false;
			Controls.Add(flowLayoutPanel1);
			Controls.Add(panel2);
			Controls.Add(panel1);
			Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Name = "ValidationOptionsEditor";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Certificate validation options";
			Load += ValidationOptionsEditor_Load;
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			panel2.ResumeLayout(false);
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
		private FlowLayoutPanel flowLayoutPanel1;
		private CheckBox checkBoxDefault;
		private CheckBox checkBoxSuppressCertificateExpired;
		private CheckBox checkBoxSuppressHostNameInvalid;
		private CheckBox checkBoxSuppressRevocationStatusUnknown;
		private CheckBox checkBoxCheckRevocationStatusOnline;
		private CheckBox checkBoxCheckRevocationStatusOffline;
		private Panel panel2;
		private Label label1;
		private Panel panel1;
		private Button cancelButton;
		private Button okButton;
		private CheckBox checkBoxTreatAsInvalid;
	}
}
