namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    /// <summary>
    /// Type of a change that happened to connector configuration
    /// </summary>
    public enum ConnectorConfigurationChangeType : int
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a defined change type.
        /// </summary>
        Add = 1,
        Update,
        Delete
    }
}
