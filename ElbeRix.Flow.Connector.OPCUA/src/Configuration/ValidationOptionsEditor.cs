/*
 * Dialog for editing CertificateValidationOptionsWrapper flags, with one checkbox per flag whose
 * Tag string holds the flag's number. The caller assigns Options, shows the form and then reads
 * Options back. Only a Save click rebuilds the value by ORing the tags of ticked boxes, so Cancel
 * leaves the assigned value unchanged. Two CheckedChanged handlers keep Default and the other
 * boxes exclusive.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// Control for editing certificate validation options.
    /// </summary>
	public partial class ValidationOptionsEditor : Form
	{
		private int options;
		private bool checkBoxDefaultMechanismInAction = false;
		
		public ValidationOptionsEditor ()
		{
			InitializeComponent();
		}
		
        public CertificateValidationOptionsWrapper Options
		{
			set
			{
				options = (short)value;
				foreach (CheckBox checkBox in flowLayoutPanel1.Controls.OfType<CheckBox>())
				{
					// A box is ticked when all of its tag bits are set. Default's tag 0 always
					// passes, and it is unticked again once another box gets ticked.
					checkBox.Checked = ((short.Parse(checkBox.Tag.ToString()) & options) == short.Parse(checkBox.Tag.ToString()));
				}
			}
			get
			{
				return (CertificateValidationOptionsWrapper)options;
			}
		}
		
		private void okButton_Click(object sender, EventArgs e)
		{
			options = 0;
			foreach (var tag in flowLayoutPanel1.Controls.OfType<CheckBox>().Where((cb) => (cb.Checked)).Select((cb) => int.Parse(cb.Tag.ToString())))
			{
				options |= tag;
			}
		}
		void ValidationOptionsEditor_Load(object sender, EventArgs e)
		{
			if (!this.DesignMode)
			{
				var iconStream = typeof(ValidationOptionsEditor).Assembly.GetManifestResourceStream("ElbeRix.Flow.Connector.OPCUA.Flow.ico");
				if (iconStream != null)
				{
					this.Icon = new System.Drawing.Icon(iconStream);
					this.ShowIcon = true;
				}
			}
		}
		
		void checkBoxDefault_CheckedChanged(object sender, EventArgs e)
		{
			checkBoxDefaultMechanismInAction = true;
			foreach (var wantedLastControl in flowLayoutPanel1.Controls.OfType<CheckBox>())
			{
				if (wantedLastControl != checkBoxDefault && checkBoxDefault.Checked)
				{
					wantedLastControl.Checked = false;
				}
			}
			checkBoxDefaultMechanismInAction = false;
		}
		
		void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			// Skipped while the Default handler is unticking boxes; otherwise Default ends up
			// ticked only when no other box is.
			if (checkBoxDefaultMechanismInAction) return;
			checkBoxDefault.Checked = !flowLayoutPanel1.Controls.OfType<CheckBox>().Where((cb)=>(cb != checkBoxDefault)).Any((cb) => (cb.Checked));
		}
	}
}
