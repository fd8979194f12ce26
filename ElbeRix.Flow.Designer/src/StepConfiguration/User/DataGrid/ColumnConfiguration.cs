/*
 * Defines the abstract settings shared by every data grid column kind, serialized as XML. Problem
 * checking runs in a fixed order: the title against the outer variables, the cell color template
 * against the row variables, and then the checks each subclass adds. Text search matches only the
 * title unless a subclass overrides it.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle fields typed as this abstract class by recognising the
    /// five listed subclasses, so a new column kind must be listed here to round-trip.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ComputedColumnConfiguration))]
    [XmlInclude(typeof(TextColumnConfiguration))]
    [XmlInclude(typeof(ValueListColumnConfiguration))]
    [XmlInclude(typeof(CheckboxColumnConfiguration))]
    [XmlInclude(typeof(NumericColumnConfiguration))]
    public abstract class ColumnConfiguration
    {
        public DesignerLocalizedString Title { get; set; }
        public ColumnSize Size { get; set; }
        [FriendlyName("Size Mode")]
        public ColumnSizeMode SizeMode { get; set; } = ColumnSizeMode.Fit;
        [FriendlyName("Cell Color")]
        /// <summary>The expression a new row's cell starts with (over the outer variables).</summary>
        public string DefaultValue { get; set; }

        public string CellColor { get; set; } // Can be a template string

        // Methods that must be implemented
        protected abstract IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, ImageItem parent);

        // Methods that may be needed to be implemented
        public virtual bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // Only the title is searched, so overrides should call this to keep title matches.
            if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
            {
                return true;
            }

            // The out parameter must be assigned even when nothing matches.
            matchingText = null;

            return false;
        }

        internal async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, IVariableSpace outerSpace, ImageItem parent)
        {
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(Title, outerSpace, parent)) { yield return problem; }
            // The cell color is parsed on each check and resolved against the row variables, not
            // the outer ones.
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(CellColor), rowSpace, parent)) { yield return problem; }
            // Subclass problems are yielded last, after the shared title and color checks.
            await foreach (WorkflowProblem problem in FindMyProblemsAsync(sourceOrNull, rowSpace, parent)) { yield return problem; }
        }
    }
}
