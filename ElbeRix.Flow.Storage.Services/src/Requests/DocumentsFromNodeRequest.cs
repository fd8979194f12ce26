/*
 * Carries the integer Id taken from the documentfromnode GET route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/documentfromnode/{Id}", "GET")]
    public class DocumentsFromNodeRequest
    {
        public int Id { get; set; }
    }
}
