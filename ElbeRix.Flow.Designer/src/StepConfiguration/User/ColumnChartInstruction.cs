/*
 * A column-chart step for the workflow designer holds its appearance texts, a table variable as
 * the data source, the column that supplies the categories, and a list of data series.
 * FindProblemsAsync checks this setup against a variable space and streams blocker problems, each
 * tied to the property at fault, then adds the base class's problems. SearchForText looks through
 * the step's text-bearing properties in a fixed order and returns the first hit. XmlType fixes the
 * element name used for XML serialization as "ColumnChart", whatever the class is called.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Column Chart")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/column-chart")]
    [XmlType(TypeName = "ColumnChart")]
    public class ColumnChartInstruction : InstructionBase, IInstructionWithPrompt
    {
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Title { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyNameAttribute("Show Data Labels")]
        public bool ShowLabels { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyNameAttribute("Show Tooltips")]
        public bool ShowTooltips { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyNameAttribute("Show Legends")]
        public bool ShowLegends { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Chart Size")]
        public ChartSizeMode ChartSize { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("X-Axis Label")]
        public DesignerLocalizedString XAxisLabel { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Y-Axis Label")]
        public DesignerLocalizedString YAxisLabel { get; set; }

        [UnlocalizedCategory("Data Source")]
        [FriendlyName("Table")]
        [IsDataSetReference(true)]
        public DesignerVariableUsage Source { get; set; }

        [UnlocalizedCategory("Data Source")]
        [FriendlyName("Category Column")]
        [IsDataSetColumn(true, "Source")]
        public string CategoryColumn { get; set; }

        [UnlocalizedCategory("Data Source")]
        [FriendlyName("Data Series")]
        public List<ChartDataSerieModel> Series { get; set; }

        public override int WantedColumnSpan => 4;

        /// <summary>
        /// Problems are yielded lazily in this order: template-string problems for the four
        /// localized texts, then source checks, category checks, series checks, and finally the
        /// base problems, so callers that stop early see text problems first.
        /// </summary>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
			await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
				yield return problem.ToInstructionProblem(this, nameof(Prompt));

			await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Title, variableSpace, parent))
				yield return problem.ToInstructionProblem(this, nameof(Title));

			await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(XAxisLabel, variableSpace, parent))
				yield return problem.ToInstructionProblem(this, nameof(XAxisLabel));

			await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(YAxisLabel, variableSpace, parent))
				yield return problem.ToInstructionProblem(this, nameof(YAxisLabel));

            // The checks on columns only run when Source resolves to a table, so a missing or
            // unknown source yields a single blocker and no column problems.
            if (Source == null)
            {
                yield return WorkflowProblem.Blocker("Column chart must have a data source selected", parent)
                    .ToInstructionProblem(this, nameof(Source));
            }
            else if (!variableSpace.CanResolve(Source))
            {
                yield return WorkflowProblem.Blocker($"Table Variable '{Source}' cannot be resolved", parent)
                    .ToInstructionProblem(this, nameof(Source));
            }
            else
            {
                // The resolved table's Members dictionary, keyed by column name, is the lookup for
                // both the category column and every series column below.
                var dataSet = variableSpace.Resolve<TableVariable>(Source);

                // An empty category column also skips every series check, because the series loop
                // sits in the else branch. A category column that is set but invalid still lets
                // the series be checked.
                if (string.IsNullOrEmpty(CategoryColumn))
                {
                    yield return WorkflowProblem.Blocker("Category column must be set", parent)
                        .ToInstructionProblem(this, nameof(CategoryColumn));
                }
                else
                {
                    if (!dataSet.Members.ContainsKey(CategoryColumn))
                    {
                        yield return WorkflowProblem.Blocker($"Category Column {CategoryColumn} is not a part of data set {Source}", parent)
                            .ToInstructionProblem(this, nameof(CategoryColumn));
                    }
                    else if (!dataSet.Members[CategoryColumn].IsSimple())
                    {
                        yield return WorkflowProblem.Blocker($"Category Column {CategoryColumn} is not a simple value", parent)
                            .ToInstructionProblem(this, nameof(CategoryColumn));
                    }

                    // A null Series list is treated as empty, so it produces no problems here.
                    foreach (var serie in Series ?? new List<ChartDataSerieModel>())
                    {
                        // A series is matched to the category column by comparing the string form
                        // of its variable usage with the column name. For example, with
                        // CategoryColumn "Month" and a series on "Month", one blocker is reported
                        // and that series' other checks are skipped.
                        if (serie.SourceColumn?.VariableUsage?.ToString() == CategoryColumn)
                        {
                            yield return WorkflowProblem.Blocker($"Category column cannot be part of the data serie", parent)
                                .ToInstructionProblem(this, nameof(Series));
                            continue;
                        }

                        // Catches a series with no source column, no variable usage, or an empty
                        // name. Once past this check, the key used in the lookups below is a
                        // non-empty string.
                        if (string.IsNullOrEmpty(serie.SourceColumn?.VariableUsage?.ToString()))
                        {
                            yield return WorkflowProblem.Blocker($"A data serie seems to be invalid", parent)
                                .ToInstructionProblem(this, nameof(Series));
                            continue;
                        }

                        // Each failing series yields at most one blocker because of the continue
                        // statements, so the problem count never exceeds the number of series plus
                        // the category and source problems.
                        if (!dataSet.Members.ContainsKey(serie.SourceColumn?.VariableUsage?.ToString()))
                        {
                            yield return WorkflowProblem.Blocker($"Serie {serie.SourceColumn?.VariableUsage} is not a part of data set {Source}", parent)
                            .ToInstructionProblem(this, nameof(Series));
                            continue;
                        }

                        // This is the last check for a series, so no continue is needed after it.
                        if (!dataSet.Members[serie.SourceColumn?.VariableUsage?.ToString()].IsSimple())
                        {
                            yield return WorkflowProblem.Blocker($"Serie {serie.SourceColumn?.VariableUsage} is not a simple value", parent)
                            .ToInstructionProblem(this, nameof(Series));
                        }
                    }
                }
            }

			// Base-class problems always come after this step's own problems.
			await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
				yield return problem;
		}

        /// <summary>
        /// Returns true at the first property that matches, checked in this order: hide condition,
        /// prompt, title, axis labels, category column, source name. The match then refers to that
        /// property only.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch match)
        {
            if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out match))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out match))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out match))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(XAxisLabel, searchTerm, out match))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(YAxisLabel, searchTerm, out match))
                return true;

            // The category column and source name are plain strings, so they go through the
            // WorkflowSearch overload with two extra flags, not the localized-string matcher used
            // above.
            if (WorkflowSearch.TryMatchString(CategoryColumn, searchTerm, false, true, out match))
                return true;

            if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out match))
                return true;
            
            // Every failed attempt above also assigns match, so it is reset here to report no
            // match with a null result.
            match = null;
            return false;
        }
    }
}
