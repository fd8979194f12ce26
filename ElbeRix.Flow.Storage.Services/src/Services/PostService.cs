/*
 * Reads, creates, updates and deletes posts and their comments through the post unit of work, and
 * keeps each post's image bytes in the file provider. Listing methods show only posts whose
 * ExpirationDate is null or later than the current time. Whenever a post has an image document,
 * PopulatePosts loads it into the response. Add, update and delete steps that touch a file flush
 * or read the document entity before calling the file provider, because the file is keyed by the
 * document's id and stored under its HierarchyPath.
 */
using AutoMapper;
using ElbeRix.Framework.FileProvider;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Misc;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Repositories;
using ElbeRix.Flow.Storage.Services.Requests;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public class PostService : IPostService
    {
        private readonly PostUnitOfWork postUnitOfWork;

        private readonly IFileProvider fileProvider;

        public PostService(PostUnitOfWork postUnitOfWork, IFileProvider fileProvider)
        {
            if (postUnitOfWork == null)
                throw new ArgumentNullException("postUnitOfWork");

            this.postUnitOfWork = postUnitOfWork;
            this.fileProvider = fileProvider;
        }

        public IEnumerable<PostResponse> GetPosts(PostsRequest postsRequest)
        {
            // Unexpired posts only: a null ExpirationDate never expires.
            var query = postUnitOfWork.PostRepository.Get().Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null);

            // StartId pins the page to posts with ids up to that value, so posts added after the
            // first page do not shift later pages.
            if (postsRequest.StartId != null)
            {
                 query = query.Where(x => x.Id <= postsRequest.StartId.Value);
            }

            // Newest first by CreatedAt; for example StartIndex 20 with PageSize 10 returns items
            // 21 to 30.
            var posts = query
                .OrderByDescending(x => x.CreatedAt)
                .Skip(postsRequest.StartIndex)
                .Take(postsRequest.PageSize)
                .ToList();

            return PopulatePosts(posts);
        }

        public IEnumerable<PostResponse> GetNewerPosts(int postId)
        {
            // Unexpired posts with ids above postId, newest first and not paged.
            var posts = postUnitOfWork.PostRepository.Get()
              .Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null).Where(x => x.Id > postId)     // get only posts which are not expired
              .OrderByDescending(x => x.CreatedAt).ToList();

            return PopulatePosts(posts);
        }

        /// <summary>
        /// Populates some properties which aren't mapped from entity like Image
        /// </summary>
        private IEnumerable<PostResponse> PopulatePosts(IList<Post> posts)
        {
            var userNames = new List<string>();

            // select unique author ids
            foreach (var c in posts.Where(post => post.Comments != null)
                .SelectMany(post => post.Comments, (post, c) => new { post, c })
                .Where(c => !userNames.Contains(c.c.UserName))
                .Select(c => c.c))
            {
                userNames.Add(c.UserName.ToUpper());
            }

            // Maps every post to its response first; images are filled in afterwards because they
            // come from the file provider.
            var postViewModels = posts.Select(Mapper.Map<PostResponse>).ToList();


            // load all images
            foreach (var postViewModel in postViewModels)
            {
                // The first attached document is taken as the image; Single relies on post ids
                // being unique within the list.
                var doc = posts.Single(x => x.Id == postViewModel.Id).Documents.FirstOrDefault();

                if (doc != null && doc.Id != Guid.Empty)
                {
                    // Reads the file by document id from the post storage root combined with the
                    // document's HierarchyPath.
                    postViewModel.Image = fileProvider.Get(doc.Id, Path.Combine(Paths.PostStorageFilesPath, doc.HierarchyPath));
                }
            }

            return postViewModels;
        }

        public bool HasOlderPostThen(int postId)
        {
            // True when at least one unexpired post has an id below postId; for posts 4, 7 and 9,
            // postId 4 gives false and postId 7 gives true.
            return postUnitOfWork.PostRepository.Get()
                .Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null).Where(x => x.Id < postId).Count() > 0;
        }

        public List <PostResponse> GetListPost()
        {
            // Projects all posts, expired ones included, without comments or images.
            return postUnitOfWork.PostRepository.Get().Select(s => new PostResponse { BodyTitle = s.BodyTitle, Description = s.Description, Id = s.Id, Title = s.Title, Link = s.Link, CreatedAt = s.CreatedAt }).ToList();
        }

        public void AddPost(PostPutRequest postPutRequest)
        {
            // CreatedAt is stored in UTC.
            var post = new Post
            {
                Title = postPutRequest.Title,
                BodyTitle = postPutRequest.BodyTitle,
                Description = postPutRequest.Description,
                ExpirationDate = postPutRequest.ExpirationDate,
                Link = postPutRequest.Link,
                CreatedAt = DateTime.UtcNow,
                Documents = new List<Base.Entities.Document>()
            };

            // An image is stored only when a document with non-empty content is supplied;
            // otherwise the post is added without one.
            if (postPutRequest.Document != null && postPutRequest.Document.Content != null && postPutRequest.Document.Content.Length > 0)
            {
                // save document
                var doc = new Base.Entities.Document();
                doc.Title = postPutRequest.Document.Title;
                // Folder of the current UTC year, month and day joined by backslashes, without
                // zero padding, so month 3 gives "3".
                doc.HierarchyPath = DateTime.UtcNow.Year + "\\" + DateTime.UtcNow.Month + "\\" + DateTime.UtcNow.Day;
                post.Documents.Add(doc);

                postUnitOfWork.PostRepository.Add(post);

                // Flush so doc.Id is assigned before it names the saved file.
                postUnitOfWork.Flush();

                // The file is written before Commit.
                fileProvider.Save(doc.Id, postPutRequest.Document.Content, Path.Combine(Paths.PostStorageFilesPath, doc.HierarchyPath));
            }
            else
            {
                postUnitOfWork.PostRepository.Add(post);
            }

            postUnitOfWork.Commit();
        }

        public void DeletePost(PostDeleteRequest post)
        {
            // Reads the first document before Delete so its id and path are still at hand for
            // removing the file.
            var entity = postUnitOfWork.PostRepository.GetById(post.Id);

            // delete image
            var doc = entity.Documents.FirstOrDefault();
            postUnitOfWork.PostRepository.Delete(entity);

            if (doc != null)
            {
                fileProvider.DeleteFile(doc.Id, Path.Combine(Paths.PostStorageFilesPath, doc.HierarchyPath));
            }

            postUnitOfWork.Commit();
        }

        public CommentResponse AddComment(int postId, string text, string userName)
        {
            // Adds a comment to postId under userName and returns it as a CommentResponse.
            var c = new Comment
            {
                Text = text,
                PostId = postId,
                UserName = userName
            };
            postUnitOfWork.CommentRepository.Add(c);
            postUnitOfWork.Commit();
            // Maps after Commit so the response carries the id assigned on save.
            return Mapper.Map<CommentResponse>(c);
        }

        public void GetPosts(int id)
        {
            // Deletes the comment with this id and commits, taking the same steps as
            // DeleteComment.
            var comment = postUnitOfWork.CommentRepository.GetById(id);
            postUnitOfWork.CommentRepository.Delete(comment);
            postUnitOfWork.Commit();
        }

        public void DeleteComment(int id)
        {
            var comment = postUnitOfWork.CommentRepository.GetById(id);
            postUnitOfWork.CommentRepository.Delete(comment);
            postUnitOfWork.Commit();
        }

        public void UpdatePost(PostUpdateRequest postUpdate)
        {
            var post = postUnitOfWork.PostRepository.GetById(postUpdate.Id);
            // Null or empty strings keep the stored value, so this method cannot clear a text
            // field.
            post.Title = string.IsNullOrEmpty(postUpdate.Title) ? post.Title : postUpdate.Title;
            post.BodyTitle = string.IsNullOrEmpty(postUpdate.BodyTitle) ? post.BodyTitle : postUpdate.BodyTitle;
            post.Description = string.IsNullOrEmpty(postUpdate.Description) ? post.Description : postUpdate.Description;
            // A null ExpirationDate keeps the stored date, so an expiration cannot be removed
            // here.
            post.ExpirationDate = postUpdate.ExpirationDate == null ? post.ExpirationDate : postUpdate.ExpirationDate;
            post.Link = string.IsNullOrEmpty(postUpdate.Link) ? post.Link : postUpdate.Link;

            // New non-empty content replaces the image: Clear drops every existing document link
            // before the new one is added.
            if (postUpdate.Document != null && postUpdate.Document.Content != null && postUpdate.Document.Content.Length > 0)
            {
                post.Documents.Clear();
                // save document
                var doc = new Base.Entities.Document();
                doc.Title = postUpdate.Document.Title;
                doc.HierarchyPath = DateTime.UtcNow.Year + "\\" + DateTime.UtcNow.Month + "\\" + DateTime.UtcNow.Day;
                post.Documents.Add(doc);

                // Flush so doc.Id exists before the file is saved under it.
                postUnitOfWork.Flush();

                fileProvider.Save(doc.Id, postUpdate.Document.Content, Path.Combine(Paths.PostStorageFilesPath, doc.HierarchyPath));
            }

            postUnitOfWork.Commit();
        }
    }
}
