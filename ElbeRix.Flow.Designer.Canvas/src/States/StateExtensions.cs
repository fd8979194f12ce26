using CanvasStates = ElbeRix.Flow.Designer.Canvas.States.StateInformation.States;
namespace ElbeRix.Flow.Designer.Canvas
{
    public static class StateExtensions
    {
        /// <summary>Whether the canvas state is one of <paramref name="states"/>.</summary>
        public static bool In(this CanvasStates state, params CanvasStates[] states) => System.Array.IndexOf(states, state) >= 0;
    }
}
