namespace ElbeRix.Flow.Connector.AD
{
    /// <summary>
    /// One attribute name and value for the user with the given login name.
    /// </summary>
    public class ADUserWithProperty
    {
        /// <summary>
        /// AD user's sAMAccountName value
        /// </summary>
        public string LoginName { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
    }
}
