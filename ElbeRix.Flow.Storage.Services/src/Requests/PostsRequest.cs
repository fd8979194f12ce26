/*
 * Paging input for POST /posts: a start index and page size, plus an optional StartId.
 */
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/posts", "POST")]
    public class PostsRequest
    {
        public int StartIndex { get; set; }

        public int PageSize { get; set; }

        public int? StartId { get; set; }
    }
}
