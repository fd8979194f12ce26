/*
 * Request body for uploading a document: a title, raw byte content, an optional parent id and a
 * list of name-value properties.
 */
using NServiceKit.ServiceHost;
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/document", "POST")]
    public class DocumentAddRequest
    {
        public string Title { get; set; }
        public byte[] Content { get; set; }

        public int? ParentId { get; set; }

        public List<DocumentPropertyRequest> Properties { get; set; }
    }
}
