using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Common
{
    /// <summary>
    /// Runs work for a window and shows that it is busy: after a short delay the window gets the wait cursor
    /// and stops taking input until the work is done.
    /// </summary>
    public interface IProgressService
    {
        /// <summary>The window the work runs for; dialogs and UI calls of the work go through it.</summary>
        Control Executor { get; }

        Task ExecuteWithProgress(Task task);
        Task<T> ExecuteWithProgress<T>(Task<T> task);
        void ShowProgress();
        void HideProgress();
    }

    public class ProgressService : IProgressService
    {
        private readonly int delayInTenthsOfSecond;
        private int running;

        /// <param name="executor">The busy window.</param>
        /// <param name="delayInTenthsOfSecond">How long work may run before the window shows it is busy (3 = 0.3 s).</param>
        public ProgressService(Control executor, int delayInTenthsOfSecond)
        {
            Executor = executor;
            this.delayInTenthsOfSecond = delayInTenthsOfSecond;
        }

        public Control Executor { get; }

        public async Task ExecuteWithProgress(Task task)
        {
            await ExecuteWithProgress(WithResult(task)).ConfigureAwait(true);
        }

        public async Task<T> ExecuteWithProgress<T>(Task<T> task)
        {
            var delay = Task.Delay(delayInTenthsOfSecond * 100);
            if (await Task.WhenAny(task, delay).ConfigureAwait(true) == task)
            {
                return await task.ConfigureAwait(true);
            }

            ShowProgress();
            try
            {
                return await task.ConfigureAwait(true);
            }
            finally
            {
                HideProgress();
            }
        }

        public void ShowProgress()
        {
            if (Interlocked.Increment(ref running) == 1)
            {
                SetBusy(true);
            }
        }

        public void HideProgress()
        {
            if (Interlocked.Decrement(ref running) == 0)
            {
                SetBusy(false);
            }
        }

        private void SetBusy(bool busy)
        {
            if (Executor == null || Executor.IsDisposed)
            {
                return;
            }

            void Apply()
            {
                Executor.UseWaitCursor = busy;
                Executor.Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
            }

            if (Executor.InvokeRequired)
            {
                Executor.BeginInvoke(Apply);
            }
            else
            {
                Apply();
            }
        }

        private static async Task<bool> WithResult(Task task)
        {
            await task.ConfigureAwait(false);
            return true;
        }
    }

    /// <summary>An object of the server content (renamed, deleted, locked ...).</summary>
    public class ObjectItemEventArgs : System.EventArgs
    {
        public Guid ObjectIdentifier { get; set; }
    }

    /// <summary>A new version of an object was started for editing.</summary>
    public class StartEditArgs : System.EventArgs
    {
        public StartEditArgs(Guid identifier, Guid versionIdentifier)
        {
            Identifier = identifier;
            VersionIdentifier = versionIdentifier;
        }

        public Guid Identifier { get; }
        public Guid ObjectIdentifier => Identifier;
        public Guid VersionIdentifier { get; }
    }
}

namespace Elberix.Flow.Studio.Common.Logger
{
    /// <summary>The Studio's trace lines, written through the framework's shared logger.</summary>
    public static class Logger
    {
        public static void Log(string message) => ElbeRix.Framework.DotNet.Log.Logger.Log(message);

        public static void Log(string format, params object[] args) => ElbeRix.Framework.DotNet.Log.Logger.Log(format, args);
    }
}

namespace Elberix.Flow.Studio.Common.Forms
{

    /// <summary>
    /// A borderless form that pops up at <see cref="AnchorPoint"/> (screen coordinates), beside the point the arrow
    /// direction names, kept inside the screen, and closes when it loses focus unless it is modal.
    /// </summary>
    public class PopUpForm : Form
    {
        private ArrowDirection arrow = ArrowDirection.Up;

        public Point AnchorPoint { get; set; }

        protected void InitializePopUp(ArrowDirection arrowDirection)
        {
            arrow = arrowDirection;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            var location = arrow switch
            {
                ArrowDirection.Left => new Point(AnchorPoint.X, AnchorPoint.Y - Height / 2),
                ArrowDirection.Right => new Point(AnchorPoint.X - Width, AnchorPoint.Y - Height / 2),
                ArrowDirection.Down => new Point(AnchorPoint.X - Width / 2, AnchorPoint.Y - Height),
                _ => new Point(AnchorPoint.X - Width / 2, AnchorPoint.Y)
            };
            var screen = Screen.FromPoint(AnchorPoint).WorkingArea;
            Location = new Point(Math.Max(screen.Left, Math.Min(location.X, screen.Right - Width)), Math.Max(screen.Top, Math.Min(location.Y, screen.Bottom - Height)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        protected override void OnDeactivate(System.EventArgs e)
        {
            base.OnDeactivate(e);
            if (!Modal && !IsDisposed)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Dims the owner window with a translucent cover while a (pop-up) form is shown over it.
    /// </summary>
    public class CoverForm : Form
    {
        private CoverForm(Form owner)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            Opacity = 0.3;
            Bounds = owner.RectangleToScreen(owner.ClientRectangle);
            Owner = owner;
        }

        /// <summary>Shows <paramref name="form"/> over a covered owner; the cover goes when the form closes.</summary>
        public static void Show(IWin32Window owner, Form form)
        {
            var cover = Cover(owner);
            if (cover == null)
            {
                form.Show(owner);
                return;
            }

            form.FormClosed += (s, e) => cover.Close();
            form.Show(cover);
        }

        public static DialogResult ShowDialog(IWin32Window owner, Form form)
        {
            using (var cover = Cover(owner))
            {
                return form.ShowDialog((IWin32Window)cover ?? owner);
            }
        }

        private static CoverForm Cover(IWin32Window owner)
        {
            var ownerForm = (owner as Control)?.FindForm() ?? owner as Form;
            if (ownerForm == null || !ownerForm.Visible)
            {
                return null;
            }

            var cover = new CoverForm(ownerForm);
            cover.Show(ownerForm);
            return cover;
        }
    }

    /// <summary>Runs UI work on the control's thread and waits for it.</summary>
    public static class InvokeHelper
    {
        public static Task<T> InvokeWaitResult<T>(Control control, Func<T> func)
        {
            var completion = new TaskCompletionSource<T>();
            void Run()
            {
                try
                {
                    completion.SetResult(func());
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            }

            if (control.InvokeRequired)
            {
                control.BeginInvoke(Run);
            }
            else
            {
                Run();
            }

            return completion.Task;
        }

        public static async Task InvokeWaitCompletionAsync(Control control, Func<Task> func)
        {
            var task = await InvokeWaitResult(control, func).ConfigureAwait(false);
            await task.ConfigureAwait(false);
        }

        public static Task InvokeWaitCompletionAsync(Control control, Action action)
            => InvokeWaitResult(control, () =>
            {
                action();
                return true;
            });
    }
}

namespace Elberix.Flow.Studio.Common.Forms.Handlers
{
    public enum DialogType
    {
        None,
        TakeBackNotice
    }

    /// <summary>Lets one of the Studio's notice dialogs be open at a time.</summary>
    public static class DialogHandler
    {
        private static int open;

        public static DialogType OpenDialog => (DialogType)open;

        /// <summary>True (and the dialog counts as open) when no other notice dialog is open.</summary>
        public static bool TryOpenDialog(DialogType type) => Interlocked.CompareExchange(ref open, (int)type, (int)DialogType.None) == (int)DialogType.None;

        public static void Close() => Interlocked.Exchange(ref open, (int)DialogType.None);
    }
}
