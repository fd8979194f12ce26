/*
 * Implements a small login dialog. It prefills the server and login from a JSON file under roaming
 * application data. On Login (button or Enter), it validates the inputs, resolves and contacts the
 * server, and checks that the assembly versions are compatible. It then starts a session in one of
 * three ways, chosen by the External login checkbox and the server's minor version: password,
 * OpenID, or password plus Azure token. On success it wraps the session in an AdminSession, saves
 * the server and login, and closes. The caller reads Session after the dialog closes; it stays
 * null if the user exits or no attempt succeeds.
 */
namespace ElbeRix.Flow.Designer.Startup
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Newtonsoft.Json;
    using ElbeRix.Flow.Client;
    using ElbeRix.Flow.Client.Admin;
    using ElbeRix.Flow.Communication.DC.Authentication;
    using ElbeRix.Flow.Designer.Services;
    using ElbeRix.Framework.Util;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
    using Elberix.Flow.Studio.Common;
    using Elberix.Flow.Studio.Common.Presenter;
    using Elberix.Flow.Studio.Common.TokenAcquirers;

    public class LoginFormMinimal : Form
    {
        /// <summary>
        /// This folder is created on the first successful login, by StoreLoginData.
        /// </summary>
        private static readonly string directoryName =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "ElbeRix", "Flow Studio", "Debug");

        /// <summary>
        /// Only Server and Login are written to this file; the password is never stored.
        /// </summary>
        private static readonly string fileName = Path.Combine(directoryName, "loginDetails.json");
        private readonly LoginService service;
        private readonly TokenLoginService _tokenLoginService;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label label1;
        private TextBox serverBox;
        private Label label2;
        private TextBox loginBox;
        private Label label3;
        private TextBox passwordBox;
        private Button loginButton;
        private Button exitButton;

        /// <summary>
        /// When checked, the login and password boxes are disabled and GetFlowSession uses the
        /// external-token flows.
        /// </summary>
        private CheckBox tokenOnlyCheckbox;
        /// <summary>
        /// Assigned only after a session has been started successfully.
        /// </summary>
        public IAdminSession Session { get; private set; }

        public LoginFormMinimal()
        {
            this.InitializeComponent();

            // 100000 ms is 100 seconds, handed to the client provider.
            TimeSpan t = TimeSpan.FromMilliseconds(100000);
            var clientProvider = new DesignerClientProvider(LoginCommon.GetDeviceId(), LoginCommon.GetDeviceName(), t);
            this._tokenLoginService = new TokenLoginService();
            this.service = new LoginService(clientProvider);

            // Without a saved file the boxes stay empty, and the unchecked checkbox leaves them
            // enabled.
            if (!File.Exists(fileName)) return;

            LastLoginData loginData = JsonConvert.DeserializeObject<LastLoginData>(File.ReadAllText(fileName));

            this.serverBox.Text = loginData.Server;
            this.loginBox.Text = loginData.Login;
            // Applies the checkbox state to the login and password boxes.
            this.SetEnabled();
        }

        /// <summary>
        /// This handler is async void and is also invoked from EditorKeyDown. It locks the form
        /// first so that no second attempt starts while the awaits below are pending.
        /// </summary>
        private async void LoginButtonClick(object sender, EventArgs e)
        {
            this.LockForm(locked: true);
            try
            {
                if (String.IsNullOrEmpty(this.serverBox.Text)) throw new FlowClientUserMessageException("Server URL cannot be empty!");
                // Login may be empty only in external-login mode.
                if (String.IsNullOrEmpty(this.loginBox.Text) && !this.tokenOnlyCheckbox.Checked) throw new FlowClientUserMessageException("Login cannot be empty!");

                string address = this.service.ResolveUrl(this.serverBox.Text);

                FlowServerContact serverContact = await this.service.ConnectToServer(address);

                if (serverContact == null) throw new FlowClientUserMessageException("Cannot connect to a server with: " + address);
                // The server's assembly version is compared with this assembly's version; the
                // error text reports only the server's major.minor.
                if (!AssemblyUtil.AssemblyVersionsCompatible(serverContact.NcAssemblyVersion.ToNc(), AssemblyUtil.GetAssemblyVersion(this.GetType()))) throw new FlowClientUserMessageException(String.Format("This Flow Studio version is not compatible with Flow Server {0}.{1}", serverContact.NcAssemblyVersion.Major, serverContact.NcAssemblyVersion.Minor));

                FlowSession session = await GetFlowSession(serverContact);

                this.Session = new AdminSession(session);

                // Saving happens only after a session exists, so a failed attempt keeps the
                // previous file.
                this.StoreLoginData();

                // The form is left locked on success, since it closes and the caller takes
                // Session.
                this.Close();
            }
            catch (AggregateException e1)
            {
                // The innermost exception carries the message that is shown to the user.
                Exception inner = LoginPresenter.GetMostInnerException(e1);
                MessageBox.Show(inner.Message, caption: "Error occurred", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Hand);

                // Unlocking after an error lets the user correct the input and retry.
                this.LockForm(locked: false);
            }
            catch (FlowClientUserMessageException ex)
            {
                MessageBox.Show(ex.Message, caption: "Error occurred", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Hand);

                this.LockForm(locked: false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, caption: "Error occurred", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Hand);

                this.LockForm(locked: false);
            }
        }

        /// <summary>
        /// Chooses the authentication path. Unchecked means password with an empty token string.
        /// Checked means: minor 12 or above uses OpenID, minor 8 to 11 uses an Azure token added to
        /// the password login, and below 8 uses the plain password login. Only Minor is tested; for
        /// example, minor 10 takes the Azure branch.
        /// </summary>
        private async Task<FlowSession> GetFlowSession(FlowServerContact contact)
        {
            if (!this.tokenOnlyCheckbox.Checked)
            {
                return await contact.StartSession(this.loginBox.Text, this.passwordBox.Text, Enumerable.Empty<SharedExternalCredential>(), String.Empty);
            }

            if (contact.NcAssemblyVersion.Minor >= 12)
            {
                // The server must publish an OpenID configuration before the token flow is tried.
                if (!contact.HasOpenIdConfiguration) throw new FlowClientUserMessageException("Open id login attempt failed");

                AcquiredTokenResponse openIdResult = await this._tokenLoginService.GetOpenIdToken(contact.OpenIdConfiguration);

                FlowSession session = await contact.StartSessionWithOpenId(openIdResult.IdentityToken);

                // All tokens from the OpenID result are attached to the new session.
                session.SetOpenIdAuthenticationInfo(new SharedOpenIdAuthenticationInfo()
                {
                    AccessToken = openIdResult.AccessToken,
                    RefreshToken = openIdResult.RefreshToken,
                    AccessTokenExpiration = openIdResult.AccessTokenExpiration,
                    IdentityToken = openIdResult.IdentityToken,
                    UserName = openIdResult.Username,
                });

                return session;
            }

            if (contact.NcAssemblyVersion.Minor >= 8)
            {
                // The server's Azure client id must parse as a Guid, otherwise the attempt stops
                // with a user message.
                if (!Guid.TryParse(contact.AzureClientId, out Guid azureClientId)) throw new FlowClientUserMessageException("Azure login attempt failed");

                string azureJwtToken = await this._tokenLoginService.GetAzureToken(azureClientId, contact.AzureTenant);

                // The login and password boxes are disabled in this mode but their text is still
                // passed along.
                return await contact.StartSession(this.loginBox.Text, this.passwordBox.Text, Enumerable.Empty<SharedExternalCredential>(), azureJwtToken);
            }

            return await contact.StartSession(this.loginBox.Text, this.passwordBox.Text, Enumerable.Empty<SharedExternalCredential>(), String.Empty);
        }

        private void CheckBoxClick(object sender, EventArgs e)
        {
            this.SetEnabled();
        }

        /// <summary>
        /// Affects only the login and password boxes; the server box and the buttons are left
        /// alone.
        /// </summary>
        private void SetEnabled()
        {
            bool loginFormEnabled = !this.tokenOnlyCheckbox.Checked;
            this.loginBox.Enabled = loginFormEnabled;
            this.passwordBox.Enabled = loginFormEnabled;
        }

        private void StoreLoginData()
        {
            // The password box is left out of the saved data.
            string data = JsonConvert.SerializeObject(new LastLoginData
            {
                Server = this.serverBox.Text,
                Login = this.loginBox.Text,
            });

            if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);
            // Replaces any earlier file.
            File.WriteAllText(fileName, data);
        }

        private void ExitButtonClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the server, login or password box starts a login. The handler is not
            // awaited.
            if (e.KeyCode == Keys.Return) this.LoginButtonClick(sender, e);
        }

        /// <summary>
        /// The server box and both buttons follow locked. The login and password boxes end with the
        /// state that SetEnabled gives them from the checkbox.
        /// </summary>
        private void LockForm(Boolean locked)
        {
            this.serverBox.Enabled = !locked;
            this.loginBox.Enabled = !locked;
            this.passwordBox.Enabled = !locked;
            this.exitButton.Enabled = !locked;
            this.loginButton.Enabled = !locked;
            this.SetEnabled();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginFormMinimal));
            label1 = new Label();
            serverBox = new TextBox();
            label2 = new Label();
            loginBox = new TextBox();
            label3 = new Label();
            passwordBox = new TextBox();
            loginButton = new Button();
            exitButton = new Button();
            tokenOnlyCheckbox = new CheckBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(13, 13);
            label1.Name = "label1";
            label1.Size = new Size(64, 13);
            label1.TabIndex = 0;
            label1.Text = "Server URL:";
            // 
            // serverBox
            // 
            serverBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            serverBox.Location = new Point(16, 29);
            serverBox.Name = "serverBox";
            serverBox.Size = new Size(276, 22);
            serverBox.TabIndex = 1;
            serverBox.KeyDown += EditorKeyDown;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(13, 57);
            label2.Name = "label2";
            label2.Size = new Size(39, 13);
            label2.TabIndex = 2;
            label2.Text = "Login:";
            // 
            // loginBox
            // 
            loginBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            loginBox.Location = new Point(16, 73);
            loginBox.Name = "loginBox";
            loginBox.Size = new Size(276, 22);
            loginBox.TabIndex = 3;
            loginBox.KeyDown += EditorKeyDown;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(13, 101);
            label3.Name = "label3";
            label3.Size = new Size(59, 13);
            label3.TabIndex = 4;
            label3.Text = "Password:";
            // 
            // passwordBox
            // 
            passwordBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            passwordBox.Location = new Point(16, 117);
            passwordBox.Name = "passwordBox";
            passwordBox.PasswordChar = '•';
            passwordBox.Size = new Size(276, 22);
            passwordBox.TabIndex = 5;
            passwordBox.KeyDown += EditorKeyDown;
            // 
            // loginButton
            // 
            loginButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            loginButton.Location = new Point(217, 144);
            loginButton.Name = "loginButton";
            loginButton.Size = new Size(75, 23);
            loginButton.TabIndex = 6;
            loginButton.Text = "Login";
            loginButton.UseVisualStyleBackColor = true;
            loginButton.Click += LoginButtonClick;
            // 
            // exitButton
            // 
            exitButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            exitButton.Location = new Point(16, 144);
            exitButton.Name = "exitButton";
            exitButton.Size = new Size(75, 23);
            exitButton.TabIndex = 8;
            exitButton.Text = "Exit";
            exitButton.UseVisualStyleBackColor = true;
            exitButton.Click += ExitButtonClick;
            // 
            // tokenOnlyCheckbox
            // 
            tokenOnlyCheckbox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tokenOnlyCheckbox.Location = new Point(104, 144);
            tokenOnlyCheckbox.Name = "tokenOnlyCheckbox";
            tokenOnlyCheckbox.Size = new Size(107, 23);
            tokenOnlyCheckbox.TabIndex = 7;
            tokenOnlyCheckbox.Text = "External login";
            tokenOnlyCheckbox.UseVisualStyleBackColor = true;
            tokenOnlyCheckbox.Click += CheckBoxClick;
            // 
            // LoginFormMinimal
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(306, 179);
            Controls.Add(exitButton);
            Controls.Add(loginButton);
            Controls.Add(tokenOnlyCheckbox);
            Controls.Add(passwordBox);
            Controls.Add(label3);
            Controls.Add(loginBox);
            Controls.Add(label2);
            Controls.Add(serverBox);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginFormMinimal";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Login";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
