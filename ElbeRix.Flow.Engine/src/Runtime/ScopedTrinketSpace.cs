using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// The values of a running workflow. An included workflow runs in a scope of its own (pushed when it
    /// starts, popped when it ends); reads and writes go to the innermost scope.
    /// </summary>
    [Serializable]
    public class ScopedTrinketSpace : IMutableTrinketSpace
    {
        private readonly List<TrinketDictionary> scopes = new List<TrinketDictionary>();

        public ScopedTrinketSpace(TrinketDictionary trinkets)
        {
            scopes.Add(trinkets ?? new TrinketDictionary());
        }

        public TrinketDictionary Current => scopes[scopes.Count - 1];

        public int Depth => scopes.Count;

        public void PushScope(TrinketDictionary trinkets) => scopes.Add(trinkets);

        public TrinketDictionary PopScope()
        {
            if (scopes.Count < 2)
            {
                throw new InvalidOperationException("No included workflow to leave");
            }
            var top = Current;
            scopes.RemoveAt(scopes.Count - 1);
            return top;
        }

        [NonSerialized]
        private ITrinketSpace common;

        /// <summary>
        /// The context's common values (userId, roles, ...): read for a name the innermost scope does not hold, never
        /// written, stored or listed in <see cref="Names"/>.
        /// </summary>
        public ITrinketSpace Common
        {
            get { return common; }
            set { common = value; }
        }

        public bool Contains(string name)
        {
            return Current.Contains(name) || common?.Contains(name) == true;
        }

        public ValueTask<Trinket> Read(string name)
        {
            return Current.Contains(name) || common?.Contains(name) != true ? Current.Read(name) : common.Read(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            return Current.TryRead(name, out task) || common != null && common.TryRead(name, out task);
        }

        public IEnumerable<string> Names => Current.Names;

        public void Write(string name, Trinket trinket) => Current.Write(name, trinket);

        /// <summary>A copy of the innermost scope.</summary>
        public TrinketDictionary Snapshot() => new TrinketDictionary(Current.Names.ToDictionary(n => n, n => Current[n]));
    }

    public static class MutableTrinketSpaceExtensions
    {
        /// <summary>Writes <paramref name="value"/> to a variable or, for a path such as "order.customer", to the member of a record.</summary>
        public static async ValueTask WritePath(this IMutableTrinketSpace trinkets, string target, Trinket value)
        {
            var path = target.Split('.').Select(p => p.Trim()).ToArray();
            if (path.Length == 1)
            {
                trinkets.Write(path[0], value);
                return;
            }
            var root = trinkets.TryRead(path[0], out var read) ? await read.ConfigureAwait(false) : RecordTrinket.Empty;
            trinkets.Write(path[0], With(root as RecordTrinket ?? RecordTrinket.Empty, path, 1, value));
        }

        private static RecordTrinket With(RecordTrinket record, string[] path, int index, Trinket value)
        {
            if (index == path.Length - 1)
            {
                return record.With(path[index], value);
            }
            var inner = record.TryGetValue(path[index], out var member) ? member as RecordTrinket : null;
            return record.With(path[index], With(inner ?? RecordTrinket.Empty, path, index + 1, value));
        }
    }
}
