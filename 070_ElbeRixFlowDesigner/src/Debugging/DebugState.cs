namespace ElbeRix.Flow.Designer.Debugging
{
    public enum DebugState
    {
        Break,
        Next,
        Forward,
        // Running freely (not stopped at a step) is moving forward.
        Running = Forward,
    }
}
