/*
 * Finds display text, search matches and a starting viewport for the items of a workflow canvas.
 * GetItemText asks the canvas for the text of items it holds directly, and otherwise searches
 * subworkflow items depth-first for a text label attached to the item. GetSearchResult lazily
 * yields one result for each match it finds, checking several sources per canvas item.
 * AdjustViewportToStartPosition centers the view on the bounded items, or places it near the
 * initial step when they do not fit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel;

public partial class WorkflowModelControl : UserControl
{
    public string GetItemText(CanvasItem canvasItemOrNull)
    {
        if (canvasItemOrNull == null)
        {
            return string.Empty;
        }
        if (ObjectCanvas.Items.Contains(canvasItemOrNull))
        {
            return ObjectCanvas.GetText(canvasItemOrNull);
        }
        // Items not directly on the canvas may sit inside subworkflow configurations; the first
        // non-empty text found, in canvas order, wins.
        foreach (SubworkflowItem subworkflowItem in ObjectCanvas.Items.BoundedItems.OfType<SubworkflowItem>())
        {
            string itemTextFromSubworkflowsOrNull = GetItemTextFromSubworkflowsOrNull(canvasItemOrNull, subworkflowItem);
            if (!string.IsNullOrEmpty(itemTextFromSubworkflowsOrNull))
            {
                return itemTextFromSubworkflowsOrNull;
            }
        }
        return string.Empty;
    }

    private string GetItemTextFromSubworkflowsOrNull(CanvasItem canvasItem, SubworkflowItem subworkflowItem)
    {
        if (subworkflowItem.Configuration?.Items == null)
        {
            return null;
        }
        // A label directly in this configuration takes precedence over labels in deeper nested
        // subworkflows.
        if (subworkflowItem.Configuration.Items.OfType<TextLabelItem>().FirstOrDefault((TextLabelItem l) => l.ParentItem == canvasItem) != null)
        {
            return subworkflowItem.Configuration.Items.OfType<TextLabelItem>().First((TextLabelItem l) => l.ParentItem == canvasItem).Text;
        }
        foreach (SubworkflowItem item in subworkflowItem.Configuration.Items.OfType<SubworkflowItem>())
        {
            string itemTextFromSubworkflowsOrNull = GetItemTextFromSubworkflowsOrNull(canvasItem, item);
            if (!string.IsNullOrEmpty(itemTextFromSubworkflowsOrNull))
            {
                return itemTextFromSubworkflowsOrNull;
            }
        }
        // Returns null rather than empty; callers treat both alike through IsNullOrEmpty.
        return null;
    }

    /// <summary>
    /// An iterator, so the canvas items are read only as the caller enumerates. One item can yield
    /// several results: a machine task matching both text checks produces two entries.
    /// </summary>
    public IEnumerable<WorkflowSearchResult> GetSearchResult(SearchCondition searchCondition)
    {
        foreach (CanvasItem item in ObjectCanvas.Items)
        {
            if (item.SearchForText(searchCondition, out var matchOrNull))
            {
                yield return new WorkflowSearchResult(matchOrNull, item);
            }
            if (item is MachineTaskItem machineTask && machineTask.SearchForText(searchCondition, ConnectorProvider, out matchOrNull))
            {
                yield return new WorkflowSearchResult(matchOrNull, item);
            }
            if (item is SubworkflowItem subworkflowItem)
            {
                foreach (WorkflowSearchResult searchResult in subworkflowItem.GetSearchResult(searchCondition))
                {
                    yield return searchResult;
                }
            }
            if (item.Tag is UserStepExitConfiguration exitConfig && DesignerWorkflowSearch.TryMatchString(exitConfig.Text, searchCondition, out matchOrNull))
            {
                yield return new WorkflowSearchResult(matchOrNull, item);
            }
            // Rule collections are the last source checked; items with any other tag move on to
            // the next item.
            if (!(item.Tag is FlowRuleCollection ruleCollection))
            {
                continue;
            }
            foreach (FlowRule rule in ruleCollection.Rules)
            {
                // Each rule is matched as its flow-script expression, giving one result per
                // matching rule.
                if (DesignerWorkflowSearch.TryMatchScript(rule.ToFlowScriptExpression(), searchCondition, out matchOrNull))
                {
                    yield return new WorkflowSearchResult(matchOrNull, item);
                }
            }
        }
    }

    public void AdjustViewportToStartPosition()
    {
        int height = ObjectCanvas.Height;
        int width = ObjectCanvas.Width;
        // Min and Max throw on an empty BoundedItems, and First below throws without an
        // InitialStepItem, so the canvas must hold at least an initial step.
        float minLeft = ObjectCanvas.Items.BoundedItems.Min((BoundedItem i) => i.Location.X);
        float minTop = ObjectCanvas.Items.BoundedItems.Min((BoundedItem i) => i.Location.Y);
        float maxRight = ObjectCanvas.Items.BoundedItems.Max((BoundedItem i) => i.Width + i.Location.X);
        float maxBottom = ObjectCanvas.Items.BoundedItems.Max((BoundedItem i) => i.Height + i.Location.Y);
        InitialStepItem initialStepItem = ObjectCanvas.Items.BoundedItems.OfType<InitialStepItem>().First();
        if (maxRight - minLeft < width)
        {
            // Example: minLeft 0, maxRight 400, width 1000 gives ViewLeft = 0 + 200 - 500 = -300,
            // leaving 300 units on each side.
            ObjectCanvas.ViewLeft = minLeft + (maxRight - minLeft) / 2f - width / 2f;
        }
        else
        {
            // Content wider than the view starts 100 units left of the initial step.
            ObjectCanvas.ViewLeft = initialStepItem.X - 100f;
        }
        if (maxBottom - minTop < height)
        {
            // Example: minTop 50, maxBottom 250, height 600 gives ViewTop = 50 - 400 / 2 = -150,
            // leaving equal margins above and below.
            ObjectCanvas.ViewTop = minTop - (height - (maxBottom - minTop)) / 2f;
        }
        else
        {
            // Example: step Y 1000, step height 40, view height 600 gives ViewTop = 1000 - 320 =
            // 680.
            ObjectCanvas.ViewTop = initialStepItem.Y - (height + initialStepItem.Height) / 2f;
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The components container is disposed only on explicit disposal, not during finalization.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
