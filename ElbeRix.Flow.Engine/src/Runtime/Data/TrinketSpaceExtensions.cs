using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public static class TrinketSpaceExtensions
    {
        /// <summary>Copies every value into a dictionary.</summary>
        public static async ValueTask<TrinketDictionary> ToTrinketDictionary(this ITrinketSpace space)
        {
            var result = new TrinketDictionary();
            foreach (var name in space.Names.ToList())
            {
                result[name] = await space.Read(name).ConfigureAwait(false);
            }
            return result;
        }

        public static async ValueTask<IEnumerable<NamedTrinket>> ToNamedTrinkets(this ITrinketSpace space)
        {
            var result = new List<NamedTrinket>();
            foreach (var name in space.Names.ToList())
            {
                result.Add(new NamedTrinket(name, await space.Read(name).ConfigureAwait(false)));
            }
            return result;
        }

        /// <summary>Reads every value; the dictionary is a copy.</summary>
        public static async ValueTask<IReadOnlyDictionary<string, Trinket>> ToReadOnlyDictionary(this ITrinketSpace space) =>
            (await space.ToTrinketDictionary().ConfigureAwait(false)).ToDictionary();

        /// <summary>The values one by one.</summary>
        public static async IAsyncEnumerable<Trinket> AsTrinketEnumerable(this ITrinketSpace space)
        {
            foreach (var name in space.Names.ToList())
            {
                yield return await space.Read(name).ConfigureAwait(false);
            }
        }

        public static NamedTrinket ToNamedTrinket(this Trinket trinket, string name) => new NamedTrinket(name, trinket);

        /// <summary>
        /// Reads a variable or a record field given as text ("order", "order.customer", "{order.customer}");
        /// throws when the variable or a field is missing.
        /// </summary>
        public static async Task<Trinket> ReadFromExpressionOrThrow(this ITrinketSpace space, string expression) =>
            await VariableUsage.Parse(expression.Trim().Trim('{', '}').Trim(), WorkflowVariable.VariableType.Unknown).ResolveTrinket(space).ConfigureAwait(false);
    }
}
