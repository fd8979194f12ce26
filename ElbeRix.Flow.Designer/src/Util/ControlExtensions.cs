using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Util
{
    public static class ControlExtensions
    {
        /// <summary>Runs the asynchronous function on the control's UI thread and returns its task.</summary>
        public static Task RunFuncTaskAsync(this Control control, Func<Task> func)
        {
            if (control.IsDisposed)
                return Task.CompletedTask;
            if (!control.InvokeRequired)
                return func();
            // The function is started on the UI thread; its task is handed back to the caller.
            return (Task)control.Invoke(func);
        }

        /// <summary>Runs the asynchronous function with its argument on the control's UI thread and returns its task.</summary>
        public static Task RunFuncTaskAsync<T>(this Control control, Func<T, Task> func, T argument) =>
            control.RunFuncTaskAsync(() => func(argument));
    }
}
