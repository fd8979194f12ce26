/*
 * Shows the signed-in user's full name next to a menu button that opens a user settings form under
 * the button. Bind must run before the button is clicked, because the click handler reads the
 * stored session and forwards the form's LogOut event to the stored action.
 */
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Util;
using System;
using System.Windows.Forms;
using ElbeRix.Flow.Client;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Controls
{
    public class ActiveUserControl : UserControl
    {
        private Button showUserSettingsButton;
        private Label label1;
        private IFlowSession flowSession;
        Action logOutAction;
        public ActiveUserControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            showUserSettingsButton = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label1.Location = new System.Drawing.Point(3, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(125, 18);
            label1.TabIndex = 0;
            label1.Text = "";
            label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // showUserSettingsButton
            // 
            showUserSettingsButton.FlatAppearance.BorderSize = 0;
            showUserSettingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            showUserSettingsButton.Image = Properties.Resources.open_menu;
            showUserSettingsButton.Location = new System.Drawing.Point(128, 0);
            showUserSettingsButton.Margin = new System.Windows.Forms.Padding(3, 11, 3, 11);
            showUserSettingsButton.Name = "showUserSettingsButton";
            showUserSettingsButton.Size = new System.Drawing.Size(22, 23);
            showUserSettingsButton.TabIndex = 10;
            showUserSettingsButton.TabStop = false;
            showUserSettingsButton.UseVisualStyleBackColor = true;
            showUserSettingsButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(0, System.Drawing.Color.Black);
            showUserSettingsButton.Click += showUserSettingsButton_Click;
            // 
            // ActiveUserControl
            // 
            Controls.Add(showUserSettingsButton);
            Controls.Add(label1);
            Name = "ActiveUserControl";
            Size = new System.Drawing.Size(150, 24);
            ResumeLayout(false);
        }
        /// <summary>
        /// A new settings form is created on each click. Its LogOut event invokes the bound action,
        /// if there is one.
        /// </summary>
        private void showUserSettingsButton_Click(object sender, EventArgs e)
        {
            UserSettingsForm settingsForm = new UserSettingsForm();
            settingsForm.LogOut += (object o, EventArgs args) =>
            {
                logOutAction?.Invoke();
            };
            settingsForm.Bind(flowSession.Login, flowSession.FlowClient.ServerAddress, flowSession.FlowServerContact.Languages);
            var containerLocation = PointToScreen(showUserSettingsButton.Location);
            // This aligns the form's right edge with the button's right edge and places the form
            // just below it. For example, a 300px-wide form is moved 300 − 22 = 278px left and
            // 23px down.
            containerLocation.Offset(-settingsForm.Width + showUserSettingsButton.Width, showUserSettingsButton.Height);
            settingsForm.Location = containerLocation;
            settingsForm.Show(ParentForm);
        }
        /// <summary>
        /// Stores the session and the log-out callback and shows the user's full name in the label.
        /// </summary>
        public void Bind(IFlowSession flowSession, Action logOutAction)
        {
            label1.Text = flowSession.UserFullName;
            this.logOutAction = logOutAction;
            this.flowSession = flowSession;
        }
    }
}
