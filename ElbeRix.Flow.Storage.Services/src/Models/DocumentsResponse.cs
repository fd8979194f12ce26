/*
 * A list of documents paired with a Total count.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Models
{
    public class DocumentsResponse
    {
        public IList<DocumentResponse> Documents { get; set; }

        public int Total { get; set; }
    }
}
