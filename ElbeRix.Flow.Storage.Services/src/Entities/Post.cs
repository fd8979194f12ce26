/*
 * Post entity holding titles, link, description and dates. Its comments and documents are child
 * lists that PostMapping maps as cascading one-to-many collections.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Base.Entities;

namespace ElbeRix.Flow.Storage.Services.Entities
{
    public class Post : Entity<Int32>
    {
        public virtual String Title { get; set; }
        public virtual String Link { get; set; }

        public virtual String BodyTitle { get; set; }
        public virtual String Description { get; set; }

        public virtual DateTime CreatedAt { get; set; }
        /// <summary>
        /// Nullable, and the mapping allows null here too, so a post may have no expiration date.
        /// </summary>
        public virtual DateTime? ExpirationDate { get; set; }
        public virtual IList<Comment> Comments { get; set; }
        public virtual IList<Document> Documents { get; set; }
    }
}
