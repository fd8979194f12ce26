using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Controls.Forms
{
    /// <summary>
    /// A modal "please wait" dialog that runs one action off the UI thread and closes when it is done.
    /// A failure goes to ExecuteActionFinishException when someone listens, else ShowDialog throws it.
    /// </summary>
    public class ExecuteActionForm : Form
    {
        private readonly Label label;
        private Action function;
        private Exception failure;

        public event Action<Exception> ExecuteActionFinishException;

        public ExecuteActionForm()
        {
            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ControlBox = false;
            ClientSize = new Size(360, 70);
            label = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(new ProgressBar { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee });
            Controls.Add(label);
        }

        public void SetExecuteLabel(string text) => label.Text = text;

        public void SetFunction(Action action) => function = action;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Task.Run(() => function?.Invoke()).ContinueWith(t =>
            {
                failure = t.Exception?.InnerException;
                BeginInvoke(new Action(Close));
            });
        }

        public new DialogResult ShowDialog()
        {
            var result = base.ShowDialog();
            if (failure != null)
            {
                if (ExecuteActionFinishException == null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
                ExecuteActionFinishException(failure);
            }
            return result;
        }
    }
}
