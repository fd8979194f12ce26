/*
 * A post with title, link, integer id, body title, description, an optional expiration date and an
 * attached StorageDocument.
 */
using System;

namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class Post
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public int Id { get; set; }
        public string BodyTitle { get; set; }
        public string Description { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public StorageDocument Document { get; set; }
    }
}
