using System;
using System.Windows.Forms;
using ElbeRix.Flow.Client;

namespace ElbeRix.Flow.Designer.Forms
{
    public sealed partial class MainForm
    {
        /// <summary>A failure the server reported for the session: shown to the user (on the UI thread), and so handled.</summary>
        private void HandleUserMessageException(FlowClientUserMessageException exception, UserInteractionEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => HandleUserMessageException(exception, new UserInteractionEventArgs())));
                args.Handled = true;
                return;
            }

            MessageBox.Show(this, exception.Message, "ElbeRix Flow", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            args.Handled = true;
        }
    }
}
