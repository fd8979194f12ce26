/*
 * Describes a calendar shown in a user step: a grid whose rows are laid out by date, with date and
 * text expressions kept beside the grid settings of the base template. At runtime CreateItem
 * resolves the prompt, the rows and the start, end and selected dates against the current values.
 * It then builds a CalendarItem whose columns are the grid's column names plus the read-back
 * keeper variables. Date expressions that are missing, empty or do not convert to a date give no
 * date rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.CalendarView
{
    /// <summary>A calendar of a user step: a grid whose rows are shown by date, with marked and blocked days.</summary>
    [Serializable]
    public class CalendarItemTemplate : GridItemTemplate
    {
        /// <summary>
        /// Hands the grid settings to the base template with its own fixed values: false for the
        /// base's flag after multiple row selection, and medium row height. No caller can change
        /// these two for a calendar.
        /// </summary>
        public CalendarItemTemplate(TemplateString underliningExpression, TemplateString starringExpression, TemplateString startDate, TemplateString endDate, TemplateString blockedDaysExpression,
            TemplateString selectedDate, TemplateString readOnlyDate, LocalizedTemplateString largeText, LocalizedTemplateString smallText, IEnumerable<string> cachedSpecialVariableNames,
            string target, LocalizedTemplateString prompt, VariableUsage source, GridColumnTemplate[] columns, IEnumerable<Guid> writeOrder, IEnumerable<string> keeperVariablesForCalculation,
            IEnumerable<string> keeperVariablesForReadBack, IEnumerable<BlurbTemplate> blurbs, bool allowAdd, bool allowDelete, bool useChangeTracking, bool rowSelection, bool multipleRowSelection,
            TemplateString itemStyle, ReloadMergeStrategy reloadStrategy, string mergeIdentifierColumn)
            : base(target, prompt, source, columns, writeOrder, keeperVariablesForCalculation, keeperVariablesForReadBack, allowAdd, allowDelete, useChangeTracking, rowSelection,
                multipleRowSelection, false, itemStyle, GridRowHeight.Medium, reloadStrategy, mergeIdentifierColumn)
        {
            UnderliningExpression = underliningExpression; StarringExpression = starringExpression; StartDate = startDate; EndDate = endDate; BlockedDaysExpression = blockedDaysExpression;
            SelectedDate = selectedDate; ReadOnlyDate = readOnlyDate; LargeText = largeText; SmallText = smallText;
            // Null lists become empty lists, so the properties can be enumerated without null
            // checks.
            CachedSpecialVariableNames = (cachedSpecialVariableNames ?? Enumerable.Empty<string>()).ToList(); Blurbs = (blurbs ?? Enumerable.Empty<BlurbTemplate>()).ToList();
        }

        public TemplateString UnderliningExpression { get; }
        public TemplateString StarringExpression { get; }
        public TemplateString StartDate { get; }
        public TemplateString EndDate { get; }
        public TemplateString BlockedDaysExpression { get; }
        public TemplateString SelectedDate { get; }
        public TemplateString ReadOnlyDate { get; }
        public LocalizedTemplateString LargeText { get; }
        public LocalizedTemplateString SmallText { get; }
        public IReadOnlyList<string> CachedSpecialVariableNames { get; }
        public IReadOnlyList<BlurbTemplate> Blurbs { get; }

        /// <summary>
        /// Gives null for a missing or empty template and for a value that cannot convert to a
        /// date, so each calendar date is optional.
        /// </summary>
        private static async Task<DateTime?> Date(TemplateString template, ITrinketSpace trinkets)
        {
            if (template == null || template.IsEmpty)
            {
                return null;
            }
            var value = await template.ResolveToTrinket(trinkets).ConfigureAwait(false);
            return TrinketConvert.CanConvert<DateTimeTrinket>(value) ? value.ConvertToDateTimeTrinket().Value : null;
        }

        /// <summary>
        /// Column names and read-back keepers are merged and made distinct, so a keeper named like
        /// a column appears once. The prompt, rows and three dates are awaited one after another in
        /// argument order.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new CalendarItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), Columns.Select(c => c.Name).Concat(KeeperVariablesForReadBack).Distinct(),
                await CreateRows(trinkets, context).ConfigureAwait(false), AllowAdd, AllowDelete, RowSelection, MultipleRowSelection,
                await Date(StartDate, trinkets).ConfigureAwait(false), await Date(EndDate, trinkets).ConfigureAwait(false), await Date(SelectedDate, trinkets).ConfigureAwait(false));
    }
}
