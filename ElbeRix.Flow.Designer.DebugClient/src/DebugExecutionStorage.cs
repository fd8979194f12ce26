/*
 * Provides execution state storage for debug runs as sectors of one persistent storage root. State
 * lives under the "State" subsector. Each subtask gets its own nested storage under a subsector
 * named by the short form of its execution identity, and new subtask identities are random GUIDs.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.DebugClient
{
    internal class DebugExecutionStorage : IExecutionStateStorage
    {
        public DebugExecutionStorage(IPersistentStorage root)
        {
            _root = root;
        }

        private readonly IPersistentStorage _root;

        public string StateEntryKey => "State";

        public IPersistentStorage StateStorage => _root.Subsector("State");

        public IExecutionStateStorage CreateSubtaskStorage(System.Guid executionIdentity)
        {
            return new DebugExecutionStorage(_root.Subsector(executionIdentity.ToShortGuid()));
        }

        public System.Guid GetUniqueSubTaskExecutionIdentity()
        {
            return System.Guid.NewGuid();
        }
    }
}
