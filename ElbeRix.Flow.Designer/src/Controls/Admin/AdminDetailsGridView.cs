using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    /// <summary>
    /// An admin detail view that edits its entity in a property grid; any edit in the grid marks
    /// the view as changed.
    /// </summary>
    public abstract class AdminDetailsGridView : AdminDetailsBase
    {
        protected readonly AmazingPropertyGrid amazingPropertyGrid = new AmazingPropertyGrid { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly HashSet<IAmazingPropertyGridAdapter> watched = new HashSet<IAmazingPropertyGridAdapter>();

        protected AdminDetailsGridView()
        {
            Controls.Add(amazingPropertyGrid);
            amazingPropertyGrid.BringToFront();
            // The grid rebuilds its rows whenever an adapter is set; the new adapter is watched then.
            amazingPropertyGrid.ControlAdded += (s, e) => Watch(amazingPropertyGrid.PropertyGridAdapter);
        }

        private void Watch(IAmazingPropertyGridAdapter adapter)
        {
            if (adapter == null || !watched.Add(adapter))
                return;
            adapter.PropertyChanged += (s, value) => IsChanged = true;
            if (adapter is IEnumerable<IAmazingPropertyGridAdapter> children)
            {
                foreach (var child in children)
                    Watch(child);
            }
        }
    }
}
