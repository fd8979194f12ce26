/*
 * Paged document query sent by POST: a start index and page size, two node values, a search
 * string, a sort order, a subfolder flag and role paths.
 */
using NServiceKit.ServiceHost;
using System.Collections.Generic;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/documents", "POST")]
    public class DocumentsRequest
    {
        public int StartIndex { get; set; }

        public int PageSize { get; set; }

        public int SelectedNodeValue { get; set; }

        public int StartNodeValue { get; set; }

        public string Search { get; set; }

        public bool IncludeSubFolders { get; set; }

        public string Order { get; set; }

        public List<string> RolePaths { get; set; }
    }
}
