/*
 * Lets grid cells that hold runtime GridCell objects be edited in place through a GridTesterEditor
 * control. SetEditValue stores the cell and loads it into the control, and ShowControl refuses
 * cells that cannot be edited. GetEditedValue reads the control, writes the value back into the
 * stored cell according to its concrete type, and calls the shared updateInputAcceptable callback
 * so the owner can recheck the input. Because the cell field is shared between these calls,
 * SetEditValue has to run before GetEditedValue.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevAge.ComponentModel;
using ElbeRix.Flow.Designer.Model.Util;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using SourceGrid.Cells.Editors;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.DataGrid
{
    class GridTesterCellEditor : EditorControlBase
    {
        private readonly Action updateInputAcceptable;
        /// <summary>
        /// The cell being edited. SetEditValue sets it, and ShowControl and GetEditedValue read it.
        /// </summary>
        private GridCell cell;

        public GridTesterCellEditor(Type pType, Action updateInputAcceptable) : base(pType)
        {
            this.updateInputAcceptable = updateInputAcceptable;

            ((GridTesterEditor) this.Control).UpdateInputAcceptable = this.updateInputAcceptable;
        }

        protected override void OnConvertingObjectToValue(ConvertingObjectEventArgs e)
        {
            // Conversion is bypassed: the stored GridCell itself becomes the value, not a
            // converted form of it.
            e.Value = this.cell;
            e.ConvertingStatus = ConvertingStatus.Completed;

            base.OnConvertingObjectToValue(e);
        }

        public override object GetEditedValue()
        {
            if (!(this.Control is GridTesterEditor gridTesterEditor))
                return null;

            var controlValue = gridTesterEditor.GetValue();
            // The model cell is updated before the callback so the recheck sees the new value.
            // With no stored cell, the switch in SetValue falls to default and throws.
            SetValue(this.cell, controlValue);
            updateInputAcceptable();

            // The raw control value is returned, not the cell.
            return controlValue;
        }

        public override void SetEditValue(object editValue)
        {
            // A null edit value keeps the cell stored earlier, while a value that is not a
            // GridCell sets the field to null. The callback runs in every case.
            if (editValue != null)
            {
                var gridCell = editValue as GridCell;
                this.cell = gridCell;

                (this.Control as GridTesterEditor)?.SetValue(editValue as GridCell);
            }

            updateInputAcceptable();
        }

        protected override void ShowControl(Control editorControl)
        {
            // A cell that cannot be edited ends editing at once and the control is not shown. With
            // no stored cell, the control is shown.
            if (this.cell != null && !IsColumnEditable(this.cell))
            {
                this.EditCellContext.EndEdit(true);
                return;
            }

            base.ShowControl(editorControl);
        }

        protected override Control CreateControl()
        {
            return new GridTesterEditor(updateInputAcceptable);
        }

        /// <summary>
        /// This override is empty, so the keystroke that opens the editor is not passed on to the
        /// control.
        /// </summary>
        protected override void OnSendCharToEditor(char key)
        {
        }

        /// <summary>
        /// Writes a value into the cell according to its concrete type and blocks until each async
        /// setter finishes. A ComputedCell takes no value, and any other type throws
        /// NotSupportedException.
        /// </summary>
        private static void SetValue(GridCell cell, object value)
        {
            switch (cell)
            {
                case TextCell:
                {
                    Task.Run(async () =>
                    {
                        await ((TextCell)cell).SetValue(value.ToString());
                    }).GetAwaiter().GetResult();
                    
                    break;
                }
                case ComputedCell:
                {
                    break;
                }
                case ValueListCell:
                {
                    Task.Run(async () =>
                    {
                        await ((ValueListCell)cell).SetSelectedEntryOrNull(value as ValueListEntry);
                    }).GetAwaiter().GetResult();
                    break;
                }
                case CheckboxCell:
                {
                    Task.Run(async () =>
                    {
                        await ((CheckboxCell)cell).SetValue((bool)value);
                    }).GetAwaiter().GetResult();
                    break;
                }
                case NumericCell:
                {
                    Task.Run(async () =>
                    {
                        // Text that does not parse as a decimal, such as "abc", stores null.
                        await ((NumericCell)cell).SetValue(decimal.TryParse(value.ToString(), out var parsedValue) ? parsedValue : null);
                    }).GetAwaiter().GetResult();
                    break;
                }
                
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A ComputedCell or any type not listed counts as not editable, so ShowControl ends the
        /// edit for it.
        /// </summary>
        private static Boolean IsColumnEditable(GridCell cell)
        {
            switch (cell)
            {
                case TextCell:
                    return ((TextCell)cell).IsEditable;

                case ValueListCell:
                    return ((ValueListCell)cell).IsEditable;
                
                case CheckboxCell:
                    return ((CheckboxCell)cell).IsEditable;
                
                case NumericCell:
                    return ((NumericCell)cell).IsEditable;

                default:
                    return false;
            }
        }
    }
}
