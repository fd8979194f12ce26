/*
 * Contract for posts and their comments: paging through PostsRequest, newer-post lookup and
 * older-post check relative to a post id, and adding, updating and deleting posts and comments.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public interface IPostService
    {
        IEnumerable<PostResponse> GetPosts(PostsRequest postsRequest);
        IEnumerable<PostResponse> GetNewerPosts(Int32 postId);
        Boolean HasOlderPostThen(Int32 postId);
        void AddPost(PostPutRequest postPutRequest);
        List<PostResponse> GetListPost();
        /// <summary>
        /// Returns the created comment as a response model.
        /// </summary>
        CommentResponse AddComment(int postId, string text, string userName);
        void DeleteComment(int id);
        void DeletePost(PostDeleteRequest post);
        void UpdatePost(PostUpdateRequest postPutRequest);
    }
}
