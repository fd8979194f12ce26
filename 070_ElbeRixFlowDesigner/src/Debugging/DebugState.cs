namespace ElbeRix.Flow.Designer.Debugging
{
    public enum DebugState
    {
        Break,
        Next,
        Forward,
    }
}
