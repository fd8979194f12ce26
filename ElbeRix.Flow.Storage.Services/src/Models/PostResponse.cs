/*
 * A post as sent to clients: image bytes, title, link, body title, description, creation time and
 * its comment list. CommentText is a separate string field next to Comments.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Models
{
    public class PostResponse
    {
        public int Id { get; set; }

        public byte[] Image { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string BodyTitle { get; set; }

        public string Description { get; set; }

        public virtual IList<CommentResponse> Comments { get; set; }

        public string CommentText { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
