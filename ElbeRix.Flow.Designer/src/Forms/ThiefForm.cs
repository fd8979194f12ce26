using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// Tells the user that this sitting was taken over by another sign-in (the "thief") and asks
    /// whether to take it back or to sign out. While it is shown no workflow can be opened.
    /// </summary>
    public class ThiefForm : Form
    {
        private ThiefForm(string message)
        {
            Text = "Session taken over";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 150);
            var label = new Label { Text = message, Location = new Point(12, 12), Size = new Size(396, 90) };
            var takeBack = new Button { Text = "Take back", DialogResult = DialogResult.Yes, Location = new Point(226, 112), Size = new Size(88, 26) };
            var signOut = new Button { Text = "Sign out", DialogResult = DialogResult.No, Location = new Point(320, 112), Size = new Size(88, 26) };
            Controls.AddRange(new Control[] { label, takeBack, signOut });
            AcceptButton = takeBack;
            CancelButton = signOut;
        }

        /// <summary>True while the notice is shown.</summary>
        public static bool IsThiefActive { get; private set; }

        /// <summary>Shows the notice; true when the user takes the sitting back, false to sign out.</summary>
        public static bool Show(IWin32Window owner, string message)
        {
            IsThiefActive = true;
            try
            {
                using (var form = new ThiefForm(message))
                    return form.ShowDialog(owner) == DialogResult.Yes;
            }
            finally
            {
                IsThiefActive = false;
            }
        }
    }
}
