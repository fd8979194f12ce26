/*
 * Carries the string document id taken from the GET route segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/document/{Id}", "GET")]
    public class DocumentRequest
    {
        public string Id { get; set; }
    }
}
