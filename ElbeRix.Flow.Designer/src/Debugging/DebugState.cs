namespace ElbeRix.Flow.Designer.Debugging
{
    public enum DebugState
    {
        Break,
        Next,
        Forward,
        // Running on a step: stopped at it, the only time the listener holds its current item.
        Running = Break,
    }
}
