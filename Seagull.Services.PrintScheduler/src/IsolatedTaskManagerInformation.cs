using System;
using System.Collections.Generic;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Information about the engine
    /// </summary>
    public class IsolatedTaskEngine
    {
        /// <summary>
        /// Engine alive status.
        /// </summary>
        /// <value>true if the engine is alive.</value>
        public bool IsAlive { get; set; }
        /// <summary>
        /// Engine printing status.
        /// </summary>
        /// <value>true if the engine is printing.</value>
        public bool IsPrinting { get; set; }

        /// <summary>
        /// Engine responding status.
        /// </summary>
        /// <value>true if the engine is responding.</value>
        public bool IsResponding { get; set; }

        /// <summary>
        /// Engine process Id.
        /// </summary>
        /// <value>Process Id of the engine process.</value>
        public int ProcessId { get; set; }
    }

    /// <summary>
    /// Isolated Task Manager Information
    /// </summary>
    public class IsolatedTaskManagerInformation
    {
        /// <summary>
        /// A public field rather than a property; it holds the isolation ID copied from the service
        /// for each manager.
        /// </summary>
        public Guid IsolationId;

        /// <summary>
        /// Information about the isolated task engine.
        /// </summary>
        /// <value>An IsolatedTaskEngine objects list.</value>
        public List<IsolatedTaskEngine> EnginesInfo { get; set; }
    }
}
