using System;
using System.Threading;
using System.Windows.Forms;
using Elberix.Flow.Studio.Common.Logger;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// A main window that catches the exceptions escaping its UI thread's event handlers: they are
    /// logged and shown, and the Studio keeps running.
    /// </summary>
    public class ExceptionHandleForm : Form
    {
        public ExceptionHandleForm()
        {
            Application.ThreadException += OnThreadException;
        }

        protected virtual void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Log("[ExceptionHandleForm] " + e.Exception);
            MessageBox.Show(this, e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.ThreadException -= OnThreadException;
            base.Dispose(disposing);
        }
    }

    /// <summary>A dialog whose OK only closes it when its input is valid.</summary>
    public abstract class ValidationForm : Form
    {
        /// <summary>Checks the input (telling the user what is wrong); false keeps the dialog open.</summary>
        protected abstract bool ValidateOutput();

        private bool validated;

        /// <summary>The OK button's handler: checks the input once, so closing does not ask again.</summary>
        protected virtual void OkButtonClicked(object sender, EventArgs e)
        {
            validated = ValidateOutput();
            DialogResult = validated ? DialogResult.OK : DialogResult.None;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !validated && !ValidateOutput())
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
            }
            base.OnFormClosing(e);
        }
    }
}
