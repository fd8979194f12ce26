// Stand-in for SourceGrid: a DataGrid that shows one row per item of a bound list under a header
// row, with columns that hand out a cell (value model, view, editor) per grid row.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevAge.ComponentModel;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;

namespace SourceGrid
{
    /// <summary>A cell of a grid at a row and column, with the cell object that serves it.</summary>
    public class CellContext
    {
        public CellContext(DataGrid grid, int row, int column, ICellVirtual cell)
        {
            Grid = grid;
            Row = row;
            Column = column;
            Cell = cell;
        }

        public DataGrid Grid { get; }
        public int Row { get; }
        public int Column { get; }
        public ICellVirtual Cell { get; }
        public object Value => Cell?.Model.ValueModel?.GetValue(this);

        public bool StartEdit() => Grid.StartEdit(this);

        /// <summary>Ends the running edit; with cancel the edited value is dropped.</summary>
        public void EndEdit(bool cancel) => Grid.EndEdit(cancel);
    }

    public class DataGridColumn
    {
        public DataGridColumn(DataGrid grid, ICellVirtual headerCell, ICellVirtual dataCell, string propertyName)
        {
            Grid = grid;
            HeaderCell = headerCell;
            DataCell = dataCell;
            PropertyName = propertyName;
        }

        public DataGrid Grid { get; }
        public ICellVirtual HeaderCell { get; set; }
        public ICellVirtual DataCell { get; set; }
        public string PropertyName { get; }
        public int Width { get; set; } = 100;
        public int Index => Grid.Columns.IndexOf(this);

        /// <summary>The cell for a grid row (row 0 is the header); its value is the item's property.</summary>
        public virtual ICellVirtual GetDataCell(int gridRow)
        {
            var cell = DataCell;
            if (cell == null || string.IsNullOrEmpty(PropertyName)) return cell;
            var item = gridRow > 0 && Grid.DataSource != null && gridRow <= Grid.DataSource.Count ? Grid.DataSource[gridRow - 1] : null;
            var property = item == null ? null : TypeDescriptor.GetProperties(item)[PropertyName];
            // An edit ends in this replaced value model and is not written back to the item,
            // unlike SourceGrid's DataGrid, which sets the bound item's property. The next call to
            // GetDataCell builds a fresh model from the item, so the edited value is not kept.
            cell.Model.ValueModel = new Cells.Models.ValueModel(property?.GetValue(item));
            return cell;
        }
    }

    /// <summary>
    /// Only data cells can be selected and edited here. A click on the header row is ignored,
    /// columns cannot be resized with the mouse, and arrow keys do not move the selection, because
    /// only F2 and typed characters are handled. SourceGrid's DataGrid does support column resizing
    /// and keyboard navigation.
    /// </summary>
    public class DataGrid : Control
    {
        private readonly VScrollBar vScroll = new VScrollBar { Dock = DockStyle.Right };
        private IBoundList dataSource;
        private CellContext editing;
        private EditorControlBase editor;
        private int selectedRow = -1;
        private int selectedColumn = -1;

        public DataGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            Columns = new Collection<DataGridColumn>();
            vScroll.ValueChanged += (s, e) => { EndEdit(false); Invalidate(); };
            Controls.Add(vScroll);
        }

        public Collection<DataGridColumn> Columns { get; }
        public int RowHeight { get; set; } = 20;

        public IBoundList DataSource
        {
            get => dataSource;
            set { EndEdit(true); dataSource = value; UpdateScroll(); Invalidate(); }
        }

        private int RowCount => (dataSource?.Count ?? 0) + 1;
        private int VisibleRows => Math.Max(1, (ClientSize.Height - RowHeight) / RowHeight);

        private void UpdateScroll()
        {
            vScroll.Maximum = Math.Max(0, RowCount - 2);
            vScroll.LargeChange = VisibleRows;
            vScroll.Visible = RowCount - 1 > VisibleRows;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateScroll();
        }

        public Rectangle GetCellBounds(int row, int column)
        {
            var x = 0;
            for (var i = 0; i < column; i++) x += Columns[i].Width;
            var y = row == 0 ? 0 : (row - vScroll.Value) * RowHeight;
            return new Rectangle(x, y, Columns[column].Width, RowHeight);
        }

        private CellContext ContextAt(int row, int column)
        {
            if (column < 0 || column >= Columns.Count || row < 0 || row >= RowCount) return null;
            var col = Columns[column];
            return new CellContext(this, row, column, row == 0 ? col.HeaderCell : col.GetDataCell(row));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            for (var row = 0; row < RowCount; row++)
            {
                if (row > 0 && row < vScroll.Value + 1) continue;
                var y = row == 0 ? 0 : (row - vScroll.Value) * RowHeight;
                if (y > ClientSize.Height) break;
                for (var column = 0; column < Columns.Count; column++)
                {
                    var bounds = GetCellBounds(row, column);
                    var context = ContextAt(row, column);
                    if (row == 0) g.FillRectangle(SystemBrushes.Control, bounds);
                    else if (row == selectedRow && column == selectedColumn) g.FillRectangle(SystemBrushes.Info, bounds);
                    (context?.Cell?.View ?? Cells.Views.Cell.Default).DrawCell(context, g, bounds);
                    g.DrawRectangle(SystemPens.ControlLight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
        }

        private bool HitTest(Point point, out int row, out int column)
        {
            row = point.Y < RowHeight ? 0 : point.Y / RowHeight + vScroll.Value;
            column = -1;
            var x = 0;
            for (var i = 0; i < Columns.Count; i++)
            {
                if (point.X >= x && point.X < x + Columns[i].Width) column = i;
                x += Columns[i].Width;
            }
            return column >= 0 && row > 0 && row < RowCount;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (!HitTest(e.Location, out var row, out var column)) return;
            if (row != selectedRow || column != selectedColumn) EndEdit(false);
            selectedRow = row;
            selectedColumn = column;
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (HitTest(e.Location, out var row, out var column)) ContextAt(row, column)?.StartEdit();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && selectedRow > 0) ContextAt(selectedRow, selectedColumn)?.StartEdit();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (char.IsControl(e.KeyChar) || selectedRow <= 0 || editing != null) return;
            var context = ContextAt(selectedRow, selectedColumn);
            if (context != null && context.StartEdit()) editor?.SendCharToEditor(e.KeyChar);
        }

        internal bool StartEdit(CellContext context)
        {
            EndEdit(false);
            if (!(context.Cell?.Editor is EditorControlBase cellEditor) || context.Row == 0) return false;
            editing = context;
            editor = cellEditor;
            editor.BeginEdit(context, GetCellBounds(context.Row, context.Column));
            return editing != null;
        }

        internal void EndEdit(bool cancel)
        {
            var context = editing;
            var cellEditor = editor;
            if (context == null) return;
            editing = null;
            editor = null;
            try
            {
                if (!cancel) context.Cell.Model.ValueModel?.SetValue(context, cellEditor.GetEditedValue());
            }
            finally
            {
                cellEditor.HideControl(this);
                Invalidate();
            }
        }

        internal void ShowEditorControl(Control control, Rectangle bounds)
        {
            control.Bounds = bounds;
            if (control.Parent != this) Controls.Add(control);
            control.Visible = true;
            control.BringToFront();
            control.Focus();
        }
    }
}

namespace SourceGrid.Cells
{
    public class ModelContainer
    {
        public Models.IValueModel ValueModel { get; set; }
    }

    /// <summary>What a grid needs from a cell: its value model, its view and its editor.</summary>
    public interface ICellVirtual
    {
        ModelContainer Model { get; }
        Views.IView View { get; set; }
        Editors.EditorBase Editor { get; set; }
    }

    public class Cell : ICellVirtual
    {
        public Cell() { }
        public Cell(object value) => Model.ValueModel = new Models.ValueModel(value);

        public ModelContainer Model { get; } = new ModelContainer();
        public Views.IView View { get; set; } = Views.Cell.Default;
        public Editors.EditorBase Editor { get; set; }
    }
}

namespace SourceGrid.Cells.Models
{
    public interface IValueModel
    {
        object GetValue(CellContext cellContext);
        void SetValue(CellContext cellContext, object newValue);
    }

    /// <summary>A value held by the model itself.</summary>
    public class ValueModel : IValueModel
    {
        private object value;

        public ValueModel() { }
        public ValueModel(object value) => this.value = value;

        public object GetValue(CellContext cellContext) => value;
        public void SetValue(CellContext cellContext, object newValue) => value = newValue;
    }
}

namespace SourceGrid.Cells.Views
{
    public interface IView
    {
        void DrawCell(CellContext cellContext, Graphics graphics, Rectangle bounds);
    }

    public abstract class ViewBase : IView
    {
        public static readonly Color DefaultForeColor = SystemColors.WindowText;
        public static readonly Color DefaultBackColor = SystemColors.Window;

        public Font Font { get; set; }
        public abstract void DrawCell(CellContext cellContext, Graphics graphics, Rectangle bounds);
    }

    /// <summary>Draws a cell from visual elements; by default the value as text.</summary>
    public class Cell : ViewBase
    {
        public static readonly Cell Default = new Cell();
        private readonly DevAge.Drawing.VisualElements.Text text = new DevAge.Drawing.VisualElements.Text();

        protected virtual void PrepareView(CellContext cellContext)
        {
            text.Value = cellContext?.Value?.ToString();
            text.Font = Font;
        }

        protected virtual System.Collections.Generic.IEnumerable<DevAge.Drawing.IVisualElement> GetElements()
        {
            yield return text;
        }

        public override void DrawCell(CellContext cellContext, Graphics graphics, Rectangle bounds)
        {
            PrepareView(cellContext);
            foreach (var element in GetElements())
            {
                if (element is DevAge.Drawing.VisualElements.Text t && t.Font == null) t.Font = Font;
                element.Draw(graphics, bounds);
            }
        }
    }
}

namespace SourceGrid.Cells.Editors
{
    public abstract class EditorBase
    {
        protected EditorBase(Type valueType) => ValueType = valueType;

        public Type ValueType { get; }
        /// <summary>The cell being edited, while an edit runs.</summary>
        public CellContext EditCellContext { get; internal set; }

        public event EventHandler<ConvertingObjectEventArgs> ConvertingObjectToValue;

        protected virtual void OnConvertingObjectToValue(ConvertingObjectEventArgs e)
        {
            ConvertingObjectToValue?.Invoke(this, e);
        }

        /// <summary>Turns a cell value into the value the editor shows.</summary>
        public object ObjectToValue(object obj)
        {
            var args = new ConvertingObjectEventArgs(obj, ValueType);
            OnConvertingObjectToValue(args);
            if (args.ConvertingStatus == ConvertingStatus.Completed || args.Value == null || ValueType == null || ValueType.IsInstanceOfType(args.Value)) return args.Value;
            var converter = TypeDescriptor.GetConverter(ValueType);
            return converter.CanConvertFrom(args.Value.GetType()) ? converter.ConvertFrom(args.Value) : args.Value;
        }
    }

    /// <summary>An editor that shows a WinForms control over the cell.</summary>
    public abstract class EditorControlBase : EditorBase
    {
        private Control control;

        protected EditorControlBase(Type valueType) : base(valueType) { }

        public Control Control => control ?? (control = CreateControl());

        protected abstract Control CreateControl();
        public abstract object GetEditedValue();
        public abstract void SetEditValue(object editValue);
        protected virtual void OnSendCharToEditor(char key) { }

        internal void SendCharToEditor(char key) => OnSendCharToEditor(key);

        internal void BeginEdit(CellContext context, Rectangle bounds)
        {
            EditCellContext = context;
            editBounds = bounds;
            SetEditValue(ObjectToValue(context.Value));
            if (EditCellContext != null) ShowControl(Control);
        }

        private Rectangle editBounds;

        protected virtual void ShowControl(Control editorControl)
        {
            EditCellContext?.Grid.ShowEditorControl(editorControl, editBounds);
        }

        internal void HideControl(Control grid)
        {
            if (control != null)
            {
                control.Visible = false;
                grid.Focus();
            }
            EditCellContext = null;
        }
    }
}
