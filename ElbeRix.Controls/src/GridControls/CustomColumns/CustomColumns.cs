using System;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.GridControls.CustomColumns
{
    /// <summary>A grid column whose cells are of a type chosen with SetCellTemplate.</summary>
    public class DataGridCustomColumn : DataGridViewColumn
    {
        public DataGridCustomColumn()
            : base(new DataGridViewTextBoxCell())
        {
        }

        public void SetCellTemplate<TCell>()
            where TCell : DataGridViewCell, new()
        {
            var style = CellTemplate?.Style;
            CellTemplate = new TCell();
            if (style != null)
            {
                CellTemplate.Style = style;
            }
        }
    }

    /// <summary>A text cell for a variable name: a name that is not a valid variable name is refused with an error mark.</summary>
    public class DataGridVariableTextBox : DataGridViewTextBoxCell
    {
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            var text = (formattedValue as string)?.Trim();
            if (!string.IsNullOrEmpty(text) && !WorkflowVariable.IsValidName(text))
            {
                ErrorText = $"'{text}' is not a valid variable name";
                return Value;
            }
            ErrorText = string.Empty;
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
