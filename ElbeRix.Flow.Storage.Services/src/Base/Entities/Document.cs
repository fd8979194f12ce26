using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Base.Entities
{
    /// <summary>
    /// A stored file: its content lies on disk under HierarchyPath, named by Id; ParentId is the
    /// owning node or post.
    /// </summary>
    public class Document : Entity<Guid>
    {
        public virtual string Title { get; set; }

        public virtual string HierarchyPath { get; set; }

        public virtual int? ParentId { get; set; }

        public virtual IList<DocumentProperty> Properties { get; set; }
    }
}
