/*
 * Builds small pieces for the property grid: an adapter whose single nameless row hosts a given
 * control, a collection that joins the rows of several adapters, a fixed chained form of that
 * collection, and a white padded text box panel. The content row reads its adapter's FullWidth and
 * Height only when asked, so setting them after construction still counts if it happens before the
 * row creates its control. The collection forwards each part's Changed and PropertyChanged as its
 * own, and raises Changed on every Add so a listening grid rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>An adapter with one nameless row that hosts a given control.</summary>
    public class ContentAdapter : PropertyGridAdapter
    {
        private readonly IPropertyGridItem item;

        public ContentAdapter(Control content)
        {
            // The row keeps a reference back to this adapter, so FullWidth and Height are read
            // live from it rather than copied here.
            item = new ContentItem(this, content);
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get { yield return item; }
        }

        private class ContentItem : PropertyGridItem
        {
            private readonly ContentAdapter owner;
            private readonly Control content;

            public ContentItem(ContentAdapter owner, Control content)
            {
                this.owner = owner;
                this.content = content;
            }

            public override bool ShowName => false;

            public override bool FullWidth => owner.FullWidth;

            public override Control CreateControl()
            {
                // A Height of 0 or less leaves the control's own height; a positive Height such as
                // 120 is forced onto it on every call, and the same control instance is returned
                // each time.
                if (owner.Height > 0)
                {
                    content.Height = owner.Height;
                }
                return content;
            }
        }
    }

    /// <summary>Shows the rows of several adapters one after the other.</summary>
    public class AdapterCollection : PropertyGridAdapter, IEnumerable<IAmazingPropertyGridAdapter>
    {
        private readonly List<IAmazingPropertyGridAdapter> adapters = new List<IAmazingPropertyGridAdapter>();

        /// <summary>
        /// The query is evaluated on each read, so rows of adapters added later show up; rows come
        /// in the order the adapters were added.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => adapters.SelectMany(a => a.AllItems);

        public void Add(IAmazingPropertyGridAdapter adapter)
        {
            adapters.Add(adapter);
            // Changes and value notifications of the parts are passed on as the collection's own.
            adapter.Changed += (s, e) => OnChanged();
            // A sender that is not a row, such as a part that raised with no item, becomes null
            // here, and OnPropertyChanged then reports the collection itself as sender.
            adapter.PropertyChanged += (s, o) => OnPropertyChanged(s as IPropertyGridItem, o);
            OnChanged();
        }

        public IEnumerator<IAmazingPropertyGridAdapter> GetEnumerator() => adapters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => adapters.GetEnumerator();
    }

    /// <summary>Shows the rows of the given adapters one after the other (a fixed AdapterCollection).</summary>
    public class ChainedAdapter : AdapterCollection
    {
        public ChainedAdapter(params IAmazingPropertyGridAdapter[] adapters)
        {
            foreach (var adapter in adapters)
            {
                // Add runs inside the constructor, before any handler can be attached to Changed,
                // so these notifications reach no one.
                Add(adapter);
            }
        }
    }

    /// <summary>A borderless text box inside a white padded panel, as the grid's rows show them.</summary>
    public class TextBoxContainer : Panel
    {
        public TextBoxContainer()
        {
            BackColor = System.Drawing.Color.White;
            // Top padding 4 and bottom 2 place the single text line inside the 22 pixel height.
            Padding = new Padding(3, 4, 3, 2);
            Height = 22;
            TextBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill, Font = new System.Drawing.Font("Segoe UI", 8.25f) };
            // Switching Multiline resizes the panel between 22 and 66 pixels, three single-line
            // heights.
            TextBox.MultilineChanged += (s, e) => Height = TextBox.Multiline ? 66 : 22;
            Controls.Add(TextBox);
        }

        public TextBox TextBox { get; }

        [System.ComponentModel.Browsable(true)]
        public override string Text
        {
            get { return TextBox.Text; }
            set { TextBox.Text = value; }
        }

        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }
    }
}
