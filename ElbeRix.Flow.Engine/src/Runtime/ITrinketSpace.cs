using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>The values of variables by name, as a step sees them.</summary>
    public interface ITrinketSpace
    {
        bool Contains(string name);

        /// <summary>The value of <paramref name="name"/>; throws when there is none.</summary>
        ValueTask<Trinket> Read(string name);

        bool TryRead(string name, out ValueTask<Trinket> task);

        IEnumerable<string> Names { get; }
    }

    /// <summary>A trinket space whose values can be set.</summary>
    public interface IMutableTrinketSpace : ITrinketSpace
    {
        void Write(string name, Trinket trinket);
    }
}
