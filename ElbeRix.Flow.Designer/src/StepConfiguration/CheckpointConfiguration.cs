using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration;

/// <summary>
/// Configuration for checkpoint steps.
/// They don't actually do anything - just a visual indicator.
/// </summary>
[Serializable]
public class CheckpointConfiguration : IStepConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CheckpointConfiguration"/> class.
    /// </summary>
    /// <param name="languages">The languages.</param>
    public CheckpointConfiguration(IEnumerable<string> languages)
    {
        // Title and Text get the same language list, so both strings start with the same set of
        // localizations; the parameterless constructor leaves both null until deserialization
        // fills them.
        Title = new DesignerLocalizedString(languages);
        Text = new DesignerLocalizedString(languages);
    }

    /// <summary>
    /// Default constructor for deserialization.
    /// </summary>
    public CheckpointConfiguration()
    {
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    [UnlocalizedCategory("Appearance")]
    public DesignerLocalizedString Title { get; set; }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    [UnlocalizedCategory("Appearance")]
    [Description("Detail Text")]
    public DesignerLocalizedString Text { get; set; }

    /// <summary>
    /// Gets this step's output variables.
    /// </summary>
    /// <param name="step">The step.</param>
    /// <param name="variableSpace">The variable space.</param>
    /// <param name="connectorProvider">The connector provider.</param>
    /// <returns>The variable.</returns>
    public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
    {
        // A checkpoint defines no variables, so downstream steps see nothing new from it; a
        // completed task keeps this call cheap.
        return new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
    }

    /// <summary>
    /// Finds the problems.
    /// </summary>
    /// <param name="step">The step.</param>
    /// <param name="variableSpace">The variable space.</param>
    /// <param name="connectorProvider">The connector provider.</param>
    /// <param name="versionContexts">Dependency analysis contexts.</param>
    public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
    {
        // Title and Text are analysed against the same variable space and step; Union drops a
        // problem reported identically for both strings, so duplicates appear once.
        var allProblems = TemplateStringAnalysis.FindProblemsAsync(Title, variableSpace, step)
            .Union(
                TemplateStringAnalysis.FindProblemsAsync(Text, variableSpace, step)
            );
        // Problems are yielded as the union produces them, so a caller that stops early does not
        // force the remaining analysis to run.
        await foreach (var item in allProblems)
        {
            yield return item;
        }
    }

    /// <summary>
    /// Search for text in the configuration.
    /// </summary>
    /// <param name="searchTerm">The search condition.</param>
    /// <param name="matchingText">The matching text.</param>
    /// <returns>True if any text matched the search condition</returns>
    public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
    {
        // Title is checked first, so when both strings match, the reported match is the one from
        // Title.
        if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
        {
            return true;
        }

        if (DesignerWorkflowSearch.TryMatchString(Text, searchTerm, out matchingText))
        {
            return true;
        }

        // The out value is reset here so a failed search never hands back a partial result from
        // the Text attempt.
        matchingText = null;
        return false;
    }
}
