/*
 * Names the canvas's interaction modes and gives the cursors used while panning the view, both
 * taken from the stock Windows Forms cursors.
 */
using System.Windows.Forms;
namespace ElbeRix.Flow.Designer.Canvas.States
{
    public static class StateInformation
    {
        /// <summary>What the canvas is doing with the mouse and keyboard.</summary>
        public enum States
        {
            NoState,
            /// <summary>
            /// Normal is the same value as NoState, so the two compare equal and cannot be told
            /// apart at run time.
            /// </summary>
            Normal = NoState,
            BoundedItemHasFocus,
            Moving,
            DrawingArrow,
            ChangingArrowRoute,
            DraggingCoordinateSystem,
            SelectingArea,
            EditingText,
            EditingSourceCode
        }
    }

    /// <summary>Panning the view with the mouse.</summary>
    public static class StateDragCoordinateSystem
    {
        public static class Cursors
        {
            public static Cursor OpenHand => System.Windows.Forms.Cursors.Hand;
            /// <summary>
            /// OpenHand maps to the system Hand cursor and ClosedHand to SizeAll.
            /// </summary>
            public static Cursor ClosedHand => System.Windows.Forms.Cursors.SizeAll;
        }
    }
}
