namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// A value for a field.
    /// </summary>
    public class FieldValue
    {
        /// <summary>
        /// The static name of the field to set.
        /// </summary>
        public string StaticName { get; set; }

        /// <summary>
        /// The value to set for a given static name in Json string format.
        /// </summary>
        public string Value { get; set; }
    }
}
