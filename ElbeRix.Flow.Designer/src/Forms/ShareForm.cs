/*
 * Shares a workflow version with a comment. Clicking Share loads the version's data text, encodes
 * it as UTF-8 and passes it to ShareVersionAsync with both identifiers and the trimmed comment. A
 * true result closes the pop-up with OK. A false result or an exception shows a message and
 * enables Share again, so the user can retry.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Presenter;
using Elberix.Flow.Studio.Common.Forms;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// Shares a workflow version with the environments that subscribe to it, with a comment, as a
    /// pop-up under the share button.
    /// </summary>
    public class ShareForm : PopUpForm
    {
        private readonly WorkflowDocumentPresenter presenter;
        private readonly Guid objectIdentifier;
        private readonly Guid versionIdentifier;
        private readonly TextBox commentTextBox = new TextBox { Multiline = true, Location = new Point(10, 28), Size = new Size(300, 70), ScrollBars = ScrollBars.Vertical };
        private readonly Button shareButton = new Button { Text = "Share", Location = new Point(154, 106), Size = new Size(75, 26) };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 106), Size = new Size(75, 26) };

        public ShareForm(WorkflowDocumentPresenter presenter, Guid objectIdentifier, Guid versionIdentifier)
        {
            this.presenter = presenter;
            this.objectIdentifier = objectIdentifier;
            this.versionIdentifier = versionIdentifier;
            InitializePopUp(ArrowDirection.Up);
            ClientSize = new Size(320, 142);
            BackColor = SystemColors.Window;
            Controls.Add(new Label { Text = "Comment:", Location = new Point(10, 8), AutoSize = true });
            Controls.AddRange(new Control[] { commentTextBox, shareButton, cancelButton });
            CancelButton = cancelButton;
            shareButton.Click += async (s, e) =>
            {
                // Disabled while the awaits run, so a second click cannot start another share.
                shareButton.Enabled = false;
                try
                {
                    var data = await presenter.GetVersionDataAsync(versionIdentifier);
                    // Null version data is sent as an empty byte array.
                    if (await presenter.ShareVersionAsync(objectIdentifier, versionIdentifier, commentTextBox.Text.Trim(), Encoding.UTF8.GetBytes(data ?? string.Empty)))
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                        // Returns so that the button of the closed form is not enabled again.
                        return;
                    }
                    MessageBox.Show("Could not share the version.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Reached only after a failure, so the user can try again.
                shareButton.Enabled = true;
            };
        }
    }
}
