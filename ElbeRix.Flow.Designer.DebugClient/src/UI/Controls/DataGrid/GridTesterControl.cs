/*
 * Shows a grid item in a DataGridView and writes edits back to the item. Column 0 holds each row's
 * selection flag and is hidden unless the item allows row selection, so item cell i sits in grid
 * column i + 1. Each edit is pushed into the typed grid cell, and then updateInputAcceptable runs.
 * A separate text-box editor turns its text into the value a given cell type takes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using GridItem = ElbeRix.Flow.Engine.Runtime.UI.GridItem;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.DataGrid
{
    /// <summary>
    /// The grid of a grid item: one row per item row, the cells' text editable where the cell is;
    /// with row selection the first column selects the row.
    /// </summary>
    public class GridTesterControl : UserControl, IWantASeparatePrompt
    {
        private readonly GridItem item;
        private readonly DataGridView view = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };

        public GridTesterControl(GridItem item, Action updateInputAcceptable)
        {
            this.item = item;
            Width = 500;
            Height = 200;
            Controls.Add(view);
            view.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "", Width = 30, Visible = item.RowSelection });
            foreach (var name in item.ColumnNames)
            {
                view.Columns.Add(name, name);
            }

            foreach (var row in item.Rows)
            {
                // Rows are added before the handlers are attached, so filling the grid writes
                // nothing back to the item.
                var index = view.Rows.Add(new object[] { row.IsSelected }.Concat(row.Cells.Select(c => (object)c.ToString())).ToArray());
                for (var i = 0; i < row.Cells.Count; i++)
                {
                    // The index is offset by one for the selection column; ReadOnly follows each
                    // item cell's IsEditable.
                    view.Rows[index].Cells[i + 1].ReadOnly = !row.Cells[i].IsEditable;
                }
            }

            // Committing on every dirty change makes a checkbox toggle raise CellValueChanged at
            // once rather than when the cell loses focus.
            view.CurrentCellDirtyStateChanged += (s, e) => view.CommitEdit(DataGridViewDataErrorContexts.Commit);
            view.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                // Grid row indices equal item row indices, because rows were added in item order
                // and users can neither add nor delete rows.
                var row = item.Rows[e.RowIndex];
                var value = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (e.ColumnIndex == 0)
                {
                    row.IsSelected = value is true;
                }
                else
                {
                    // The cell's asynchronous setter runs on the thread pool and is waited for, so
                    // the item holds the new value before updateInputAcceptable runs.
                    Task.Run(() => SetCell(row[e.ColumnIndex - 1], value?.ToString())).GetAwaiter().GetResult();
                }

                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;

        /// <summary>
        /// Text that does not parse becomes null for a numeric cell and false for a checkbox cell.
        /// A value list gets the entry whose display text matches exactly, or null. Other cell
        /// types ignore the edit.
        /// </summary>
        private static Task SetCell(GridCell cell, string text) => cell switch
        {
            TextCell textCell => textCell.SetValue(text),
            NumericCell numericCell => numericCell.SetValue(decimal.TryParse(text, out var number) ? number : null),
            CheckboxCell checkboxCell => checkboxCell.SetValue(bool.TryParse(text, out var flag) && flag),
            ValueListCell valueListCell => valueListCell.SetSelectedEntryOrNull(valueListCell.Entries.FirstOrDefault(v => v.DisplayText == text)),
            _ => Task.CompletedTask
        };
    }

    /// <summary>The editor control of a grid tester cell: a text box over the cell's text.</summary>
    public class GridTesterEditor : TextBox
    {
        public GridTesterEditor(Action updateInputAcceptable)
        {
            UpdateInputAcceptable = updateInputAcceptable;
        }

        public Action UpdateInputAcceptable { get; set; }

        private GridCell cell;

        /// <summary>The text as the cell takes it: a flag for a checkbox, an entry for a value list, else the text.</summary>
        public object GetValue() => cell switch
        {
            CheckboxCell => bool.TryParse(Text, out var flag) && flag,
            ValueListCell valueList => valueList.Entries.FirstOrDefault(v => v.DisplayText == Text),
            _ => Text
        };

        public void SetValue(GridCell gridCell)
        {
            cell = gridCell;
            Text = gridCell?.ToString() ?? string.Empty;
        }
    }
}
