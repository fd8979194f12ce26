/*
 * Carries a title and an optional parent id for a PUT on the node route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/node", "PUT")]
    public class NodePutRequest
    {
        public int? ParentId { get; set; }
        public string Title { get; set; }
    }
}
