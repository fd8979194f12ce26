/*
 * Shows each cell of an image selection item as a child control in a flowing panel and keeps the
 * selection consistent. Every child reports selection changes to OnCellSelected. In single-select
 * mode it clears any other selected child, and in every case it then calls updateInputAcceptable
 * so the owner rechecks the input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;
using Control = System.Windows.Forms.Control;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.ImageSelectionList;

public partial class ImageSelectionItemTesterControl : UserControl, IWantASeparatePrompt
{
    private readonly ImageSelectionItem imageSelectionItem;
    private readonly Action updateInputAcceptable;
    /// <summary>
    /// The child controls, in the item's cell order, kept so that other selections can be cleared.
    /// </summary>
    private readonly List<ImageSelectionItemCellTesterControl> cellsControls = new();
    public ImageSelectionItemTesterControl(ImageSelectionItem imageSelectionItem, Action updateInputAcceptable)
    {
        this.InitializeComponent();
        this.imageSelectionItem = imageSelectionItem;
        this.updateInputAcceptable = updateInputAcceptable;


        // The width follows the parent only when the parent changes, not when the parent is
        // resized later.
        this.ParentChanged += delegate(object sender, EventArgs args)
        {
            // Set width of control based on available space for UserControl
            this.Width = this.Parent?.Width ?? this.Width;
        };

        foreach (var cell in this.imageSelectionItem.Cells)
        {
            var control = new ImageSelectionItemCellTesterControl().Bind(cell);
            control.cellSelected += this.OnCellSelected;
            this.flowLayoutPanel1.Controls.Add(control);
            this.cellsControls.Add(control);
        }
    }

    /// <summary>
    /// The prompt comes from the item, as IWantASeparatePrompt requires.
    /// </summary>
    public string Prompt => this.imageSelectionItem.Prompt;

    private void OnCellSelected(object sender, ImageSelectionItemCell item)
    {
        // In multi-select mode, or when a cell was deselected, nothing else is cleared and only
        // the recheck is triggered here.
        if (imageSelectionItem.Template.MultiSelect || !item.IsSelected)
        {
            updateInputAcceptable();
            return;
        }

        // Children are matched by Index, so the cell that was just selected stays selected.
        foreach (var cell in this.cellsControls.Where(c => c.IsSelected && c.Index != item.Index))
        {
            cell.SetSelection(false);
        }
        updateInputAcceptable();
    }
}
