using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>An item of a user step as the user sees it; input items keep what the user entered until the step is left.</summary>
    [Serializable]
    public abstract class InteractionItem
    {
        public int LayoutRow { get; set; }

        public bool Hidden { get; set; }

        /// <summary>True when the item's input (if any) may be taken.</summary>
        public virtual bool IsOutputAcceptable => true;

        /// <summary>Writes what the user entered into the workflow's values.</summary>
        public virtual ValueTask WriteInput(IMutableTrinketSpace trinkets) => default;
    }
}
