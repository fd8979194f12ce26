/*
 * Event arguments carrying the debug session being stopped.
 */
using System;

namespace ElbeRix.Flow.Designer.Debugging
{
    internal class StopDebugEventArgs : EventArgs
    {
        public DebugSession Session { get; set; }
    }
}
