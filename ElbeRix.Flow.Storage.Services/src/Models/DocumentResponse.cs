/*
 * Document payload with id, title and raw content bytes, also nested in PostUpdateRequest.
 */
namespace ElbeRix.Flow.Storage.Services.Models
{
    public class DocumentResponse
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public byte[] Content { get; set; }
    }
}
