/*
 * A list of posts with the HasOlderPost flag beside it.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Models
{
    public class PostsResponse
    {
        public List<PostResponse> Posts { get; set; }

        public bool HasOlderPost { get; set; }
    }
}
