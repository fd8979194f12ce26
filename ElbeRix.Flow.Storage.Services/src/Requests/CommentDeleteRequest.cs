/*
 * Carries the integer comment id taken from the Id route segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/comment/{Id}", "DELETE")]
    public class CommentDeleteRequest
    {
        public int Id { get; set; }
    }
}
