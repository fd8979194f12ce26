using System;
using System.Collections.Generic;

namespace ElbeRix.Controls.PropertyGrid
{
    public abstract class PropertyGridAdapter : IAmazingPropertyGridAdapter
    {
        private bool canExpand = true;

        public abstract IEnumerable<IPropertyGridItem> AllItems { get; }

        public bool IsExpanded { get; set; } = true;

        /// <summary>Setting it tells the grid to rebuild, so toggling it refreshes the rows.</summary>
        public bool CanExpand
        {
            get { return canExpand; }
            set
            {
                canExpand = value;
                OnChanged();
            }
        }

        public bool FullWidth { get; set; }

        /// <summary>Height of the rows' area in pixels; 0 lets the rows size themselves.</summary>
        public int Height { get; set; }

        public event EventHandler Changed;

        /// <summary>Raised with the changed item as sender and the new value.</summary>
        public event EventHandler<object> PropertyChanged;

        public void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void OnPropertyChanged(IPropertyGridItem item = null, object value = null)
        {
            PropertyChanged?.Invoke((object)item ?? this, value);
        }
    }
}
