/*
 * Request with no parameters; it only binds a GET on the nodes route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/nodes", "GET")]
    public class NodesRequest
    {
    }
}
