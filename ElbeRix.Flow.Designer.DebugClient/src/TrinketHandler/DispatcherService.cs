/*
 * Runs actions on the UI thread of a given WinForms control.
 */
namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    using System;
    using System.Windows.Forms;

    public class DispatcherService : IDispatcherService
    {
        private readonly Control _control;

        public DispatcherService(Control control)
        {
            _control = control;
        }

        public void Invoke(Action action)
        {
            // Control.Invoke blocks the caller until the action returns on the control's thread.
            _control.Invoke(action);
        }
    }
}
