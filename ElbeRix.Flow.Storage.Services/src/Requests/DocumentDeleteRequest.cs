/*
 * Carries the string document id taken from the delete route segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/deletedocument/{Id}", "DELETE")]
    public class DocumentDeleteRequest
    {
        public string Id { get; set; }
    }
}
