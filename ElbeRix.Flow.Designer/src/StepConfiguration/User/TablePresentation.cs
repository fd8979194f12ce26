using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

/// <summary>
///     Table presentation consists of a table with a dynamic number of columns, which the user uses to browse and filter a table.
/// </summary>
[Obsolete]
[Serializable]
public class TablePresentation : InstructionBase
{
    /// <summary>
    /// Takes four grid columns, so the table spans the width it needs.
    /// </summary>
    public override int WantedColumnSpan => 4;

    public DesignerLocalizedString Prompt { get; set; }

    public DesignerVariableUsage Source { get; set; }

    /// <summary>
    ///     Definitions for the columns to be shown in the grid.
    /// </summary>
    public List<ColumnDefinition> Columns { get; set; }

    public enum ColumnSortingType
    {
        Alphanumeric,
        Numeric
    }

    public enum TablePresentationColumnSize
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// One grid column. Value selects what each row shows, and SortingType decides whether sorting
    /// compares text or numbers.
    /// </summary>
    [Serializable]
    public class ColumnDefinition
    {
        /// <summary>
        ///     Display name for the column.
        /// </summary>
        public DesignerLocalizedString Name { get; set; }

        /// <summary>
        ///     Value within each row to be shown in the column.
        /// </summary>
        public string Value { get; set; }

        public string Style { get; set; }

        /// <summary>
        ///     Indicates how to sort the column, Alphanumeric or Numeric.
        /// </summary>
        public ColumnSortingType SortingType { get; set; }

        public TablePresentationColumnSize Size { get; set; }
    }

    public override IEnumerable<ClientTypes> NonSupportedClients
    {
        // This presentation is not offered to WindowsCE clients.
        get { yield return ClientTypes.WindowsCE; }
    }

    public override IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
    {
        // Ignores variableSpace, because the only problem reported does not depend on the columns
        // or the source.
        return FindProblems(parent).ToAsyncEnumerable();
    }

    private IEnumerable<WorkflowProblem> FindProblems(ImageItem parent)
    {
        // Always exactly one blocker for every instance, whatever its settings. The presentation
        // cannot pass validation until it is replaced by editing the user step.
        yield return WorkflowProblem.Blocker("Table Presentation controls imported from Flow 5 must be updated. Edit the document and double-click on the user step to update.", parent);
    }

    /// <summary>
    /// Never reports a match, so text inside this presentation does not show up in designer
    /// searches.
    /// </summary>
    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch match)
    {
        match = null;
        return false;
    }
}
