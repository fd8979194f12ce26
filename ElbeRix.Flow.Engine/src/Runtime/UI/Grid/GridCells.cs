/*
 * Models a grid as rows that hold typed cells. Each cell keeps its own editable value, changes it
 * through a SetValue method that completes at once, and turns it into a Trinket through GetValue.
 * GridRow.ToRecord uses GetValue to gather a row into a record keyed by column name. Text,
 * numeric, checkbox, computed and value-list cells differ only in how they store, show and convert
 * that value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    /// <summary>A row of a grid: its cells by column name and its style.</summary>
    [Serializable]
    public class GridRow
    {
        public GridRow(string style, bool isNew)
        {
            Style = style;
            IsNew = isNew;
        }

        public string Style { get; }

        public bool IsNew { get; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Starts empty and is filled through the list itself; the order of cells here is the order
        /// ToRecord uses.
        /// </summary>
        public List<GridCell> Cells { get; } = new List<GridCell>();

        /// <summary>
        /// Looks up by position in Cells, not by column name.
        /// </summary>
        public GridCell this[int index] => Cells[index];

        /// <summary>The row as a record of its cells' values.</summary>
        public RecordTrinket ToRecord() => new RecordTrinket(Cells.Select(c => new KeyValuePair<string, Trinket>(c.ColumnName, c.GetValue())));
    }

    /// <summary>A cell of a grid.</summary>
    [Serializable]
    public abstract class GridCell
    {
        protected GridCell(GridRow row, string columnName, bool isEditable, string cellColor)
        {
            Row = row;
            ColumnName = columnName;
            IsEditable = isEditable;
            CellColor = cellColor;
        }

        public GridRow Row { get; }

        public string ColumnName { get; }

        public bool IsEditable { get; }

        /// <summary>The colour of the cell (a colour name or #rrggbb), or null for the row's style.</summary>
        public string CellColor { get; }

        public abstract Trinket GetValue();

        /// <summary>
        /// Returns null when GetValue returns null, rather than an empty string.
        /// </summary>
        public override string ToString() => GetValue()?.ToString();
    }

    [Serializable]
    public class TextCell : GridCell
    {
        /// <summary>
        /// A null value is stored as an empty string, both here and in SetValue, so Value is never
        /// null.
        /// </summary>
        public TextCell(GridRow row, string columnName, bool isEditable, string cellColor, string value) : base(row, columnName, isEditable, cellColor) { Value = value ?? string.Empty; }

        public string Value { get; private set; }

        /// <summary>
        /// Sets the value at once and returns an already completed task.
        /// </summary>
        public Task SetValue(string value)
        {
            Value = value ?? string.Empty;
            return Task.CompletedTask;
        }

        public override Trinket GetValue() => StringTrinket.Create(Value);
    }

    [Serializable]
    public class NumericCell : GridCell
    {
        public NumericCell(GridRow row, string columnName, bool isEditable, string cellColor, decimal? value, string formatString) : base(row, columnName, isEditable, cellColor)
        {
            Value = value;
            FormatString = formatString;
        }

        public decimal? Value { get; private set; }

        public string FormatString { get; }

        /// <summary>
        /// Without a format string, up to twelve decimal places are shown and trailing zeros are
        /// dropped, in the current culture: 1.50 shows as "1.5", or "1,5" where the comma is the
        /// decimal separator. A null value shows as an empty string.
        /// </summary>
        public string DisplayValue => Value?.ToString(string.IsNullOrEmpty(FormatString) ? "0.############" : FormatString, CultureInfo.CurrentCulture) ?? string.Empty;

        public Task SetValue(decimal? value)
        {
            Value = value;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A cleared number is passed on as an empty string value, not as zero.
        /// </summary>
        public override Trinket GetValue() => Value.HasValue ? NumericTrinket.Create(Value.Value) : StringTrinket.Empty;
    }

    [Serializable]
    public class CheckboxCell : GridCell
    {
        public CheckboxCell(GridRow row, string columnName, bool isEditable, string cellColor, bool value) : base(row, columnName, isEditable, cellColor) { Value = value; }

        public bool Value { get; private set; }

        public Task SetValue(bool value)
        {
            Value = value;
            return Task.CompletedTask;
        }

        public override Trinket GetValue() => BooleanTrinket.Get(Value);
    }

    /// <summary>A cell computed from the other cells of its row (null without an expression); it is never edited.</summary>
    [Serializable]
    public class ComputedCell : GridCell
    {
        /// <summary>
        /// Passes false for editability, so IsEditable is always false for computed cells.
        /// </summary>
        public ComputedCell(GridRow row, string columnName, string cellColor, string valueOrNull) : base(row, columnName, false, cellColor) { ValueOrNull = valueOrNull; }

        public string ValueOrNull { get; }

        public override Trinket GetValue() => StringTrinket.Create(ValueOrNull);
    }

    /// <summary>An entry of a value list: the text shown and the value written.</summary>
    [Serializable]
    public class ValueListEntry
    {
        public ValueListEntry(string displayText, Trinket value)
        {
            DisplayText = displayText;
            Value = value;
        }

        public string DisplayText { get; }

        public Trinket Value { get; }

        public override string ToString() => DisplayText;
    }

    [Serializable]
    public class ValueListCell : GridCell
    {
        public ValueListCell(GridRow row, string columnName, bool isEditable, string cellColor, IEnumerable<ValueListEntry> entries, ValueListEntry selected) : base(row, columnName, isEditable, cellColor)
        {
            // Copies the entries at construction, so later changes to the given sequence do not
            // reach the cell; a null sequence throws.
            Entries = entries.ToList();
            // The selected entry is stored as given, without checking that it is one of Entries.
            SelectedEntryOrNull = selected;
        }

        public IReadOnlyList<ValueListEntry> Entries { get; }

        public ValueListEntry SelectedEntryOrNull { get; private set; }

        public Task SetSelectedEntryOrNull(ValueListEntry entry)
        {
            SelectedEntryOrNull = entry;
            return Task.CompletedTask;
        }

        /// <summary>
        /// With no selection, the cell's value is an empty string value.
        /// </summary>
        public override Trinket GetValue() => SelectedEntryOrNull?.Value ?? StringTrinket.Empty;
    }
}
