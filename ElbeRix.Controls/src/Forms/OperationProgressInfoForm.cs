using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Controls.Forms
{
    /// <summary>
    /// A modal progress dialog for a long operation: Run / RunTask show it, run the work off the UI
    /// thread and close it when the work is done. The work reports through AddLog and the progress
    /// methods (callable from any thread). A failure is logged, sets HasOperationFailed and is given
    /// to the error callback; the dialog stays open (with a Close button) unless that callback
    /// returns true. With KeepOpenOnWarning a logged warning keeps it open too.
    /// </summary>
    public class OperationProgressInfoForm : Form, IOperationProgressInfo
    {
        private readonly ProgressBar progressBar;
        private readonly ListBox logList;
        private readonly Button closeButton;
        private System.Threading.Timer autoTimer;
        private double progress;
        private bool warningLogged;

        public OperationProgressInfoForm()
        {
            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = MaximizeBox = false;
            ControlBox = false;
            ClientSize = new Size(460, 220);
            Font = new Font("Segoe UI", 8.25f);
            progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 18, Maximum = 1000 };
            logList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
            closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom, Enabled = false };
            closeButton.Click += (s, e) => Close();
            Controls.Add(logList);
            Controls.Add(closeButton);
            Controls.Add(progressBar);
            Padding = new Padding(8);
            MaximumProgess = 100;
        }

        public bool HasOperationFailed { get; set; }

        public bool KeepOpenOnWarning { get; set; }

        /// <summary>The value IncreaseProgress counts up to (100 unless set).</summary>
        public double MaximumProgess { get; set; }

        /// <summary>
        /// Shows the dialog and runs <paramref name="work"/> on a pool thread. Its result goes to
        /// <paramref name="statusCallback"/> on the UI thread; an exception goes to <paramref name="exceptionsCallback"/>
        /// (true closes the dialog). <paramref name="silent"/> closes the dialog by itself after success (autoClose of
        /// RunTask), otherwise it waits for Close; <paramref name="useTimer"/> shows it modal and starts the work from
        /// its message loop once shown (showDialog of RunTask).
        /// </summary>
        public void Run(Func<object> work, Action<object> statusCallback, Func<Exception, bool> exceptionsCallback = null, bool silent = true, bool useTimer = true)
        {
            RunTask(() => Task.Run(work), statusCallback, exceptionsCallback, silent, useTimer);
        }

        public void RunTask(Func<Task<object>> work, Action<object> onSuccess, Func<Exception, bool> onError = null, bool autoClose = true, bool showDialog = true)
        {
            ResetStatus();
            void Start()
            {
                Task.Run(work).ContinueWith(t =>
                {
                    StopAutoIncrease();
                    BeginInvoke(new Action(() => Finish(t, onSuccess, onError, autoClose)));
                });
            }
            if (showDialog)
            {
                EventHandler shown = null;
                shown = (s, e) =>
                {
                    Shown -= shown;
                    Start();
                };
                Shown += shown;
                ShowDialog(Form.ActiveForm);
            }
            else
            {
                Show();
                Start();
            }
        }

        private void Finish(Task<object> task, Action<object> onSuccess, Func<Exception, bool> onError, bool autoClose)
        {
            var close = autoClose;
            if (task.IsFaulted || task.IsCanceled)
            {
                var ex = task.Exception?.GetBaseException() ?? new OperationCanceledException();
                HasOperationFailed = true;
                AddLog(OperationProgressSourceLevels.Error, ex.Message);
                close = onError?.Invoke(ex) == true;
            }
            else
            {
                SetProgress(MaximumProgess);
                try
                {
                    onSuccess?.Invoke(task.Result);
                }
                catch (Exception ex)
                {
                    HasOperationFailed = true;
                    AddLog(OperationProgressSourceLevels.Error, ex.Message);
                    close = onError?.Invoke(ex) == true;
                }
                if (KeepOpenOnWarning && warningLogged)
                {
                    close = false;
                }
            }
            if (close && Modal)
            {
                // Ends the modal loop as Close() does; Mono ignores Close() while another modal form is the active one.
                DialogResult = DialogResult.Cancel;
            }
            else if (close)
            {
                Close();
            }
            else
            {
                closeButton.Enabled = true;
                ControlBox = true;
            }
        }

        public void ResetStatus()
        {
            StopAutoIncrease();
            HasOperationFailed = false;
            warningLogged = false;
            progress = 0;
            OnUi(() =>
            {
                logList.Items.Clear();
                closeButton.Enabled = false;
                progressBar.Style = ProgressBarStyle.Blocks;
                progressBar.Value = 0;
            });
        }

        public void AddLog(OperationProgressSourceLevels level, string message)
        {
            if (level == OperationProgressSourceLevels.Warning)
            {
                warningLogged = true;
            }
            var prefix = level == OperationProgressSourceLevels.Error ? "Error: " : level == OperationProgressSourceLevels.Warning ? "Warning: " : string.Empty;
            OnUi(() =>
            {
                logList.Items.Add(DateTime.Now.ToString("HH:mm:ss") + "  " + prefix + message);
                logList.TopIndex = logList.Items.Count - 1;
            });
        }

        /// <summary>
        /// Adds at most <paramref name="max"/> (percent) to the progress every <paramref name="intervalMilliseconds"/> until
        /// <paramref name="maxProgress"/> (percent) is reached; <paramref name="noShortcut"/> starts the bar from 0 again.
        /// </summary>
        public void AutoIncreaseProgress(double maxProgress, long intervalMilliseconds, int max = 1, bool noShortcut = true)
        {
            var step = max;
            StopAutoIncrease();
            if (noShortcut)
            {
                SetProgress(0);
            }
            autoTimer = new System.Threading.Timer(_ =>
            {
                var next = Math.Min(maxProgress, Percent + step);
                SetProgress(next * MaximumProgess / 100.0);
                if (next >= maxProgress)
                {
                    StopAutoIncrease();
                }
            }, null, intervalMilliseconds, intervalMilliseconds);
        }

        public void IncreaseProgress(double amount)
        {
            SetProgress(progress + amount);
        }

        public void IncreaseProgressToMax()
        {
            StopAutoIncrease();
            SetProgress(MaximumProgess);
        }

        /// <summary>Shows the given progress (percent) and keeps the bar moving while the length of the rest is unknown.</summary>
        public void SetToIntermediate(double percent)
        {
            SetProgress(percent * MaximumProgess / 100.0);
            OnUi(() => progressBar.Style = ProgressBarStyle.Marquee);
        }

        private double Percent => MaximumProgess <= 0 ? 0 : progress * 100.0 / MaximumProgess;

        private void SetProgress(double value)
        {
            progress = Math.Max(0, Math.Min(MaximumProgess, value));
            var scaled = (int)Math.Round(Percent * 10);
            OnUi(() =>
            {
                if (progressBar.Style == ProgressBarStyle.Marquee && scaled >= 1000)
                {
                    progressBar.Style = ProgressBarStyle.Blocks;
                }
                progressBar.Value = Math.Max(0, Math.Min(1000, scaled));
            });
        }

        private void StopAutoIncrease()
        {
            Interlocked.Exchange(ref autoTimer, null)?.Dispose();
        }

        private void OnUi(Action action)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopAutoIncrease();
            }
            base.Dispose(disposing);
        }
    }
}
