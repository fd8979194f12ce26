/*
 * Manages breakpoints on canvas image items. It handles visibility, toggling and clearing them on
 * a canvas, and checks whether an item has one, optionally within a given editor. It also draws
 * the marker using the item's render state.
 */
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Services.Breakpoints
{
    public interface IBreakpointService
    {
        bool AreBreakpointsVisible();
        void ToggleBreakpoint(ObjectCanvas objectCanvas);
        void DeleteAllBreakpoints(ObjectCanvas objectCanvas);
        bool ContainsBreakpoint(ImageItem item);
        bool ContainsBreakpoint(ImageItem item, WorkflowModelControl editor);
        void RenderBreakpoint(ImageItem item, Graphics graphics, CanvasItem.RenderState state);
    }
}
