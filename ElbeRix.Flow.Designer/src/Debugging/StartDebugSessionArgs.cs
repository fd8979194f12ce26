/*
 * Carries settings for starting a debug session: the shared workflow header, an impersonation flag
 * and pinned variable names.
 */
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Debugging
{
    public class StartDebugSessionArgs
    {
        public SharedWorkflowHeader Header { get; set; }
        public bool Impersonate { get; set; }
        public HashSet<string> PinnedDebugVariables { get; set; }

    }
}
