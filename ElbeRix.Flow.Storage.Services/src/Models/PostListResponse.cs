/*
 * Empty class bound to the GET /postlist route; it carries no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Models
{
    [Route("/postlist", "GET")]
    public class PostListResponse
    {
    }
}
