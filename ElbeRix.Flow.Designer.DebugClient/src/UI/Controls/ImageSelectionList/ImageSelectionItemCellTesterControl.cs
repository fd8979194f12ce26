/*
 * Shows one image selection cell as a checkbox labelled with the cell's text. It keeps the cell's
 * selected flag in step with the checkbox and raises cellSelected on each change.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.ImageSelectionList;

/// <summary>
/// One cell of an image selection: its text (with the image source as tool tip) and whether it is selected.
/// </summary>
public class ImageSelectionItemCellTesterControl : UserControl
{
    private readonly CheckBox checkBox = new CheckBox { AutoSize = true };
    private ImageSelectionItemCell cell;

    public event EventHandler<ImageSelectionItemCell> cellSelected;

    public ImageSelectionItemCellTesterControl()
    {
        AutoSize = true;
        Controls.Add(checkBox);
        checkBox.CheckedChanged += (s, e) =>
        {
            cell.IsSelected = checkBox.Checked;
            cellSelected?.Invoke(this, cell);
        };
    }

    /// <summary>
    /// Index and IsSelected read the bound cell, so Bind must run first.
    /// </summary>
    public int Index => cell.Index;

    public bool IsSelected => cell.IsSelected;

    /// <summary>
    /// The cell is assigned before Checked, so a change of Checked here already updates the new
    /// cell and raises cellSelected.
    /// </summary>
    public ImageSelectionItemCellTesterControl Bind(ImageSelectionItemCell imageCell)
    {
        cell = imageCell;
        checkBox.Text = imageCell.Text;
        checkBox.Checked = imageCell.IsSelected;
        new ToolTip().SetToolTip(checkBox, imageCell.ImageSource);
        return this;
    }

    /// <summary>
    /// Raises CheckedChanged only when the state actually changes, which then updates the cell and
    /// notifies listeners.
    /// </summary>
    public void SetSelection(bool selected) => checkBox.Checked = selected;
}
