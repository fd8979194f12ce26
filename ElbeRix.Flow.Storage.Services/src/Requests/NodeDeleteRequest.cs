/*
 * Carries the integer node id taken from the nodes delete route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/nodes/{Id}", "DELETE")]
    public class NodeDeleteRequest
    {
        public int Id { get; set; }
    }
}
