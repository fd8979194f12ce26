using System;
using System.Drawing;
using System.Windows.Forms;
using Elberix.Flow.Studio.Common.Forms;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// Asks for the commit message of a version, as a pop-up under the commit button. With
    /// <see cref="ForceCommitMessage"/> an empty message cannot be committed.
    /// </summary>
    public class CommitForm : PopUpForm
    {
        private readonly TextBox messageTextBox = new TextBox { Multiline = true, Location = new Point(10, 28), Size = new Size(300, 70), ScrollBars = ScrollBars.Vertical };
        private readonly Button commitButton = new Button { Text = "Commit", Location = new Point(154, 106), Size = new Size(75, 26) };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 106), Size = new Size(75, 26) };

        public CommitForm()
        {
            InitializePopUp(ArrowDirection.Up);
            ClientSize = new Size(320, 142);
            BackColor = SystemColors.Window;
            Controls.Add(new Label { Text = "Commit message:", Location = new Point(10, 8), AutoSize = true });
            Controls.AddRange(new Control[] { messageTextBox, commitButton, cancelButton });
            CancelButton = cancelButton;
            commitButton.Click += (s, e) => DoCommit();
            messageTextBox.TextChanged += (s, e) => UpdateCommitButton();
            Load += (s, e) => UpdateCommitButton();
        }

        /// <summary>The message must not be empty.</summary>
        public bool ForceCommitMessage { get; set; }

        public string CommitMessage => messageTextBox.Text.Trim();

        /// <summary>Raised with the message when the user commits.</summary>
        public event EventHandler<string> Commit;

        private void UpdateCommitButton() => commitButton.Enabled = !ForceCommitMessage || CommitMessage.Length > 0;

        private void DoCommit()
        {
            if (ForceCommitMessage && CommitMessage.Length == 0)
                return;
            DialogResult = DialogResult.OK;
            Commit?.Invoke(this, CommitMessage);
            if (!Modal)
                Close();
        }
    }
}
