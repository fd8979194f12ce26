/*
 * A stored document: title, string id, raw content bytes, an optional parent id and a list of
 * name-value properties.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class StorageDocument
    {
        public string Title { get; set; }

        public string Id { get; set; }

        public byte[] Content { get; set; }

        public int? ParentId { get; set; }

        public List<DocumentProperty> Properties { get; set; }
    }
}
