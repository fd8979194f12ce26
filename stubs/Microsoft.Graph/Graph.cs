// Stand-in for Microsoft.Graph: the request builders, pages and entities that the server's Azure AD
// sync (groups, group members, the signed-in user) calls, over the Graph REST/JSON protocol.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }
    }

    public class DirectoryObject
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonExtensionData] public IDictionary<string, object> AdditionalData { get; set; }
    }

    public class Group : DirectoryObject
    {
        [JsonProperty("displayName")] public string DisplayName { get; set; }
    }

    public class User : DirectoryObject
    {
        [JsonProperty("displayName")] public string DisplayName { get; set; }
        [JsonProperty("givenName")] public string GivenName { get; set; }
        [JsonProperty("surname")] public string Surname { get; set; }
        [JsonProperty("mail")] public string Mail { get; set; }
        [JsonProperty("userPrincipalName")] public string UserPrincipalName { get; set; }
        [JsonProperty("accountEnabled")] public bool? AccountEnabled { get; set; }
    }

    public interface IGraphServiceClient
    {
        GroupsRequestBuilder Groups { get; }
        UserRequestBuilder Me { get; }
    }

    public class GraphServiceClient : IGraphServiceClient
    {
        private const string DefaultBaseUrl = "http://127.0.0.1:8093/v1.0";
        private static readonly HttpClient Http = new HttpClient();
        private readonly IAuthenticationProvider _authenticationProvider;

        /// <summary>
        /// Without a MicrosoftGraphBaseUrl app setting this stub falls back to a fixed local
        /// address, unlike the Graph SDK, whose default base is the public Graph v1.0 endpoint.
        /// </summary>
        public GraphServiceClient(IAuthenticationProvider authenticationProvider)
            : this(ConfigurationManager.AppSettings["MicrosoftGraphBaseUrl"] ?? DefaultBaseUrl, authenticationProvider) { }

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider)
        {
            BaseUrl = baseUrl.TrimEnd('/');
            _authenticationProvider = authenticationProvider;
        }

        public string BaseUrl { get; }

        public GroupsRequestBuilder Groups => new GroupsRequestBuilder(this, BaseUrl + "/groups");

        public UserRequestBuilder Me => new UserRequestBuilder(this, BaseUrl + "/me");

        internal async Task<JObject> GetJsonAsync(string url)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                await _authenticationProvider.AuthenticateRequestAsync(request);
                using (var response = await Http.SendAsync(request))
                {
                    var body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new ServiceException($"Graph request {url} failed with {(int)response.StatusCode}: {body}");
                    }
                    return JObject.Parse(body);
                }
            }
        }
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal UserRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public UserRequest Request() => new UserRequest(_client, _url);
    }

    public class UserRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal UserRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public async Task<User> GetAsync() => (await _client.GetJsonAsync(_url)).ToObject<User>();
    }

    public class GroupsRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal GroupsRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public CollectionRequest<Group> Request() => new CollectionRequest<Group>(_client, _url);

        public GroupRequestBuilder this[string id] => new GroupRequestBuilder(_client, _url + "/" + Uri.EscapeDataString(id));
    }

    public class GroupRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal GroupRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public MembersRequestBuilder Members => new MembersRequestBuilder(_client, _url + "/members");
    }

    public class MembersRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal MembersRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public CollectionRequest<DirectoryObject> Request() => new CollectionRequest<DirectoryObject>(_client, _url);
    }

    /// <summary>
    /// One GET of a collection; query options are added as OData parameters ($filter, $select).
    /// </summary>
    public class CollectionRequest<T> where T : DirectoryObject
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;
        private readonly List<string> _query = new List<string>();

        internal CollectionRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public CollectionRequest<T> Filter(string value)
        {
            _query.Add("$filter=" + value);
            return this;
        }

        public CollectionRequest<T> Select(string value)
        {
            _query.Add("$select=" + value);
            return this;
        }

        public Task<CollectionPage<T>> GetAsync() => CollectionPage<T>.GetAsync(_client, _query.Count == 0 ? _url : _url + "?" + string.Join("&", _query));
    }

    /// <summary>
    /// One page of a collection ("value"); the "@odata.nextLink" of the response becomes the next page request.
    /// Members are typed by their "@odata.type".
    /// </summary>
    public class CollectionPage<T> : List<T> where T : DirectoryObject
    {
        public IList<T> CurrentPage => this;

        public NextPageRequest<T> NextPageRequest { get; private set; }

        internal static async Task<CollectionPage<T>> GetAsync(GraphServiceClient client, string url)
        {
            var json = await client.GetJsonAsync(url);
            var page = new CollectionPage<T>();
            foreach (var item in json["value"] as JArray ?? new JArray())
            {
                page.Add((T)item.ToObject(EntityType((string)item["@odata.type"])));
            }
            var nextLink = (string)json["@odata.nextLink"];
            page.NextPageRequest = string.IsNullOrEmpty(nextLink) ? null : new NextPageRequest<T>(client, nextLink);
            return page;
        }

        private static Type EntityType(string odataType)
        {
            if (odataType == "#microsoft.graph.user" && typeof(T).IsAssignableFrom(typeof(User))) return typeof(User);
            if (odataType == "#microsoft.graph.group" && typeof(T).IsAssignableFrom(typeof(Group))) return typeof(Group);
            return typeof(T);
        }
    }

    public class NextPageRequest<T> where T : DirectoryObject
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal NextPageRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public Task<CollectionPage<T>> GetAsync() => CollectionPage<T>.GetAsync(_client, _url);
    }
}
