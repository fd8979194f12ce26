using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.UI
{
    /// <summary>
    /// A trinket shown in the debugger's variable tree, named and placed by its path ("order/customer", "rows/[0]").
    /// </summary>
    internal class DebugNamedTrinket
    {
        public DebugNamedTrinket(string name, Trinket trinket, string treePath, bool isWatched)
        {
            Name = name;
            Trinket = trinket;
            TreePath = treePath;
            IsWatched = isWatched;
        }

        public string Name { get; }

        public Trinket Trinket { get; }

        public string TreePath { get; }

        /// <summary>Shown because its path is watched, not because it stands at the top of the space.</summary>
        public bool IsWatched { get; }

        /// <summary>The watched path names nothing in the current trinket space.</summary>
        public bool MissingInSpace { get; set; }

        /// <summary>The entry this one replaced on the last refresh, to show what changed.</summary>
        public DebugNamedTrinket OldTrinket { get; set; }

        public static DebugNamedTrinket FromNamedTrinket(NamedTrinket trinket, string treePath, bool isWatched)
            => new DebugNamedTrinket(trinket.Name, trinket.Trinket, treePath, isWatched);

        public override string ToString() => Name;
    }
}
