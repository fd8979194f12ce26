/*
 * Pairs an integer node id with a string document id for the change-node route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/changenodedocument", "PUT")]
    public class DocumentChangeNodeRequest
    {
        public int NodeId { get; set; }
        public string DocumentId { get; set; }
    }
}
