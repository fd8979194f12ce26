/*
 * Exposes post reads and writes as NServiceKit endpoints over the post service. The paged Post
 * call adds a HasOlderPost flag so a client can tell whether to ask for more, using the last post
 * of the page as the boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;
using ElbeRix.Flow.Storage.Services.Services;
using NServiceKit.ServiceInterface;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class PostStackService : Service
    {
        private readonly IPostService postService;

        public PostStackService(IPostService postService)
        {
            if (postService == null)
            {
                throw new ArgumentNullException("postService");
            }
            
            this.postService = postService;
        }

        public List<PostResponse> Get(PostRequest postRequest)
        {
            // Returns the posts GetNewerPosts finds for the request's Id, materialized into a
            // list.
            var posts = this.postService.GetNewerPosts(postRequest.Id);

            return posts.ToList();
        }

        public PostsResponse Post(PostsRequest postsRequest)
        {
            PostsResponse result = new PostsResponse()
            {
                Posts = this.postService.GetPosts(postsRequest).ToList()
            };

            // With an empty page HasOlderPost keeps its default, since there is no last post to
            // compare; otherwise the last post's Id is the boundary, so the page's order sets
            // which post that is.
            if (result.Posts.Count > 0)
            {
                result.HasOlderPost = this.postService.HasOlderPostThen(result.Posts.Last().Id);
            }

            return result;
        }

        public List<PostResponse> Get(PostListResponse post)
        {
            return postService.GetListPost();
        }

        public void Put(PostPutRequest postPutRequest)
        {
            postService.AddPost(postPutRequest);
        }

        public void Put(PostUpdateRequest postUpdate)
        {
            this.postService.UpdatePost(postUpdate);
        }

        public void Delete(PostDeleteRequest postDelete)
        {
            this.postService.DeletePost(postDelete);
        }
    }
}
