/*
 * Hosts a subworkflow's own editing canvas inside its parent workflow editor, taking the parent's
 * runtime evaluation, header properties and languages. OpenEditor loads a subworkflow item's
 * stored items onto this canvas, or an initial step when it has none. It also disables the parent
 * canvas and refreshes the item's inputs and outputs from an analysis of the parent. Each Changed
 * event writes this canvas's items and output variables back into the matching parent items and
 * marks the parent dirty. The close button hands closing back to the parent control.
 */
namespace ElbeRix.Flow.Designer.Controls.WorkflowModel;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Framework;

internal class SubWorkflowModelControl : WorkflowModelControl
{
    public Guid SubworkflowIdentifier { get; private set; }

    private WorkflowModelControl ParentModelControl { get; }

    internal SubWorkflowModelControl(WorkflowDocumentPresenter presenter, bool isMachineWorkflow, DockPanel mainDockPanel, IMessageHandler<IRealignableForm> realignableFormMessageHandler, WorkflowModelControl parent)
        : base(presenter, isMachineWorkflow, true, mainDockPanel, realignableFormMessageHandler)
    {
        this.ParentModelControl = parent;
        this.RuntimeEvaluation = this.ParentModelControl.RuntimeEvaluation;

        // The parent canvas reads this delegate on demand, so it always sees this canvas's current
        // overlay state rather than a copy.
        this.ParentModelControl.ObjectCanvas.IsOverlayChildCoveredFunc = () => this.ObjectCanvas.ShowOverlay;

        this.Changed += this.SubworkflowControlOnChanged;

        // The header gets a fresh version and id, while Properties is taken from the parent's
        // header.
        this.WorkflowHeader = new()
        {
            VersionId = Guid.NewGuid(),
            Id = Guid.NewGuid().ToString(),
            Properties = this.ParentModelControl.WorkflowHeader.Properties,
        };

        // Opening the editor hides the parent canvas and lets this control fill the space; the
        // closed handler below reverses this and returns it to a bottom panel.
        this.SubworkflowEditorWillOpen += (_, _) =>
        {
            this.ParentModelControl.ObjectCanvas.Dock = DockStyle.None;
            this.ParentModelControl.ObjectCanvas.Visible = false;
            this.Dock = DockStyle.Fill;
        };

        this.SubworkflowEditorClosed += (_, _) =>
        {
            this.Dock = DockStyle.Bottom;
            this.ParentModelControl.ObjectCanvas.Dock = DockStyle.Fill;
            this.ParentModelControl.ObjectCanvas.Visible = true;
        };

        this.Dock = DockStyle.Bottom;
        // For a parent 800 pixels tall this gives a 600-pixel panel.
        this.Height = this.ParentModelControl.Height - 200;

        this.Languages = this.ParentModelControl.Languages;

        // Show close button in the subworkflow editor.
        this.ObjectCanvas.EnableCloseButton = true;
        this.ObjectCanvas.CloseButtonClicked += this.ObjectCanvasOnCloseButtonClicked;
    }

    public async ValueTask OpenEditor(SubworkflowItem subworkflowItem)
    {
        this.ParentModelControl.ObjectCanvas.ShowOverlay = true;

        // Move viewport up a bit.
        this.ParentModelControl.ObjectCanvas.ViewTop -= (this.ParentModelControl.ObjectCanvas.Height / 2f) - (subworkflowItem.Height * 1.5f);
        this.Tag = subworkflowItem.Configuration.SubworkflowIdentifier;
        // SubworkflowControlOnChanged uses this identifier to find the matching item on the parent
        // canvas.
        this.SubworkflowIdentifier = subworkflowItem.Configuration.SubworkflowIdentifier;

        if (this.ParentModelControl.Tag is WorkflowEditorTag details)
        {
            // The current superior identifier is kept when the parent's tag carries an empty
            // identifier.
            this.SuperiorObjectIdentifier = details.Identifier != Guid.Empty ? details.Identifier : this.SuperiorObjectIdentifier;
        }

        this.ObjectCanvas.IsEditable = this.ParentModelControl.ObjectCanvas.IsEditable;

        this.UpdateConnectorProvider(this.ParentModelControl.ApplicationPackageId);

        var userStepItem = subworkflowItem.GetUserStepItem();
        var subTaskItem = subworkflowItem.GetSubTaskItem(userStepItem);

        this.WorkflowHeader.OutputVariableCollection = subTaskItem.OutputVariableCollection;
        this.WorkflowHeader.OutputVariableNames = subTaskItem.WorkflowOutputVariables;

        this.ObjectCanvas.ParentSwimlaneMode = subworkflowItem.ParentSwimlane?.SwimlaneMode ?? (this.IsWorkflowType(Flow.Communication.DC.WorkflowAdministration.ServerObjectType.Flow) ? SwimlaneMode.Simple : SwimlaneMode.None);
        // When the item lies outside any swimlane, this assignment replaces the swimlane mode
        // computed on the previous line, so the parent canvas's mode is the one that stays.
        if (subworkflowItem.ParentSwimlane is null)
        {
            this.ObjectCanvas.ParentSwimlaneMode = this.ParentModelControl.ObjectCanvas.ParentSwimlaneMode;
        }

        this.ParentModelControl.ObjectCanvas.Enabled = false;

        var items = subworkflowItem.Configuration.Items;
        if (items is not null)
        {
            foreach (CanvasItem item in items)
            {
                // Each stored item is pointed at this canvas before it is added, so it draws
                // against the subworkflow canvas instead of the parent's.
                item.SetCanvasProvider(new DefaultCanvasProvider(this.ObjectCanvas));
            }
        }

        // Revision tracking stays off while the canvas is cleared and refilled, and is turned back
        // on only after the analysis has finished.
        this.ObjectCanvas.IsRevisionAware = false;
        this.ObjectCanvas.Clear();

        if (items is null || !items.Any())
        {
            this.AddInitialStep();
        }
        else
        {
            this.ObjectCanvas.Add(items, false);
        }

        // ConfigureAwait(true) resumes on the UI thread, which the following canvas and control
        // updates require.
        var analysis = await WorkflowAnalysis.MakeAnalysis(this.ParentModelControl).ConfigureAwait(true);
        await subworkflowItem.UpdateInputAndOutput(analysis).ConfigureAwait(true);

        this.ObjectCanvas.IsRevisionAware = true;

        this.AdjustViewportToStartPosition();

        // Centering happens only when this control is actually hosted among the parent's controls.
        if (this.ParentModelControl.Controls.Contains(this))
        {
            this.ParentModelControl.ObjectCanvas.CenterOnItem(subworkflowItem);
        }
    }

    private void SubworkflowControlOnChanged(object sender, EventArgs eventArgs)
    {
        // The items are copied into a list before they are stored on the parent item.
        var canvasItems = this.ObjectCanvas.Items.ToList();

        var subworkflowItem = this.ParentModelControl.ObjectCanvas.Items.OfType<SubworkflowItem>().FirstOrDefault(x => x.Configuration.SubworkflowIdentifier == this.SubworkflowIdentifier);
        if (subworkflowItem is null)
        {
            // A change without a matching parent item is treated as an impossible state and raises
            // an exception.
            throw new ProgrammerSanityException("How can a subworkflow change when its item is missing?");
        }

        subworkflowItem.Configuration.Items = canvasItems;

        // The matching subtask is the instruction, found among the parent's user tasks, whose
        // VersionIdentifier equals the subworkflow identifier; when none matches, the output
        // variables are not copied back.
        var subTaskItem = this.ParentModelControl.ObjectCanvas.Items.OfType<UserTaskItem>().Where(u => u.Configuration?.Instructions is not null).SelectMany(u => u.Configuration.Instructions.OfType<StepConfiguration.User.ISubTaskItem>()).FirstOrDefault(i => i.VersionIdentifier == subworkflowItem.Configuration.SubworkflowIdentifier);
        if (subTaskItem is not null)
        {
            subTaskItem.OutputVariableCollection = this.WorkflowHeader.OutputVariableCollection;
            subTaskItem.WorkflowOutputVariables = this.WorkflowHeader.OutputVariableNames;
        }

        // Mark workflow as dirty, so the change can be saved.
        this.ParentModelControl.IsDirty = true;
    }

    /// <summary>
    /// Closing is delegated to the parent, which owns the editor's lifecycle; false is passed
    /// through unchanged.
    /// </summary>
    private void ObjectCanvasOnCloseButtonClicked(object sender, EventArgs eventArgs) => this.ParentModelControl.CloseSubworkflowEditor(false);
}
