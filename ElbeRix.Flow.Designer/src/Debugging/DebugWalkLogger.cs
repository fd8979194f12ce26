using ElbeRix.Flow.Designer.DebugClient;
using ElbeRix.Flow.Engine.Runtime;
using System;
using System.Threading;
using System.Windows.Threading;
namespace ElbeRix.Flow.Designer.Debugging
{
    /// <summary>
    /// Collects walk log contexts for the debugger; entries are only ever appended on the
    /// dispatcher thread, so bound UI lists see changes on their own thread.
    /// </summary>
    public class DebugWalkLogger : IWalkLogger, IDebugWalkLoggerReader
    {
        private readonly Dispatcher _dispatcher;
        /// <summary>Under Mono, the constructing (UI) thread's context: Mono's Dispatcher lacks this BeginInvoke and is not pumped by a WinForms loop.</summary>
        private readonly SynchronizationContext _context = Type.GetType("Mono.Runtime") != null ? SynchronizationContext.Current : null;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dispatcher">Dispatcher</param>
        public DebugWalkLogger(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Walk Contexts which contains logs
        /// </summary>
        private readonly FilterSortableBindingList<WalkLogContext> _walkContexts = new FilterSortableBindingList<WalkLogContext>();
        /// <summary>
        /// Adds the context to the logs on the dispatcher thread
        /// </summary>
        /// <param name="context">Walk Log Context</param>
        public void LogInfo(WalkLogContext context)
        {
            // BeginInvoke queues without waiting, so a context logged from a worker thread may not
            // be in Logs yet when this returns.
            if (_context != null)
            {
                _context.Post(_ => _walkContexts.Add(context), null);
                return;
            }
            _dispatcher.BeginInvoke(new Action(() =>
            {
                _walkContexts.Add(context);
            }));
        }

        /// <summary>
        /// Get Logs
        /// </summary>
        public FilterSortableBindingList<WalkLogContext> Logs => _walkContexts;
    }
}
