/*
 * A dialog for editing HTTP authentication settings, with a choice between basic credentials and
 * an OAuth password grant. The caller assigns HttpAuthSettings to fill the controls and reads the
 * property back after an OK result. The OK handler replaces the stored object with a new one built
 * from the controls. The radio-button handlers switch which credential panel is visible.
 */
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.ApiConnector.UI
{

	public partial class AuthenticationEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts non-null, and no shown assignment sets it to null, so the getter never returns
		/// null.
		/// </summary>
		private HttpAuthSettings httpAuthSettings = new HttpAuthSettings();

		public AuthenticationEditorForm()
		{
			this.InitializeComponent();
		}

		public HttpAuthSettings HttpAuthSettings
		{
			get
			{
				return this.httpAuthSettings;
			}
			set
			{
				// A null value keeps the current settings, but the controls are still refreshed
				// from them.
				if (value != null)
				{
					this.httpAuthSettings = value;
				}
				this.checkBox1.Checked = this.httpAuthSettings.Enabled;
				if (this.httpAuthSettings.OAuthSettings != null)
				{
					this.textBoxOAuthDesignTimeUsername.Text = this.httpAuthSettings.OAuthSettings.Username;
					this.textBoxOAuthDesignTimePassword.Text = this.httpAuthSettings.OAuthSettings.Password;
					this.textBoxOAuthDesignTimeAccessTokenUrl.Text = this.httpAuthSettings.OAuthSettings.TokenEndpoint;
					this.textBoxOAuthDesignTimeClientSecret.Text = this.httpAuthSettings.OAuthSettings.ClientSecret;
					this.textBoxOAuthDesignTimeClientID.Text = this.httpAuthSettings.OAuthSettings.ClientID;
					// Scopes are shown comma-joined so the OK handler can split them back, for
					// example ["read","write"] becomes "read,write".
					this.textBoxOAuthDesignTimeScope.Text = string.Join(",", this.httpAuthSettings.OAuthSettings.Scopes ?? Array.Empty<string>());
				}
				if (this.httpAuthSettings.BasicSettings != null)
				{
					this.textBoxBasicUsername.Text = this.httpAuthSettings.BasicSettings.Username;
					this.textBoxBasicPassword.Text = this.httpAuthSettings.BasicSettings.Password;
				}
				// Any other value, including null, selects the OAuth option.
				if (this.httpAuthSettings.SettingToUse == "BasicSettings")
				{
					this.radioButtonBasicAuth.Checked = true;
				}
				else
				{
					this.radioButtonOAuth2Pwd.Checked = true;
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// The token URL is checked only in OAuth mode, and the user may still accept a value
			// that is not an absolute URI.
			if (this.radioButtonOAuth2Pwd.Checked && !Uri.TryCreate(this.textBoxOAuthDesignTimeAccessTokenUrl.Text, UriKind.Absolute, out _))
			{
				DialogResult dialogResult = MessageBox.Show(this.label25.Text + " must be an absolute URI. Do you want to continue anyway?", "Invalid configuration", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				if (dialogResult == DialogResult.Cancel || dialogResult == DialogResult.No)
				{
					// Setting None keeps the dialog open so the URL can be corrected.
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			// Both credential sections are saved whichever option is selected, and SettingToUse
			// records the choice.
			this.httpAuthSettings = new HttpAuthSettings
			{
				Enabled = this.checkBox1.Checked,
				OAuthSettings = new OAuthPasswordGrantSettings
				{
					ClientSecret = this.textBoxOAuthDesignTimeClientSecret.Text,
					Password = this.textBoxOAuthDesignTimePassword.Text,
					ClientID = this.textBoxOAuthDesignTimeClientID.Text,
					Scopes = this.textBoxOAuthDesignTimeScope.Text.Split(','),
					Username = this.textBoxOAuthDesignTimeUsername.Text,
					TokenEndpoint = this.textBoxOAuthDesignTimeAccessTokenUrl.Text
				},
				BasicSettings = new BasicSettings
				{
					Username = this.textBoxBasicUsername.Text,
					Password = this.textBoxBasicPassword.Text
				},
				SettingToUse = (this.radioButtonBasicAuth.Checked ? "BasicSettings" : "OAuthSettings")
			};
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void radioButtonOAuth2Pwd_CheckedChanged(object sender, EventArgs e)
		{
			// These handlers also run when the button is unchecked.
			this.panelBasicAuth.Visible = false;
			this.panelOAuthDesignTimePassword.Visible = true;
		}

		private void radioButtonBasicAuth_CheckedChanged(object sender, EventArgs e)
		{
			this.panelBasicAuth.Visible = true;
			this.panelOAuthDesignTimePassword.Visible = false;
		}
	}
}
