using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Designer.Layout.Card
{
    /// <summary>
    /// Describes either a vertical or horizontal collection of elements.
    /// 
    /// One element in the segment can fill the entire dimension, unless there are more than one item.
    /// </summary>
    internal class LayoutSegment
    {
        private readonly Func<LayoutItemKind, bool> _canAccept;

        public LayoutSegment(LayoutDirection direction, Func<LayoutItemKind, bool> canAccept)
        {
            Direction = direction;
            _canAccept = canAccept;
        }

        public LayoutDirection Direction { get; }

        /// <summary>
        /// This has no setter, so it always stays false.
        /// </summary>
        public bool IsEmpty { get; }

        public bool Contains(LayoutItemKind itemKind)
        {
            // This always returns false regardless of the kind.
            return false;
        }

        
    }
}
