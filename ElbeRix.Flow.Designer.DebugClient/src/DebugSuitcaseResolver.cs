/*
 * Declares that no suitcase can be resolved in debug runs. CanResolve returns false for every
 * identity, and ResolveSuitcase throws NotImplementedException when called.
 */
using System;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugSuitcaseResolver : ISuitcaseResolver
    {
        public System.Threading.Tasks.ValueTask<ElbeRix.Flow.Engine.Runtime.Data.Trinket> ResolveSuitcase(System.Guid suitcaseIdentity, ITreasurer treasurer)
        {
            throw new NotImplementedException();
        }
        
        public bool CanResolve(System.Guid suitcaseIdentity)
        {
            return false;
        }
    }
}
