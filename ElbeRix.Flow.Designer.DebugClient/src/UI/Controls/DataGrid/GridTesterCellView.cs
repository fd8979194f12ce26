/*
 * Draws grid cells whose value is a runtime GridCell. PrepareView clears and rebuilds the element
 * list for each cell it prepares. It first adds an optional solid background taken from the cell's
 * or the row's color text, then one content element for the cell type: left-aligned text for
 * computed and text cells, text plus a drop-down button for value lists, a check box, or
 * right-aligned numeric text. GetElements hands that list to the base view for drawing, so each
 * render shows only what the last PrepareView call built.
 */
using System.Collections.Generic;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using ElbeRix.Flow.Designer.Model.Util;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using SourceGrid;
using SourceGrid.Cells.Views;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.DataGrid
{
    class GridTesterCellView : Cell
    {
        private static readonly Color DefaultTextColor = ViewBase.DefaultForeColor;
        private static readonly Color DefaultBackgroundColor = ViewBase.DefaultBackColor;
        /// <summary>
        /// Cleared and refilled on every PrepareView call.
        /// </summary>
        private readonly List<IVisualElement> elements = new List<IVisualElement>();
        
        protected override IEnumerable<IVisualElement> GetElements()
        {
            return this.elements;
        }

        protected override void PrepareView(CellContext cellContext)
        {
            this.elements.Clear();
            var foreColor = DefaultTextColor;
            // Any background is added before the content elements, and its derived text color
            // replaces the default.
            if (cellContext.Value is GridCell gridCell)
            {
                foreColor = SetBackgroundColor(gridCell, DefaultBackgroundColor, DefaultTextColor);
            }

            // A value that is none of these types adds nothing, so the cell is drawn empty.
            switch (cellContext.Value)
            {
                case ComputedCell computedCell:
                {
                    this.AddTextElement(computedCell.ValueOrNull, foreColor);
                    break;
                }
                case TextCell textCell:
                {
                    this.AddTextElement(textCell.Value, foreColor);
                    break;
                }
                case ValueListCell valueListCell:
                {
                    this.AddValueListElement(valueListCell, foreColor);
                    break;
                }
                case CheckboxCell checkboxCell:
                {
                    // Check boxes take no text color.
                    AddCheckboxElement(checkboxCell);
                    break;
                }
                case NumericCell numericCell:
                {
                    AddNumericElement(numericCell, foreColor);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the text color to use and, when color text is found, adds a background element
        /// as well. The cell's own CellColor wins over the row Style. If both are blank or
        /// whitespace, nothing is added and the default text color is returned. The color text is
        /// converted with the default background as a fallback, and the text color is derived from
        /// the resulting background.
        /// </summary>
        private Color SetBackgroundColor(GridCell gridCell, Color defaultBackgroundColor, Color defaultTextColor)
        {
            string colorText = null;
            Color cellBackGroundColor;
            if (!string.IsNullOrWhiteSpace(gridCell.CellColor))
            {
                colorText = gridCell.CellColor;
            }
            else if (gridCell.Row != null)
            {
                colorText = gridCell.Row.Style;
            }

            if (string.IsNullOrWhiteSpace(colorText))
                return defaultTextColor;

            cellBackGroundColor = colorText.ConvertToColor(defaultBackgroundColor);
            var textColor = cellBackGroundColor.CreateTextColor();
            this.elements.Add(new BackgroundSolid(cellBackGroundColor));
            return textColor;
        }

        private void AddTextElement(string value, Color foreColor)
        {
            this.elements.Add(new Text
            {
                Value = value,
                AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.MiddleLeft, false),
                ForeColor = foreColor
            });
        }

        private void AddValueListElement(ValueListCell valueListCell, Color foreColor)
        {
            this.elements.Add(new Text
            {
                Value = valueListCell.SelectedEntryOrNull?.DisplayText,
                AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.MiddleLeft, false),
                ForeColor = foreColor
            });
            // Anchored at the top right, so the button sits at the cell's right edge beside the
            // text.
            this.elements.Add(new DropDownButton
            {
                AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.TopRight, false)
            });
        }

        private void AddCheckboxElement(CheckboxCell checkboxCell)
        {
            this.elements.Add(new CheckBox
            {
                CheckBoxState = checkboxCell.Value ? CheckBoxState.Checked : CheckBoxState.Unchecked
            });
        }

        private void AddNumericElement(NumericCell numericCell, Color foreColor)
        {
            // The cell's DisplayValue text is shown right-aligned.
            this.elements.Add(new Text
            {
                Value = numericCell.DisplayValue,
                AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.MiddleRight, false),
                ForeColor = foreColor
            });
        }
    }
}
