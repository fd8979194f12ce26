/*
 * Exposes comment add and delete as NServiceKit endpoints, which route each request DTO to the
 * method named after its HTTP verb and hand the work to the post service.
 */
using System;
using ElbeRix.Flow.Storage.Services.Requests;
using NServiceKit.ServiceInterface;
using ElbeRix.Flow.Storage.Services.Models;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class CommentStackService : Service
    {
        private readonly Services.IPostService postService;

        public CommentStackService(Services.IPostService postService)
        {
            if (postService == null)
            {
                throw new ArgumentNullException("postService");
            }
            
            this.postService = postService;
        }

        /// <summary>
        /// Returns the CommentResponse built by AddComment from the request's post id, text and
        /// user.
        /// </summary>
        public CommentResponse Put(CommentAddRequest commentAddRequest)
        {
            return postService.AddComment(commentAddRequest.PostId, commentAddRequest.Text, commentAddRequest.User);
        }

        public void Delete(CommentDeleteRequest commentDeleteRequest)
        {
            postService.DeleteComment(commentDeleteRequest.Id);
        }
    }
}
