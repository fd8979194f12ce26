using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
namespace ElbeRix.Flow.Designer.Canvas
{
    /// <summary>The items of a canvas in drawing order.</summary>
    public class CanvasItemList : IEnumerable<CanvasItem>
    {
        private readonly List<CanvasItem> _items = new List<CanvasItem>();

        public int Count => _items.Count;
        public CanvasItem this[int index] => _items[index];
        public IEnumerable<BoundedItem> BoundedItems => _items.OfType<BoundedItem>();
        public IEnumerable<ConnectableItem> ConnectableItems => _items.OfType<ConnectableItem>();
        public IEnumerable<ArrowItem> Arrows => _items.OfType<ArrowItem>();
        public IEnumerable<TextLabelItem> TextLabels => _items.OfType<TextLabelItem>();

        internal void Add(CanvasItem item)
        {
            if (!_items.Contains(item))
            {
                _items.Add(item);
            }
        }
        internal bool Remove(CanvasItem item) => _items.Remove(item);
        internal void Clear() => _items.Clear();
        public bool Contains(CanvasItem item) => _items.Contains(item);
        public CanvasItem Find(string identity) => _items.FirstOrDefault(i => i.Identity == identity);
        public BoundedItem GetBoundedItemByIdentity(string identity) => BoundedItems.FirstOrDefault(i => i.Identity == identity);

        /// <summary>The next free item number.</summary>
        internal string NextIdentity() => (_items.Select(i => int.TryParse(i.Identity, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();

        public IEnumerator<CanvasItem> GetEnumerator() => _items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
