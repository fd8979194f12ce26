using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>Finds what the rest of a workflow still uses: the treasures in values.</summary>
    [Serializable]
    public class UsedTrinketsFinder
    {
        /// <summary>The treasures of the values of <paramref name="trinkets"/>.</summary>
        public static async Task<List<Treasure>> FindTreasures(ITrinketSpace trinkets)
        {
            var result = new List<Treasure>();
            foreach (var name in trinkets.Names.ToList())
            {
                await foreach (var treasure in (await trinkets.Read(name).ConfigureAwait(false)).FindTreasures().ConfigureAwait(false))
                {
                    result.Add(treasure);
                }
            }
            return result;
        }

        public static Task<List<Treasure>> FindTreasures(RecordTrinket record) => FindTreasures(new RecordTrinketSpace(record));
    }
}
