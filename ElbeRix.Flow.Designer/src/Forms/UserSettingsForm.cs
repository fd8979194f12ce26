/*
 * Shows the signed-in login and server address, lets the user pick a primary language from the
 * languages passed to Bind, and offers a sign-out button. Picking a language writes its code
 * straight to UserSettings.Instance, with no OK step. Signing out closes the panel and then raises
 * LogOut. Bind fills the labels and the list, which stay empty until it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// The signed-in user's panel under the user button: login, server, the primary language of
    /// texts (kept in <see cref="UserSettings"/>) and signing out. It closes when it loses focus.
    /// </summary>
    public class UserSettingsForm : Form
    {
        private readonly Label loginLabel = new Label { Location = new Point(10, 10), Size = new Size(260, 20) };
        private readonly Label serverLabel = new Label { Location = new Point(10, 32), Size = new Size(260, 20), ForeColor = SystemColors.GrayText };
        private readonly ComboBox languageComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 60), Size = new Size(150, 23) };
        private readonly Button logOutButton = new Button { Text = "Sign out", Location = new Point(195, 96), Size = new Size(75, 26) };

        public UserSettingsForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            // With a manual start position, the form keeps whatever Location the caller sets
            // before showing it.
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(280, 132);
            Controls.AddRange(new Control[] { loginLabel, serverLabel, new Label { Text = "Primary language:", Location = new Point(10, 63), AutoSize = true }, languageComboBox, logOutButton });
            // Only a SharedLanguage item is written. With no selection, SelectedItem is null and
            // the stored code is left as it was.
            languageComboBox.SelectedIndexChanged += (s, e) =>
            {
                if (languageComboBox.SelectedItem is SharedLanguage language)
                    UserSettings.Instance.PrimaryLanguageCode = language.Code;
            };
            // Close runs before LogOut is raised, so LogOut handlers find the panel already
            // closed.
            logOutButton.Click += (s, e) =>
            {
                Close();
                LogOut?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>Raised when the user signs out.</summary>
        public event EventHandler LogOut;

        public void Bind(string login, string serverAddress, IEnumerable<SharedLanguage> languages)
        {
            loginLabel.Text = login;
            serverLabel.Text = serverAddress;
            // A null language sequence becomes an empty list. Materialising it gives the combo box
            // a list to bind to and lets the lookups below search it twice.
            var list = (languages ?? Enumerable.Empty<SharedLanguage>()).ToList();
            // DisplayMember is set before DataSource, so the items are shown by Name rather than
            // by their ToString.
            languageComboBox.DisplayMember = nameof(SharedLanguage.Name);
            languageComboBox.DataSource = list;
            // Selects the language whose Code equals the stored primary code as read at this
            // point, or else the first one. With an empty list both lookups give null and nothing
            // is selected.
            languageComboBox.SelectedItem = list.FirstOrDefault(l => l.Code == UserSettings.Instance.PrimaryLanguageCode) ?? list.FirstOrDefault();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // The check skips Close when the form has already been disposed.
            if (!IsDisposed)
                Close();
        }
    }
}
