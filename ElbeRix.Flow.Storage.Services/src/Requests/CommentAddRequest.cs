/*
 * Request body for adding a comment to a post through PUT on the comment route.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/comment", "PUT")]
    public class CommentAddRequest
    {
        public int PostId { get; set; }

        public string Text { get; set; }

        public string User { get; set; }
    }
}
