/*
 * A single name and value string pair for a document.
 */
namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class DocumentProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
