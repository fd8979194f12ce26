namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// Base to access dispatcher service functionality.
    /// </summary>
    public interface IDispatcherService
    {
        /// <summary>
        /// Execute provided action task such that it can access UI resources.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        void Invoke(System.Action action);
    }
}
