/*
 * Serializable column and grid templates that turn records into grid rows at runtime. Each column
 * template builds one cell from a row record. It takes the value of its source field, or else
 * resolves a default, expression or value-list template against the row's trinket space.
 * GridItemTemplate reads the records of its Source, orders the columns by WriteOrder and builds
 * each row's cells in that order. After each cell it joins the cell's value into the row space
 * under the column name, so a later column's templates can read an earlier column's value.
 * CreateItem wraps the prompt, the column names and these rows in a GridItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    /// <summary>A column of a grid as designed.</summary>
    [Serializable]
    public abstract class GridColumnTemplate
    {
        /// <param name="size">The column width (the designer's size enum; kept by name).</param>
        /// <param name="sizeMode">How text fits the column (the designer's enum; kept by name).</param>
        protected GridColumnTemplate(Guid identity, string name, LocalizedTemplateString title, VariableUsage source, Enum size, Enum sizeMode, bool visible, string cellColor,
            bool isEditable, bool editableForNew, bool matchWhenScanningBarcode, ReloadMergeStrategy reloadStrategy)
        {
            // A null title becomes LocalizedTemplateString.Empty, so callers never get a null
            // Title; a null size or size mode stays null rather than becoming an empty name.
            Identity = identity; Name = name; Title = title ?? LocalizedTemplateString.Empty; Source = source; Size = size?.ToString(); SizeMode = sizeMode?.ToString(); Visible = visible;
            CellColor = cellColor; IsEditable = isEditable; EditableForNew = editableForNew; MatchWhenScanningBarcode = matchWhenScanningBarcode; ReloadStrategy = reloadStrategy;
        }

        public Guid Identity { get; }
        public string Name { get; }
        public LocalizedTemplateString Title { get; }
        public VariableUsage Source { get; }
        public string Size { get; }
        public string SizeMode { get; }
        public bool Visible { get; }
        public string CellColor { get; }
        public bool IsEditable { get; }
        public bool EditableForNew { get; }
        public bool MatchWhenScanningBarcode { get; }
        public ReloadMergeStrategy ReloadStrategy { get; }

        /// <summary>The value of the column's source field in <paramref name="row"/>, or null.</summary>
        protected Trinket SourceValue(RecordTrinket row) =>
            row != null && Source != null && row.TryGetValue(Source.Path.Last(), out var value) ? value : null;

        /// <summary>
        /// CreateRows calls this entry point for every column. It resolves the cell color template
        /// once against the row space and hands the result to the subclass overload. A null or
        /// empty CellColor skips resolving and passes null.
        /// </summary>
        internal async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, IExecutionContext context)
        {
            var color = string.IsNullOrEmpty(CellColor) ? null : await new TemplateString(CellColor).ResolveToString(rowSpace, false).ConfigureAwait(false);
            return await CreateCell(gridRow, row, rowSpace, color, context).ConfigureAwait(false);
        }

        /// <summary>
        /// Overrides receive the color already resolved and build only the typed cell.
        /// </summary>
        protected abstract Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context);

        /// <summary>
        /// IsEditable makes the cell editable on every row, while EditableForNew applies only to
        /// new rows. For example, IsEditable false and EditableForNew true give an editable cell on
        /// a new row and a read-only one on an existing row.
        /// </summary>
        protected bool Editable(GridRow row) => IsEditable || (row.IsNew && EditableForNew);
    }

    [Serializable]
    public class TextColumnTemplate : GridColumnTemplate
    {
        public TextColumnTemplate(Guid identity, string name, LocalizedTemplateString title, bool isEditable, VariableUsage source, string defaultValue, Enum size, bool visible, bool editableForNew,
            Enum sizeMode, string cellColor, bool matchWhenScanningBarcode, ReloadMergeStrategy reloadStrategy)
            : base(identity, name, title, source, size, sizeMode, visible, cellColor, isEditable, editableForNew, matchWhenScanningBarcode, reloadStrategy)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; }

        protected override async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context)
        {
            // The value falls back to the default template when there is no row, no Source or no
            // matching field. An empty default gives an empty string, so the text cell gets a
            // string, never null.
            var value = SourceValue(row)?.ToString() ?? (string.IsNullOrEmpty(DefaultValue) ? string.Empty : await new TemplateString(DefaultValue).ResolveToString(rowSpace, false).ConfigureAwait(false));
            return new TextCell(gridRow, Name, Editable(gridRow), cellColor, value);
        }
    }

    [Serializable]
    public class NumericColumnTemplate : GridColumnTemplate
    {
        public NumericColumnTemplate(Guid identity, string name, LocalizedTemplateString title, bool isEditable, VariableUsage source, string defaultValue, Enum size, string formatString, bool visible,
            bool editableForNew, Enum sizeMode, string cellColor, bool matchWhenScanningBarcode, ReloadMergeStrategy reloadStrategy)
            : base(identity, name, title, source, size, sizeMode, visible, cellColor, isEditable, editableForNew, matchWhenScanningBarcode, reloadStrategy)
        {
            DefaultValue = defaultValue; FormatString = formatString;
        }

        public string DefaultValue { get; }
        public string FormatString { get; }

        protected override async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context)
        {
            // Unlike the text column, the default resolves to a trinket rather than a string, so
            // the numeric conversion below can work on its type.
            var value = SourceValue(row) ?? (string.IsNullOrEmpty(DefaultValue) ? null : await new TemplateString(DefaultValue).ResolveToTrinket(rowSpace).ConfigureAwait(false));
            // A value that cannot convert to a number gives a null number rather than an
            // exception; so does a missing value with no default.
            var number = value != null && TrinketConvert.CanConvert<NumericTrinket>(value) ? value.ConvertToNumericTrinket().Value : null;
            return new NumericCell(gridRow, Name, Editable(gridRow), cellColor, number, FormatString);
        }
    }

    [Serializable]
    public class CheckboxColumnTemplate : GridColumnTemplate
    {
        public CheckboxColumnTemplate(Guid identity, string name, LocalizedTemplateString title, bool isEditable, VariableUsage source, string defaultValue, Enum size, bool editableForNew, Enum sizeMode,
            string cellColor, ReloadMergeStrategy reloadStrategy)
            : base(identity, name, title, source, size, sizeMode, true, cellColor, isEditable, editableForNew, false, reloadStrategy)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; }

        protected override async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context)
        {
            var value = SourceValue(row) ?? (string.IsNullOrEmpty(DefaultValue) ? null : await new TemplateString(DefaultValue).ResolveToTrinket(rowSpace).ConfigureAwait(false));
            // A missing value, or one that cannot convert to a boolean, leaves the box unchecked
            // (false).
            return new CheckboxCell(gridRow, Name, Editable(gridRow), cellColor, value != null && TrinketConvert.CanConvert<BooleanTrinket>(value) && value.ConvertToBooleanTrinket().Value);
        }
    }

    /// <summary>A column computed from the other columns of the row.</summary>
    [Serializable]
    public class ComputedColumnTemplate : GridColumnTemplate
    {
        public ComputedColumnTemplate(Guid identity, string name, LocalizedTemplateString title, string valueExpression, IEnumerable<Guid> dependencies, Enum size, bool visible, Enum sizeMode,
            string cellColor, bool matchWhenScanningBarcode)
            : base(identity, name, title, null, size, sizeMode, visible, cellColor, false, false, matchWhenScanningBarcode, ReloadMergeStrategy.DiscardChanges)
        {
            ValueExpression = valueExpression; Dependencies = (dependencies ?? Enumerable.Empty<Guid>()).ToList();
        }

        public string ValueExpression { get; }
        public IReadOnlyList<Guid> Dependencies { get; }

        /// <summary>
        /// The rowSpace passed in by CreateRows already holds the values of the columns built
        /// before this one, so the expression can use them. An empty expression gives a null value.
        /// </summary>
        protected override async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context) =>
            new ComputedCell(gridRow, Name, cellColor, string.IsNullOrEmpty(ValueExpression) ? null : await new TemplateString(ValueExpression).ResolveToString(rowSpace, false).ConfigureAwait(false));
    }

    /// <summary>A column whose value is chosen from a list (a table computed by a template).</summary>
    [Serializable]
    public class ValueListColumnTemplate : GridColumnTemplate
    {
        public ValueListColumnTemplate(Guid identity, string name, LocalizedTemplateString title, string valueListTemplateString, string labelTemplateString, TemplateString valueTemplateString,
            bool valueReference, VariableUsage source, IEnumerable<Guid> dependencies, Enum size, bool editableForNew, Enum sizeMode, string cellColor, bool matchWhenScanningBarcode,
            ReloadMergeStrategy reloadStrategy)
            : base(identity, name, title, source, size, sizeMode, true, cellColor, true, editableForNew, matchWhenScanningBarcode, reloadStrategy)
        {
            ValueListTemplateString = valueListTemplateString; LabelTemplateString = labelTemplateString; ValueTemplateString = valueTemplateString; ValueReference = valueReference;
            Dependencies = (dependencies ?? Enumerable.Empty<Guid>()).ToList();
        }

        public string ValueListTemplateString { get; }
        public string LabelTemplateString { get; }
        public TemplateString ValueTemplateString { get; }
        public bool ValueReference { get; }
        public IReadOnlyList<Guid> Dependencies { get; }

        protected override async Task<GridCell> CreateCell(GridRow gridRow, RecordTrinket row, ITrinketSpace rowSpace, string cellColor, IExecutionContext context)
        {
            var entries = new List<ValueListEntry>();
            // A result that is not a table becomes null through the as cast, and the cell then
            // gets an empty entry list; so does an empty template.
            var list = string.IsNullOrEmpty(ValueListTemplateString) ? null : await new TemplateString(ValueListTemplateString).ResolveToTrinket(rowSpace).ConfigureAwait(false) as TableTrinket;
            foreach (var record in list == null ? new List<RecordTrinket>() : await list.ToRecords().ConfigureAwait(false))
            {
                // Each entry's templates resolve in a space that joins the list record's fields
                // with the row space, record space first.
                var space = new JoinedTrinketSpace(new ITrinketSpace[] { new RecordTrinketSpace(record), rowSpace });
                // Without a label template, the label is the record's own ToString.
                var label = string.IsNullOrEmpty(LabelTemplateString) ? record.ToString() : await new TemplateString(LabelTemplateString).ResolveToString(space, false).ConfigureAwait(false);
                // The stored value is the record itself unless ValueReference is set and a value
                // template exists; only then is it that template's result.
                var value = ValueReference && ValueTemplateString != null ? await ValueTemplateString.ResolveToTrinket(space).ConfigureAwait(false) : record;
                entries.Add(new ValueListEntry(label, value));
            }
            var current = SourceValue(row);
            // An entry is selected if its value equals the row's source value or has the same
            // text. For example, a source value 5 matches an entry whose value prints as "5". No
            // source value, or no match, leaves nothing selected; with several matches the first
            // entry wins.
            var selected = current == null ? null : entries.FirstOrDefault(e => Equals(e.Value, current) || e.Value?.ToString() == current.ToString());
            return new ValueListCell(gridRow, Name, Editable(gridRow), cellColor, entries, selected);
        }
    }

    /// <summary>A grid of a user step: a row per record of the source, a cell per column.</summary>
    [Serializable]
    public class GridItemTemplate : InputItemTemplate
    {
        public GridItemTemplate(string target, LocalizedTemplateString prompt, VariableUsage source, GridColumnTemplate[] columns, IEnumerable<Guid> writeOrder,
            IEnumerable<string> keeperVariablesForCalculation, IEnumerable<string> keeperVariablesForReadBack, bool allowAdd, bool allowDelete, bool useChangeTracking, bool rowSelection,
            bool multipleRowSelection, bool singleRowCompleteStepOnSelection, TemplateString itemStyle, GridRowHeight rowHeight, ReloadMergeStrategy reloadStrategy, string mergeIdentifierColumn)
            : base(target, prompt, reloadStrategy)
        {
            // Every null collection becomes an empty list, and each input is copied with ToList,
            // so later changes to the caller's sequences do not reach the template.
            Source = source; Columns = (columns ?? new GridColumnTemplate[0]).ToList(); WriteOrder = (writeOrder ?? Enumerable.Empty<Guid>()).ToList();
            KeeperVariablesForCalculation = (keeperVariablesForCalculation ?? Enumerable.Empty<string>()).ToList(); KeeperVariablesForReadBack = (keeperVariablesForReadBack ?? Enumerable.Empty<string>()).ToList();
            AllowAdd = allowAdd; AllowDelete = allowDelete; UseChangeTracking = useChangeTracking; RowSelection = rowSelection; MultipleRowSelection = multipleRowSelection;
            // A null item style becomes TemplateString.Empty, so Resolve.Text always gets a
            // template.
            SingleRowCompleteStepOnSelection = singleRowCompleteStepOnSelection; ItemStyle = itemStyle ?? TemplateString.Empty; RowHeight = rowHeight; MergeIdentifierColumn = mergeIdentifierColumn;
        }

        public VariableUsage Source { get; }
        public IReadOnlyList<GridColumnTemplate> Columns { get; }
        public IReadOnlyList<Guid> WriteOrder { get; }
        public IReadOnlyList<string> KeeperVariablesForCalculation { get; }
        public IReadOnlyList<string> KeeperVariablesForReadBack { get; }
        public bool AllowAdd { get; }
        public bool AllowDelete { get; }
        public bool UseChangeTracking { get; }
        public bool RowSelection { get; }
        public bool MultipleRowSelection { get; }
        public bool SingleRowCompleteStepOnSelection { get; }
        public TemplateString ItemStyle { get; }
        public GridRowHeight RowHeight { get; }
        public string MergeIdentifierColumn { get; }

        /// <summary>The rows of the grid, the cells of each row in write order (a computed column sees the columns before it).</summary>
        protected async Task<List<GridRow>> CreateRows(ITrinketSpace trinkets, IExecutionContext context)
        {
            // Columns named in WriteOrder come first, in that order, and ids with no matching
            // column are dropped. The remaining columns follow in declared order. For example,
            // Columns A, B, C with WriteOrder [C, X] give C, A, B.
            var ordered = WriteOrder.Select(id => Columns.FirstOrDefault(c => c.Identity == id)).Where(c => c != null).Concat(Columns.Where(c => !WriteOrder.Contains(c.Identity))).ToList();
            var rows = new List<GridRow>();
            foreach (var record in await Resolve.Rows(Source, trinkets).ConfigureAwait(false))
            {
                // Each record gets its own space, built from the record and the outer trinkets, so
                // the row style and the cells resolve per row.
                var space = Resolve.RowSpace(record, trinkets);
                var row = new GridRow(await Resolve.Text(ItemStyle, space).ConfigureAwait(false), false);
                foreach (var column in ordered)
                {
                    // The internal overload resolves the cell color before the column builds its
                    // typed cell.
                    var cell = await column.CreateCell(row, record, space, context).ConfigureAwait(false);
                    row.Cells.Add(cell);
                    // Each step wraps the previous space in a new one that also holds this
                    // column's name and cell value. With the order Qty, Total, the Total column's
                    // templates can read Qty, but Qty's cannot read Total.
                    space = new JoinedTrinketSpace(new[] { new TrinketDictionary(column.Name, cell.GetValue()), space });
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// The item's column list is the column names followed by the read-back keeper variables,
        /// with duplicates removed by Distinct. The rows are built again each time the item is
        /// created.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new GridItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), Columns.Select(c => c.Name).Concat(KeeperVariablesForReadBack).Distinct(),
                await CreateRows(trinkets, context).ConfigureAwait(false), AllowAdd, AllowDelete, RowSelection, MultipleRowSelection);
    }
}
