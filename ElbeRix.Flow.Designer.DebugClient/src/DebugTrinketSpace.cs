/*
 * Wraps an existing mutable trinket space and passes every lookup, read, name listing and write
 * straight through to it, adding no behaviour of its own. Instances can only be made through
 * CreateFromSpace because the constructor is private. Writes land in the wrapped space, so they
 * are visible to any other holder of that space.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient
{
    internal class DebugTrinketSpace : IMutableTrinketSpace
    {
        private readonly IMutableTrinketSpace _trinketSpace;

        private DebugTrinketSpace(IMutableTrinketSpace trinketSpace)
        {
            _trinketSpace = trinketSpace;
        }

        public bool Contains(string name)
        {
            return _trinketSpace.Contains(name);
        }

        public ValueTask<Trinket> Read(string name)
        {
            return _trinketSpace.Read(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            return _trinketSpace.TryRead(name, out task);
        }

        public IEnumerable<string> Names => _trinketSpace.Names;

        public void Write(string name, Trinket trinket)
        {
            _trinketSpace.Write(name, trinket);
        }

        public static DebugTrinketSpace CreateFromSpace(IMutableTrinketSpace trinketSpace)
        {
            return new DebugTrinketSpace(trinketSpace);
        }
    }
}
