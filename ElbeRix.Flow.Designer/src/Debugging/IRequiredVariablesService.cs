/*
 * Declares a service that, for a bounded item in a debug session on an object canvas, checks
 * availability and gets required variables.
 */
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Layout.Card;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer.Debugging
{
    public interface IRequiredVariablesService
    {
        bool IsAvailable(BoundedItem item, DebugSession debugSession, ObjectCanvas objectCanvas);
        /// <summary>
        /// Returns void, so callers receive no result from this call itself.
        /// </summary>
        void GetRequiredVariables(BoundedItem item, DebugSession debugSession, ObjectCanvas objectCanvas);
    }
}
