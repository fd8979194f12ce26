/*
 * Defines a designer step that shows an image from a URL template, and lets the designer search
 * and validate that template. Search tries the URL first and then the hide condition, stopping at
 * the first hit. Problem finding streams the base class's problems first, then those from
 * analysing the URL template against the variable space.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using CanvasItems;
using ElbeRix.Controls.PropertyGrid;
using Framework;
using Framework.Search;
using Engine.Model.Variables;
using Analysis;
using Search;
using Util;
using Connector;

/// <summary>
/// This is a user step
/// </summary>
[FriendlyName("Image Viewer")]
[HelpKeyword("flow-studio/applications/workflow/user-step/image-viewer")]
[Serializable]
[System.Xml.Serialization.XmlType(TypeName = "ImageViewer")]
public class ImageViewerInstruction : InstructionBase
{
    [UnlocalizedCategory("Behaviour")]
    [EditAsTemplateString]
    [FriendlyName("URL")]
    public DesignerLocalizedString URI { get; set; }

    public override int WantedColumnSpan
    {
        // Fixed at four columns whatever the step's configuration.
        get { return 4; }
    }

    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch match)
    {
        // The URL goes through DesignerWorkflowSearch while the hide condition uses
        // WorkflowSearch, so when both match, the URL match is the one returned.
        if (DesignerWorkflowSearch.TryMatchString(URI, searchTerm, out match))
            return true;

        if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out match))
            return true;

        // Resets the out value on the no-match path, so a false result is paired with null.
        match = null;
        return false;
    }

    public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
    {
        await foreach (var p in base.FindProblemsAsync(variableSpace, parent))
            yield return p;
        // Each template problem is tagged with the URI property name so the designer can point at
        // the URL field.
        await foreach (var p in TemplateStringAnalysis.FindProblemsAsync(URI, variableSpace, parent))
            yield return p.ToInstructionProblem(this, nameof(URI));
    }
}
