using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid.Model
{
    /// <summary>An adapter over a fixed list of rows.</summary>
    public class PropertyGridModel : PropertyGridAdapter, IEnumerable<IPropertyGridItem>
    {
        private readonly List<IPropertyGridItem> items = new List<IPropertyGridItem>();

        public PropertyGridModel(params IPropertyGridItem[] items)
        {
            this.items.AddRange(items);
        }

        public override IEnumerable<IPropertyGridItem> AllItems => items;

        public void Add(IPropertyGridItem item)
        {
            items.Add(item);
            OnChanged();
        }

        public IEnumerator<IPropertyGridItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A row with a given name, category and editor control (or sub adapter).</summary>
    public class PropertyGridModelItem : PropertyGridItem
    {
        public Control Control { get; set; }

        public override Control CreateControl() => Control;
    }
}
