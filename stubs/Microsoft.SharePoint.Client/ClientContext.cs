// Stands in for the SharePoint client object model (CSOM): ClientContext runs against an in-memory
// site registered by URL (InMemorySite.Register) instead of calling a SharePoint server. Operations
// take effect at once; Load is a no-op and ExecuteQuery checks the credentials, as a round trip would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    /// <summary>An in-memory site: one web with its lists, users and groups, reachable by its URL.</summary>
    public class InMemorySite : IDisposable
    {
        private static readonly ConcurrentDictionary<string, InMemorySite> Sites = new ConcurrentDictionary<string, InMemorySite>(StringComparer.OrdinalIgnoreCase);

        internal string Url { get; }
        internal NetworkCredential Credential { get; }
        public Web Web { get; }

        private InMemorySite(string url, NetworkCredential credential)
        {
            Url = url.TrimEnd('/');
            Credential = credential;
            Web = new Web(this, new Uri(Url).AbsolutePath.TrimEnd('/'));
            Web.SiteUsers.Add(new User { Id = 1, LoginName = credential.UserName, Title = credential.UserName, IsSiteAdmin = true });
            Web.Lists.Create("Documents", BaseType.DocumentLibrary, "Shared Documents");
        }

        /// <summary>Makes a site with a "Documents" library (at "Shared Documents") and the given site administrator.</summary>
        public static InMemorySite Register(string url, string user, string password, string domain = "")
        {
            var site = new InMemorySite(url, new NetworkCredential(user, password, domain));
            Sites[site.Url] = site;
            return site;
        }

        internal static InMemorySite Find(string url) =>
            Sites.TryGetValue(url.TrimEnd('/'), out var site) ? site : throw new WebException($"The remote name could not be resolved: '{url}'", WebExceptionStatus.NameResolutionFailure);

        public void Dispose() => Sites.TryRemove(Url, out _);
    }

    public abstract class ClientRuntimeContext : IDisposable
    {
        protected ClientRuntimeContext(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public ICredentials Credentials { get; set; }

        internal InMemorySite Site
        {
            get
            {
                var site = InMemorySite.Find(Url);
                var given = Credentials?.GetCredential(new Uri(site.Url), "NTLM");
                if (given == null || given.UserName != site.Credential.UserName || given.Password != site.Credential.Password || (given.Domain ?? "") != site.Credential.Domain)
                {
                    throw new WebException("The remote server returned an error: (401) Unauthorized.", WebExceptionStatus.ProtocolError);
                }
                return site;
            }
        }

        /// <summary>
        /// Every property here is readable without loading, whereas CSOM throws
        /// PropertyOrFieldNotInitializedException for properties that were not requested and
        /// executed.
        /// </summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
        }

        /// <summary>
        /// Returns the items at once; in CSOM the returned collection stays empty until
        /// ExecuteQuery runs.
        /// </summary>
        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject => clientObjects.ToList();

        /// <summary>
        /// Errors such as a missing list, item or file are thrown by the calls themselves, not
        /// batched up to surface here as in CSOM.
        /// </summary>
        public void ExecuteQuery()
        {
            _ = Site;
        }

        public void Dispose()
        {
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl)
        {
        }

        public Web Web => Site.Web;
    }

    public class ClientObject
    {
        public object Tag { get; set; }

        public string ObjectVersion { get; set; } = "1";

        public bool? ServerObjectIsNull { get; set; } = false;

        /// <summary>
        /// True for any declared property, loaded or not, unlike CSOM, which reports only
        /// properties already retrieved.
        /// </summary>
        public bool IsPropertyAvailable(string propertyName) => GetType().GetProperty(propertyName) != null;

        public bool IsObjectPropertyInstantiated(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this) != null;
    }

    public class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        internal readonly List<T> Items = new List<T>();

        public int Count => Items.Count;

        public T this[int index] => Items[index];

        /// <summary>
        /// The retrievals are ignored and every item is returned.
        /// </summary>
        public IQueryable<T> Include(params Expression<Func<T, object>>[] retrievals) => Items.AsQueryable();

        internal void Add(T item) => Items.Add(item);

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An error the server reports; ServerErrorCode -2147024809 means the item does not exist.</summary>
    public class ServerException : Exception
    {
        public ServerException(string message, int serverErrorCode, string serverErrorTypeName) : base(message)
        {
            ServerErrorCode = serverErrorCode;
            ServerErrorValue = message;
            ServerErrorTypeName = serverErrorTypeName;
        }

        public int ServerErrorCode { get; }
        public string ServerErrorValue { get; }
        public string ServerErrorTypeName { get; }

        internal static ServerException ItemDoesNotExist() =>
            new ServerException("Item does not exist. It may have been deleted by another user.", -2147024809, "System.ArgumentException");

        internal static ServerException FileNotFound(string url) =>
            new ServerException($"File Not Found: {url}", -2147024894, "System.IO.FileNotFoundException");
    }

    public class PropertyOrFieldNotInitializedException : InvalidOperationException
    {
        public PropertyOrFieldNotInitializedException() : base("The property or field has not been initialized. It has not been requested or the request has not been executed.")
        {
        }
    }

    public class FileInformation
    {
        internal FileInformation(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }

    public class FileCreationInformation
    {
        public string Url { get; set; }
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public bool Overwrite { get; set; }
    }

    public class ListItemCreationInformation
    {
        public string FolderUrl { get; set; }
        public string LeafName { get; set; }
        public FileSystemObjectType UnderlyingObjectType { get; set; }
    }

    public class AttachmentCreationInformation
    {
        public string FileName { get; set; }
        public Stream ContentStream { get; set; }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }

        public static CamlQuery CreateAllItemsQuery() =>
            new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\">\r\n    <Query>\r\n    </Query>\r\n</View>" };

        /// <summary>
        /// viewFields is ignored here, whereas CSOM writes them into a ViewFields element of the
        /// view XML.
        /// </summary>
        public static CamlQuery CreateAllItemsQuery(int rowLimit, params string[] viewFields) =>
            new CamlQuery { ViewXml = $"<View Scope=\"RecursiveAll\">\r\n    <Query>\r\n    </Query>\r\n    <RowLimit Paged=\"TRUE\">{rowLimit}</RowLimit>\r\n</View>" };
    }
}
