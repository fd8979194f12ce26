/*
 * Comment on a post, linked by PostId, which is the key column that PostMapping uses for
 * Post.Comments.
 */
using System;
using ElbeRix.Flow.Storage.Services.Base.Entities;

namespace ElbeRix.Flow.Storage.Services.Entities
{
    public class Comment : Entity<Int32>
    {
        public virtual String Text { get; set; }
        public virtual Int32 PostId { get; set; }
        public virtual String UserName { get; set; }
    }
}
