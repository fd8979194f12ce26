using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.CalendarView
{
    /// <summary>
    /// Instruction for calendar view
    /// </summary>
    [Serializable]
    [FriendlyName("Calendar")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/calendar")]
    public class Calendar : GridInstruction
    {
        /// <summary>
        /// These names must stay equal to the literal "selectedDay" used in the attributes on
        /// BlockedDaysExpression and ReadOnlyDate, and to the names filtered out in
        /// GetVariableNamesForTemplateString.
        /// </summary>
        private const string SELECTED_DAY_VARIABLE = "selectedDay";
        private const string DAY_ENTRIES_VARIABLE = "dayEntries";

        /// <summary>
        /// Any special variables in Column blurbs, etc.
        /// </summary>
        [NonSerialized]
        private List<string> cachedSpecialVariableNames;

        /// <summary>
        /// Template to define the appearance of all the days (underlining, starring, color matching, etc)
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Style")]
        [SpecialVariable(SELECTED_DAY_VARIABLE)]
        [HasDataSetReference(DAY_ENTRIES_VARIABLE, "Target")]
        [FriendlyName("Underlining Expression")]
        public string UnderliningExpression { get; set; }

        /// <summary>
        /// Template to define the appearance of all the days (underlining, starring, color matching, etc)
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Style")]
        [SpecialVariable(SELECTED_DAY_VARIABLE)]
        [HasDataSetReference(DAY_ENTRIES_VARIABLE, "Target")]
        [FriendlyName("Starring Expression")]
        public string StarringExpression { get; set; }

        /// <summary>
        /// Variable that defines the start of the calendar
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Calendar Start")]
        public string StartDate { get; set; }

        /// <summary>
        /// Variable that defines the end of the calendar
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Calendar End")]
        public string EndDate { get; set; }
        
        /// <summary>
        /// Calendar specific: Days that the calendar is blocked from
        /// going to (in addition to those before/after start/end date)
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Configuration")]
        [SpecialVariable("selectedDay")]
        [FriendlyName("Unavailable Days")]
        public string BlockedDaysExpression { get; set; }

        /// <summary>
        /// Calendar specific: What day to select
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Selected Date")]
        public string SelectedDate { get; set; }

        /// <summary>
        /// Calendar specific: What days for which the user should not be able to change
        /// the value, but still be able to select the date. Row needs to be found inside the chosen source
        /// in order for this to work.
        /// </summary>
        [EditAsTemplateString]
        [UnlocalizedCategory("Configuration")]
        [SpecialVariable("selectedDay")]
        [FriendlyName("Read-Only Days")]
        public string ReadOnlyDate { get; set; }
        
        /// <summary>
        /// Text for the row marked with any configured StarringExpression
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Large Item Text")]
        [GridColumns]
        public DesignerLocalizedString LargeText { get; set; }
        
        /// <summary>
        /// Text for the row marked with any configured UnderliningExpression
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Small Item Text")]
        [GridColumns]
        public DesignerLocalizedString SmallText { get; set; }
        
        /// <summary>
        /// Blurb shown underneath the grid, Expression is the number of connected elements matching
        /// the specified pool, and Title is the title displayed with the blurb. %n is replaced with
        /// the new line markup.
        /// </summary>
        [UnlocalizedCategory("Blurbs")]
        [SpecialVariable(SELECTED_DAY_VARIABLE)]
        [HasDataSetReference(DAY_ENTRIES_VARIABLE, "Target")]
        [FriendlyName("Blurbs")]
        public List<SubTaskItemBlurb> Blurbs { get; set; }

        /// <summary>
        /// We cache inside the object to avoid constantly creating new grid column objects
        /// when calling the GetSpecialVariables-method. Currently, the grid object is constructed
        /// on demand based on the columns matching the output names. Calendar is unlease to do this since since
        /// GetVariableNamesForProperty needs to run async.
        /// </summary>
        internal List<string> CachedSpecialVariableNames
        {
            // The backing field is not serialized, so after deserialization this is null until
            // problems are found again.
            get { return cachedSpecialVariableNames; }
            private set { cachedSpecialVariableNames = value; }
        }

        /// <summary>
        /// Finds any problems for the configuration of the Calendar.
        /// </summary>
        /// <param name="variableSpace">variable space for the equipment diagram step</param>
        /// <param name="parent">parent to use for any errors found</param>
        /// <returns>list of any problems</returns>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // Row members are chained in front of the step's variables, so a source column shadows
            // an outer variable with the same name when the item texts are checked.
            var rowSpace = new ChainedVariableSpace(CreateSourceRowSpace(variableSpace), variableSpace);
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(LargeText, rowSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(LargeText));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(SmallText, rowSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(SmallText));
            
            // selectedDay and dayEntries only exist while the style, blocked-day and read-only
            // expressions are checked. StartDate, EndDate and SelectedDate are checked against the
            // plain space, so a reference to either name there is reported.
            var selectedDayVariable = new SimpleVariable(SELECTED_DAY_VARIABLE);
            var gridVariable = GetGridVariable();
            var calendarConfigVariableSpace = new ChainedVariableSpace(
                new WorkflowVariableCollection(selectedDayVariable, gridVariable), variableSpace);
            
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(
                               TemplateString.Parse(UnderliningExpression), calendarConfigVariableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(UnderliningExpression));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(
                               TemplateString.Parse(StarringExpression), calendarConfigVariableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(StarringExpression));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(
                               TemplateString.Parse(BlockedDaysExpression), calendarConfigVariableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(BlockedDaysExpression));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(
                               TemplateString.Parse(ReadOnlyDate), calendarConfigVariableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(ReadOnlyDate));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(StartDate),
                               variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(StartDate));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(EndDate),
                               variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(EndDate));
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(
                               TemplateString.Parse(SelectedDate), variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(SelectedDate));

            // Each blurb is checked separately, but every problem is filed under Blurbs and not
            // under the single blurb.
            foreach (var blurb in Blurbs ?? Enumerable.Empty<SubTaskItemBlurb>())
            {
                await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(blurb.Value,
                                   calendarConfigVariableSpace, parent))
                    yield return problem.ToInstructionProblem(this, nameof(Blurbs));
            }

            // The first column supplies the date of each entry. An empty Columns list also gives
            // null here and raises the blocker.
            if (Columns.FirstOrDefault()?.SourceColumn == null)
            {
                yield return WorkflowProblem.Blocker("No source column for calendar date selected", parent)
                    .ToInstructionProblem(this, nameof(Columns));
            }

            // Base grid problems come after the calendar's own problems and before the cache
            // refresh.
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
                yield return problem;
            
            // The cache is only refreshed here, after every problem has been yielded, so a caller
            // that stops enumerating early keeps the previous list. It stays null until one run
            // has finished.
            CachedSpecialVariableNames = await GetVariableNames(variableSpace).ToListAsync();
        }

        /// <summary>
        /// This must build the same variable spaces as FindProblemsAsync, or the cached names and
        /// the reported problems will disagree.
        /// </summary>
        private async IAsyncEnumerable<string> GetVariableNames(IVariableSpace variableSpace)
        {
            var selectedDayVariable = new SimpleVariable(SELECTED_DAY_VARIABLE);
            var gridVariable = GetGridVariable();
            var calendarConfigVariableSpace = new ChainedVariableSpace(
                new WorkflowVariableCollection(selectedDayVariable, gridVariable), variableSpace);
            
            var calendarConfigVariables = new List<string>();
            calendarConfigVariables.AddRange(
                await GetVariableNamesForProperty("UnderliningExpression", calendarConfigVariableSpace));
            calendarConfigVariables.AddRange(
                await GetVariableNamesForProperty("StarringExpression", calendarConfigVariableSpace));
            calendarConfigVariables.AddRange(
                await GetVariableNamesForProperty("BlockedDaysExpression", calendarConfigVariableSpace));
            calendarConfigVariables.AddRange(
                await GetVariableNamesForProperty("ReadOnlyDate", calendarConfigVariableSpace));

            IEnumerable<string> calendarRowVariables = Enumerable.Empty<string>();
            // Row texts and blurbs are only collected when the source resolves to a table.
            // Otherwise LargeText, SmallText and Blurbs add no names.
            if (SourceOrNull != null && variableSpace.CanResolve(SourceOrNull))
            {
                // The row member names feed both the row space below and the filter that removes
                // them from the result.
                calendarRowVariables = variableSpace.Resolve<TableVariable>(SourceOrNull).Members.Keys;
                var calendarRowSpace = new ChainedVariableSpace(new WorkflowVariableCollection(calendarRowVariables),
                    variableSpace);

                calendarConfigVariables.AddRange(
                    await GetVariableNamesForProperty("LargeText", calendarRowSpace));
                calendarConfigVariables.AddRange(
                    await GetVariableNamesForProperty("SmallText", calendarRowSpace));
                
                // Blurbs use the calendar space and not the row space, matching how
                // FindProblemsAsync checks them. Both Title and Value are scanned.
                foreach (var blurb in Blurbs ?? Enumerable.Empty<SubTaskItemBlurb>())
                {
                    calendarConfigVariables.AddRange(
                        await GetVariableNamesForProperty("Blurbs", calendarConfigVariableSpace, blurb.Title));
                    calendarConfigVariables.AddRange(
                        await GetVariableNamesForProperty("Blurbs", calendarConfigVariableSpace, blurb.Value));
                }
            }

            // Names of the source row members are dropped so only outer variables are reported,
            // and a name found in several properties is listed once. With row members {Date,
            // Hours} and collected names {Hours, Project, Project}, the result is {Project}.
            var dedupedVariableNames = calendarConfigVariables
                .Where(v => !calendarRowVariables.Contains(v))
                .Distinct()
                .ToAsyncEnumerable();

            await foreach (var variableName in dedupedVariableNames)
                yield return variableName;
        }

        private Task<IEnumerable<string>> GetVariableNamesForProperty(string propertyName,
            IVariableSpace variableSpace)
        {
            // The property is looked up by its name string, so renaming a property without
            // changing the string passed in makes GetProperty return null and this line throws.
            var value = GetType().GetProperty(propertyName)!.GetValue(this);
            // Every language variant of a localized text is scanned, and the names from all of
            // them are flattened into one sequence.
            if (value is DesignerLocalizedString localizedValue)
            {
                return localizedValue.Strings.SelectManyAsync(s =>
                    GetVariableNamesForTemplateString(s.Text, variableSpace));
            }

            return GetVariableNamesForTemplateString((string)value, variableSpace);
        }
        
        private Task<IEnumerable<string>> GetVariableNamesForProperty(string propertyName,
            IVariableSpace variableSpace, DesignerLocalizedString? value)
        {
            // A value passed in takes precedence over the property's own value. The property value
            // is only read as a string when no value is given.
            var valueObject = GetType().GetProperty(propertyName)!.GetValue(this);
            if (value != null)
            {
                return value.Strings.SelectManyAsync(s =>
                    GetVariableNamesForTemplateString(s.Text, variableSpace));
            }

            return GetVariableNamesForTemplateString(valueObject as string, variableSpace);
        }
        
        private async Task<IEnumerable<string>> GetVariableNamesForTemplateString(string templateString,
            IVariableSpace specialVariableSpace)
        {
            var templateStringObject = new TemplateString(templateString);
            var resolvedVariables = await templateStringObject.TryGetResolvedVariablesOrEmpty(specialVariableSpace);
            // selectedDay and dayEntries are supplied by the calendar itself, so they are never
            // reported as variables the step needs.
            return resolvedVariables
                .Where(v => v.Name != SELECTED_DAY_VARIABLE && v.Name != DAY_ENTRIES_VARIABLE)
                .Select(v => v.Name);
        }

        /// <summary>
        /// Constructs a grid object containing any required combinations for the calendar instruction.
        /// This method is code duplicated in environment/flow-client/src/flow webclient/flow.stepComponents.html.js
        /// and should be kept in sync with that object.
        /// </summary>
        /// <returns>grid variable</returns>
        private TableVariable GetGridVariable()
        {
            // Columns with no output name are skipped and repeated names collapse. Output names
            // "Hours", "", "Hours" and "Note" give dayEntries the members Hours and Note.
            var variableNames = Columns
                .Where(column => !string.IsNullOrEmpty(column.OutputName))
                .Select(column => column.OutputName).Distinct();
            return new TableVariable(DAY_ENTRIES_VARIABLE, variableNames);
        }
    }
}
