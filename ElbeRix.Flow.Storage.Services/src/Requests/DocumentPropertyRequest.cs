/*
 * A single name-value string pair, listed in DocumentAddRequest.Properties.
 */
namespace ElbeRix.Flow.Storage.Services.Requests
{
    public class DocumentPropertyRequest
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
