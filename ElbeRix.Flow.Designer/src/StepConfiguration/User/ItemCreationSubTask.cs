/*
 * Describes a user-step sub-task that creates a new item. It carries two localized strings: the
 * sub-task text, and the text shown for the new item. It also carries a reload behaviour applied
 * after paging. Template combines these with the inherited title, pills, target, mappings and icon
 * into a fresh engine template on every read. Preview, search and problem analysis each look at
 * the two own strings first and only then defer to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Elberix.Flow.Studio.Common;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

[Serializable]
[FriendlyName("Item Creation Sub-Task")]
[HelpKeyword("flow-studio/applications/workflow/user-step/item-creation-sub-task")]
public class ItemCreationSubTask : OutputSubTaskItem
{
    /// <summary>
    ///     Sub-task
    /// </summary>
    [UnlocalizedCategory("\tConfiguration")]
    [FriendlyName("Sub Task Text")]
    [UseSubTaskVariableScope(true)]
    public DesignerLocalizedString SubTaskText { get; set; } = new();

    /// <summary>
    ///     Text for the new sub task
    /// </summary>
    [UnlocalizedCategory("\t\tAppearance")]
    [FriendlyName("New text")]
    public DesignerLocalizedString NewText { get; set; } = new();

    /// <summary>
    ///     Defines the behavior of the sub task after a paging
    /// </summary>
    [UnlocalizedCategory("Reloading")]
    [FriendlyName("Reload Behavior")]
    public ReloadStrategy ReloadStrategy { get; set; }

    /// <summary>
    /// A new template is built on every access. Pills whose texts are all empty are left out, so
    /// blank pills never reach the engine.
    /// </summary>
    public override SubTaskTemplate Template => new ItemCreationSubTaskTemplate(
        Title.ToLocalizedTemplateString(), Pills.Where(b => !b.IsAllEmptyText()).Select(p => p.ToLocalizedTemplateString()),
        VersionIdentifier, Target, OutputVariableCollection.WorkflowVariableCollection, VariableMappings.VariableMappingCollection, IconString,
        NewText.ToLocalizedTemplateString(), SubTaskText.ToLocalizedTemplateString(), PostBlurbs.ToBlurbTemplateList(), ReloadStrategy.ToEngineMergeStrategy());

    /// <summary>
    ///     Gets localized text for preview.
    /// </summary>
    /// <param name="defaultLanguageCode">Default language code</param>
    /// <returns>Unstyled text</returns>
    public override string GetTextLabel(string defaultLanguageCode)
    {
        // This prefers the string in the default language. If there is none (for example, "de" is
        // requested but only "en" exists), the first stored string of any language is used
        // instead.
        var textObject = SubTaskText.GetLanguageStringOrNull(defaultLanguageCode);
        textObject ??= SubTaskText.Strings.FirstOrDefault();
        // An empty label is returned only when SubTaskText holds no strings at all.
        if (textObject == null)
            return string.Empty;

        return textObject.GetCleanText();
    }

    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
    {
        // Each attempt overwrites matchingText. SubTaskText is tried first, then NewText, and the
        // base search runs only when neither matched.
        if (DesignerWorkflowSearch.TryMatchString(SubTaskText, searchTerm, out matchingText))
            return true;

        if (DesignerWorkflowSearch.TryMatchString(NewText, searchTerm, out matchingText))
            return true;

        return base.SearchForText(searchTerm, out matchingText);
    }

    /// <summary>
    /// NewText is checked against the passed variableSpace. SubTaskText is checked against the output
    /// variable collection, or against an empty collection when there is none. The base checks also
    /// use variableSpace and come last.
    /// </summary>
    public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
    {
        // Problems stream lazily in a fixed order: NewText, then SubTaskText, then the base
        // checks.
        await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(NewText, variableSpace, parent))
            yield return problem;

        var outputTitle = OutputVariableCollection?.WorkflowVariableCollection ?? WorkflowVariableCollection.Empty();
        await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(SubTaskText, outputTitle, parent))
            yield return problem;

        await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            yield return problem;
    }
}
