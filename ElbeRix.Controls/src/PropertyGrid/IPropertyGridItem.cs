using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// One row of an AmazingPropertyGrid: a label (Name, Image) and the editor control it creates.
    /// </summary>
    public interface IPropertyGridItem
    {
        string Name { get; }

        string Category { get; }

        Image Image { get; }

        bool ShowName { get; }

        bool ReadOnly { get; set; }

        bool FullWidth { get; }

        bool CanBeEnabled { get; set; }

        string ToolTipText { get; }

        bool IsValid { get; }

        Control CreateControl();

        /// <summary>Nested rows shown below this one (null for none).</summary>
        IAmazingPropertyGridAdapter SubAdapter { get; }

        IEnumerable<IPropertyGridItem> Children { get; }
    }

    /// <summary>
    /// Supplies the rows of an AmazingPropertyGrid. Changed tells the grid to rebuild its rows.
    /// </summary>
    public interface IAmazingPropertyGridAdapter
    {
        IEnumerable<IPropertyGridItem> AllItems { get; }

        bool IsExpanded { get; set; }

        bool CanExpand { get; set; }

        bool FullWidth { get; set; }

        int Height { get; set; }

        event EventHandler Changed;

        event EventHandler<object> PropertyChanged;
    }

    /// <summary>A row that edits one reflected property of an owner object.</summary>
    public interface IReflectingPropertyGridItem : IPropertyGridItem
    {
        System.Reflection.PropertyInfo PropertyInfo { get; }

        object Owner { get; }
    }
}
