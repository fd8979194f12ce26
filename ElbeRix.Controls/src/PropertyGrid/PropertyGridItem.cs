/*
 * Base row that keeps name, category, image, tool tip, read-only and enabled flags settable, with
 * defaults of name shown, not full width, enabled and always valid. A subclass only has to create
 * the editor control; Children falls back to the sub adapter's rows, or to an empty sequence when
 * there is none.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    public abstract class PropertyGridItem : IPropertyGridItem
    {
        public virtual string Name { get; set; }

        public virtual string Category { get; set; }

        public virtual Image Image { get; set; }

        public virtual bool ShowName => true;

        public virtual bool ReadOnly { get; set; }

        public virtual bool FullWidth => false;

        public virtual bool CanBeEnabled { get; set; } = true;

        public virtual string ToolTipText { get; set; }

        public virtual bool IsValid => true;

        public IAmazingPropertyGridAdapter SubAdapter { get; set; }

        /// <summary>By default the rows of the sub adapter.</summary>
        public virtual IEnumerable<IPropertyGridItem> Children => SubAdapter?.AllItems ?? Enumerable.Empty<IPropertyGridItem>();

        public abstract Control CreateControl();
    }
}
