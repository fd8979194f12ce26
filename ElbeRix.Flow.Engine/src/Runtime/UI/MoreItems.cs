/*
 * Holds what a user enters in grids, calendars and image choices, and starts the subworkflows of a
 * step's sub-tasks. GetOutput turns each input item's state into a value. A grid gives all its
 * rows, or only the selected ones when RowSelection is set. An image choice gives one record, or a
 * table of records when MultiSelect is set. SubTask.StartNew and CheckListSubTask.StartCheckItem
 * fetch the workflow by the template's version and take its first user entry point. They then
 * resolve the template's variable mappings against a trinket space and create a new execution from
 * those values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>A grid of a user step: rows of cells the user may edit, add and delete.</summary>
    [Serializable]
    public class GridItem : InputItem
    {
        /// <summary>
        /// Each sequence argument is enumerated once into a new list, and a null sequence throws.
        /// Rows stays a mutable List, so rows can be added or removed after construction;
        /// ColumnNames is exposed read-only.
        /// </summary>
        public GridItem(string target, string prompt, IEnumerable<string> columnNames, IEnumerable<GridRow> rows, bool allowAdd, bool allowDelete, bool rowSelection, bool multipleRowSelection)
            : base(target, prompt, true)
        {
            ColumnNames = columnNames.ToList();
            Rows = rows.ToList();
            AllowAdd = allowAdd;
            AllowDelete = allowDelete;
            RowSelection = rowSelection;
            MultipleRowSelection = multipleRowSelection;
        }

        public IReadOnlyList<string> ColumnNames { get; }

        public List<GridRow> Rows { get; }

        public bool AllowAdd { get; }

        public bool AllowDelete { get; }

        public bool RowSelection { get; }

        public bool MultipleRowSelection { get; }

        /// <summary>
        /// Emptiness counts every row and ignores selection. With RowSelection set, three rows and
        /// none selected, the item is not empty, yet GetOutput gives a table with no rows.
        /// </summary>
        protected override bool IsEmpty => Rows.Count == 0;

        /// <summary>The rows (only the selected ones when rows are selected) as a table.</summary>
        public override Trinket GetOutput() => UiTables.FromRecords(ColumnNames, Rows.Where(r => !RowSelection || r.IsSelected).Select(r => r.ToRecord()));
    }

    /// <summary>
    /// The cell's IsSelected is the only mutable member. ImageSelectionItem reads it for both
    /// IsEmpty and GetOutput, so setting it is how a choice is recorded.
    /// </summary>
    [Serializable]
    public class ImageSelectionItemCell
    {
        public ImageSelectionItemCell(int index, string text, string imageSource, RecordTrinket record)
        {
            Index = index; Text = text; ImageSource = imageSource; Record = record;
        }

        public int Index { get; }
        public string Text { get; }
        public string ImageSource { get; }
        public RecordTrinket Record { get; }
        public bool IsSelected { get; set; }
    }

    /// <summary>A choice of images; the value is the record of the image chosen (a table of them with several).</summary>
    [Serializable]
    public class ImageSelectionItem : InputItem
    {
        public ImageSelectionItem(ImageSelectionItemTemplate template, string target, string prompt, bool multiSelect, IEnumerable<string> fieldNames, IEnumerable<ImageSelectionItemCell> cells)
            : base(target, prompt, true)
        {
            Template = template; MultiSelect = multiSelect; FieldNames = fieldNames.ToList(); Cells = cells.ToList();
        }

        public ImageSelectionItemTemplate Template { get; }
        public bool MultiSelect { get; }
        public IReadOnlyList<string> FieldNames { get; }
        public IReadOnlyList<ImageSelectionItemCell> Cells { get; }

        /// <summary>
        /// Empty means no cell is selected, even when Cells holds images.
        /// </summary>
        protected override bool IsEmpty => !Cells.Any(c => c.IsSelected);

        /// <summary>
        /// With MultiSelect, the output is a table of every selected record in FieldNames columns,
        /// and it may have zero rows. Otherwise it is the record of the first selected cell in
        /// Cells order, or RecordTrinket.Empty when none is selected. For example, with cells 0, 1
        /// and 2 and cells 1 and 2 selected, single-select gives cell 1's record.
        /// </summary>
        public override Trinket GetOutput() => MultiSelect
            ? UiTables.FromRecords(FieldNames, Cells.Where(c => c.IsSelected).Select(c => c.Record))
            : (Trinket)Cells.FirstOrDefault(c => c.IsSelected)?.Record ?? RecordTrinket.Empty;
    }

    /// <summary>A calendar: a grid whose rows are shown by date.</summary>
    [Serializable]
    public class CalendarItem : GridItem
    {
        /// <summary>
        /// All grid arguments pass straight to GridItem, so rows, selection and output behave as
        /// for a grid. Each date may be null.
        /// </summary>
        public CalendarItem(string target, string prompt, IEnumerable<string> columnNames, IEnumerable<GridRow> rows, bool allowAdd, bool allowDelete, bool rowSelection, bool multipleRowSelection,
            DateTime? startDate, DateTime? endDate, DateTime? selectedDate)
            : base(target, prompt, columnNames, rows, allowAdd, allowDelete, rowSelection, multipleRowSelection)
        {
            StartDate = startDate; EndDate = endDate; SelectedDate = selectedDate;
        }

        public DateTime? StartDate { get; }
        public DateTime? EndDate { get; }
        /// <summary>
        /// SelectedDate is the only date that can change after construction; StartDate and EndDate
        /// are fixed.
        /// </summary>
        public DateTime? SelectedDate { get; set; }
    }

    /// <summary>A text with a title shown on a sub-task.</summary>
    [Serializable]
    public class Blurb
    {
        public Blurb(string title, string value) { Title = title; Value = value; }

        public string Title { get; }
        public string Value { get; }
    }

    /// <summary>
    /// A sub-task of a user step: a subworkflow the user starts from the step; what it returns is added to the target table.
    /// </summary>
    [Serializable]
    public class SubTask
    {
        /// <summary>
        /// Pills is copied into a new list, while StartValues is kept as the given dictionary.
        /// </summary>
        public SubTask(SubTaskTemplate template, string title, IEnumerable<string> pills, TrinketDictionary startValues)
        {
            Template = template; Title = title; Pills = pills.ToList(); StartValues = startValues;
        }

        public SubTaskTemplate Template { get; }
        public string Title { get; }
        public IReadOnlyList<string> Pills { get; }
        public TrinketDictionary StartValues { get; }
        /// <summary>
        /// WorkflowVersion is read from Template on every access.
        /// </summary>
        public Guid WorkflowVersion => Template.VersionIdentifier;

        /// <summary>Starts the subworkflow with the mapped start values (and <paramref name="trinkets"/> for the mappings).</summary>
        public async Task<UserWorkflowExecution> StartNew(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator, ITrinketSpace trinkets)
        {
            var workflow = await workflowSupplier.SupplyWorkflowAsync(WorkflowVersion).ConfigureAwait(false);
            // First throws InvalidOperationException when the workflow has no user entry point.
            var entry = workflow.EntryPoints.OfType<Model.UserEntryPoint>().First();
            var values = await Step.StepVariableMappings.Resolve(Template.VariableMappings, trinkets).ConfigureAwait(false);
            // Each call asks contextCreator for a new execution identity, so every start is a
            // separate execution.
            return await UserWorkflowExecution.Create(entry, contextCreator, contextCreator.CreateUniqueExecutionIdentity(), workflowSupplier, null, values).ConfigureAwait(false);
        }
    }

    /// <summary>A row of a check list (an errand) the user works on through the sub-task's subworkflow.</summary>
    [Serializable]
    public class CheckListSubTaskErrand
    {
        public CheckListSubTaskErrand(int index, string text, RecordTrinket record, IEnumerable<Blurb> blurbs)
        {
            Index = index; Text = text; Record = record; Blurbs = blurbs.ToList();
        }

        public int Index { get; }
        public string Text { get; }
        public RecordTrinket Record { get; }
        public IReadOnlyList<Blurb> Blurbs { get; }
    }

    [Serializable]
    public class CheckListSubTask : SubTask
    {
        public CheckListSubTask(CheckListSubTaskTemplate template, string title, IEnumerable<string> pills, TrinketDictionary startValues, IEnumerable<CheckListSubTaskErrand> errands)
            : base(template, title, pills, startValues)
        {
            Errands = errands.ToList();
        }

        public IReadOnlyList<CheckListSubTaskErrand> Errands { get; }

        /// <summary>Starts the subworkflow for one errand: its row is the start value under the template's current row name.</summary>
        public async Task<UserWorkflowExecution> StartCheckItem(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator, ITrinketSpace trinkets, CheckListSubTaskErrand errand,
            bool preventUserGoBack, bool preventUserToPause)
        {
            // The cast holds because the constructor only accepts a CheckListSubTaskTemplate.
            var template = (CheckListSubTaskTemplate)Template;
            // With no errand or no current row name, the mappings see trinkets unchanged.
            // Otherwise a one-entry dictionary, holding the row name mapped to errand.Record, is
            // listed first and joined with trinkets.
            var space = errand == null || string.IsNullOrEmpty(template.CurrentRowName)
                ? trinkets
                : new JoinedTrinketSpace(new[] { new TrinketDictionary(template.CurrentRowName, errand.Record), trinkets });
            var workflow = await workflowSupplier.SupplyWorkflowAsync(WorkflowVersion).ConfigureAwait(false);
            // Both flags are set on the supplied workflow before its entry point is taken and the
            // execution is created.
            workflow.PreventUserGoBack = preventUserGoBack;
            workflow.PreventUserToPause = preventUserToPause;
            var entry = workflow.EntryPoints.OfType<Model.UserEntryPoint>().First();
            // Mappings resolve against the joined space rather than trinkets, so they can refer to
            // the errand row by the current row name.
            var values = await Step.StepVariableMappings.Resolve(Template.VariableMappings, space).ConfigureAwait(false);
            return await UserWorkflowExecution.Create(entry, contextCreator, contextCreator.CreateUniqueExecutionIdentity(), workflowSupplier, null, values).ConfigureAwait(false);
        }
    }

    /// <summary>The sub-tasks of a user step.</summary>
    [Serializable]
    public class SubTaskListItem : InteractionItem
    {
        /// <summary>
        /// The sub-task sequence is enumerated once into a new list.
        /// </summary>
        public SubTaskListItem(IEnumerable<SubTask> subTasks) { SubTasks = subTasks.ToList(); }

        public IReadOnlyList<SubTask> SubTasks { get; }
    }
}
