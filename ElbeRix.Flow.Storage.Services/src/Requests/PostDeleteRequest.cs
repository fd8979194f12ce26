/*
 * Carries the integer post id; PostService.DeletePost reads only this Id.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/deletepost/{Id}", "DELETE")]
    public class PostDeleteRequest
    {
        public int Id { get; set; }
    }
}
