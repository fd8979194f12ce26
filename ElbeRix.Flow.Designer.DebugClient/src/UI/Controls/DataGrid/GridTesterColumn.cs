/*
 * A data-grid column that gives each data row its own value model, taken from the GridRow at that
 * position. This lets cells of different types share one column.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using SourceGrid;
using SourceGrid.Cells.Models;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.DataGrid
{
    class GridTesterColumn : DataGridColumn
    {
        public GridTesterColumn(SourceGrid.DataGrid grid, SourceGrid.Cells.ICellVirtual headercell, SourceGrid.Cells.ICellVirtual dataCell, String propertyName)
            : base(grid, headercell, dataCell, propertyName)
        {
        }

        public override SourceGrid.Cells.ICellVirtual GetDataCell(int gridRow)
        {
            // We use this virtual model, because we have different data types in one column and this prevents casting errors.

            var cell = base.GetDataCell(gridRow);

            // Grid row 0 is the header, so grid row n reads DataSource[n - 1]. With 3 items, row 3
            // reads index 2 and row 4 gets an empty value model.
            if (gridRow > 0 && gridRow <= Grid.DataSource.Count)
            {
                // An item that is not a GridRow keeps whatever model the base cell already had.
                if (!(this.Grid.DataSource[gridRow - 1] is GridRow row))
                    return cell;

                var value = row[this.Index];
                cell.Model.ValueModel = new ValueModel(value);
            }
            else
            {
                cell.Model.ValueModel = new ValueModel();
            }

            return cell;
        }
    }
}
