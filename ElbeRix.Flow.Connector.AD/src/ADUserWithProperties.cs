/*
 * Holds a login name, property names, property values and a delimiter, all as plain settable
 * strings.
 */
namespace ElbeRix.Flow.Connector.AD
{
    public class ADUserWithProperties
    {
        /// <summary>
        /// AD user's sAMAccountName value
        /// </summary>
        public string LoginName { get; set; }
        public string PropertyNames { get; set; }
        public string PropertyValues { get; set; }
        public string Delimiter { get; set; }
    }
}
