/*
 * Hosts the storage services in a separate AppDomain, whose config file adds a storage folder and
 * the address of an HttpListener that answers sitting validation. Tests call the services
 * in-process through a marshalled Host, which takes a verb, path, sitting and JSON body and
 * returns the status and body as strings. StorageServicesTests checks routing and sitting refusal,
 * then stores folders, documents, posts, comments and post images. The fixture is a class fixture,
 * so all tests share one store; each test therefore picks its posts by title or id rather than by
 * count.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Storage.Services;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Tests.Connectors;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.Text;
using NServiceKit.ServiceHost;
using Xunit;

namespace ElbeRix.Tests.Storage
{
    /// <summary>
    /// The storage services (ElbeRix.Flow.Storage.Services) as their Global.asax starts them, in an application domain
    /// whose config file holds the Web.config's settings: StoragePath in a fresh folder, flowServerAddress at a
    /// listener that plays the Flow server's ValidateSitting (one sitting key is valid).
    /// </summary>
    public sealed class StorageHostFixture : IDisposable
    {
        /// <summary>
        /// The only sitting key the fake validation endpoint accepts; the test helper sends it with
        /// every call.
        /// </summary>
        public readonly Guid Sitting = Guid.NewGuid();
        private readonly HttpListener flowServer = new HttpListener();
        private readonly AppDomain domain;
        private readonly string storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// GetTempFileName creates an empty file, which config.Save later overwrites with the
        /// merged configuration.
        /// </summary>
        private readonly string configFile = Path.GetTempFileName();

        public StorageHostFixture()
        {
            // HttpListener prefixes must end with a slash; the same address becomes
            // flowServerAddress in the config.
            var address = $"http://127.0.0.1:{ConnectorRun.FreePort()}/";
            flowServer.Prefixes.Add(address);
            flowServer.Start();
            // The answering loop runs in the background before the storage domain starts, so
            // validation calls made by the services get a reply.
            Task.Run(PlayFlowServer);

            // Starts from the test runner's own config so its other settings carry into the new
            // domain; appSettings is created when missing.
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            if (config.Root.Element("appSettings") == null)
            {
                config.Root.AddFirst(new XElement("appSettings"));
            }

            config.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "flowServerAddress"), new XAttribute("value", address)),
                new XElement("add", new XAttribute("key", "StoragePath"), new XAttribute("value", storage)));
            config.Save(configFile);
            // The new domain shares the base directory, so it loads the same assemblies, but reads
            // its settings from the written config file.
            domain = AppDomain.CreateDomain("storage", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            // Host derives from MarshalByRefObject, so this returns a proxy: its constructor and
            // every Call run inside the storage domain.
            Host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
        }

        public Host Host { get; }

        private async Task PlayFlowServer()
        {
            while (flowServer.IsListening)
            {
                var context = await flowServer.GetContextAsync();
                // A request counts as valid only on the ValidateSitting path with the fixture's
                // formatted sitting; any other request gets a JSON failure body with the default
                // status.
                var valid = context.Request.Url.AbsolutePath == "/api/Authentication/ValidateSitting" && context.Request.Headers["SITTING_KEY"] == RemoteServerBase.Format(Sitting);
                var body = Encoding.UTF8.GetBytes(valid ? "{\"Result\":null}" : "{\"Result\":null,\"Failure\":{\"Reason\":0,\"DetailText\":\"Unknown sitting\"}}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // The domain is unloaded first, so the app host stops before its listener, config file
            // and storage folder are removed.
            AppDomain.Unload(domain);
            flowServer.Close();
            File.Delete(configFile);
            Directory.Delete(storage, true);
        }
    }

    /// <summary>The app host inside the storage domain: requests go in as the handler factory passes them on.</summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// Field initialisers run inside the storage domain, so the app host and its settings
        /// belong to that domain.
        /// </summary>
        private readonly Global.StorageAppHost host = new Global.StorageAppHost();

        public Host()
        {
            host.Init();
        }

        /// <summary>Status code and JSON answer of one request.</summary>
        public string[] Call(string verb, string path, Guid? sitting, string json)
        {
            var headers = new NameValueCollection();
            // With no sitting the header is left out; the tests expect WebInvalidSittingException
            // in that case.
            if (sitting != null)
            {
                headers["SITTING_KEY"] = sitting.ToString();
            }

            var output = new MemoryStream();
            var response = new HttpResponseContext(output);
            // A null body becomes an empty stream; the result is plain strings so it can cross
            // back to the test domain.
            host.ProcessRequest(new HttpRequestContext(verb, path, null, headers, new MemoryStream(Encoding.UTF8.GetBytes(json ?? ""))), response);
            return new[] { response.StatusCode.ToString(), Encoding.UTF8.GetString(output.ToArray()) };
        }
    }

    public class StorageServicesTests : IClassFixture<StorageHostFixture>
    {
        private readonly StorageHostFixture storage;

        public StorageServicesTests(StorageHostFixture storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Comparing with "ok" makes a failing status show both the code and the body in the
        /// assertion message; 200 and 204 both count as success.
        /// </summary>
        private string Call(string verb, string path, string json = null)
        {
            var answer = storage.Host.Call(verb, path, storage.Sitting, json);
            Assert.Equal("ok", answer[0] == "200" || answer[0] == "204" ? "ok" : string.Join(" ", answer));
            return answer[1];
        }

        [Fact]
        public void RoutesPostsToThePostStackServiceAndAnswersJson()
        {
            var posts = Call("POST", "/api/posts", "{\"StartIndex\":0,\"PageSize\":10}").FromJson<PostsResponse>();
            Assert.NotNull(posts.Posts);
            Assert.False(posts.HasOlderPost);
        }

        [Fact]
        public void RefusesRequestsWithoutAValidSitting()
        {
            // No sitting header gives status 500 with WebInvalidSittingException.
            var missing = storage.Host.Call("POST", "/api/posts", null, "{}");
            Assert.Equal("500", missing[0]);
            Assert.Equal("WebInvalidSittingException", missing[1].FromJson<ErrorResponse>().ResponseStatus.ErrorCode);

            // A sitting the fake server refuses gives WebInactiveSittingException instead.
            var unknown = storage.Host.Call("POST", "/api/posts", Guid.NewGuid(), "{}");
            Assert.Equal("500", unknown[0]);
            Assert.Equal("WebInactiveSittingException", unknown[1].FromJson<ErrorResponse>().ResponseStatus.ErrorCode);
        }

        [Fact]
        public void StoresAFolderAndADocumentAndAPostWithAComment()
        {
            // The node call answers with the new folder id as bare text, so it is parsed as an
            // int.
            var folder = int.Parse(Call("PUT", "/api/node", "{\"Title\":\"Root\"}"));
            var content = Encoding.UTF8.GetBytes("quarterly numbers");
            // Content travels as Base64 in the JSON and comes back as bytes in the
            // DocumentResponse.
            Call("POST", "/api/document", $"{{\"Title\":\"Report\",\"ParentId\":{folder},\"Content\":\"{Convert.ToBase64String(content)}\"}}");
            var listed = Call("GET", $"/api/documentfromnode/{folder}").FromJson<DocumentResponse[]>();
            // The folder was just made, so it holds exactly this one document.
            var document = Assert.Single(listed);
            Assert.Equal("Report", document.Title);
            Assert.Equal(content, Call("GET", "/api/document/" + document.Id).FromJson<DocumentResponse>().Content);

            Call("PUT", "/api/post", "{\"Title\":\"News\",\"BodyTitle\":\"Q3\",\"Description\":\"Numbers are in\"}");
            // Picked by title, because the shared store also holds posts from other tests.
            var post = Call("POST", "/api/posts", "{\"StartIndex\":0,\"PageSize\":10}").FromJson<PostsResponse>().Posts.Single(p => p.Title == "News");
            var comment = Call("PUT", "/api/comment", $"{{\"PostId\":{post.Id},\"Text\":\"Nice\",\"User\":\"jane\"}}").FromJson<CommentResponse>();
            Assert.Equal("Nice", comment.Text);
            var again = Call("POST", "/api/posts", "{\"StartIndex\":0,\"PageSize\":10}").FromJson<PostsResponse>().Posts.Single(p => p.Id == post.Id);
            // The comment appears on the post when it is read back, under the user given when it
            // was saved.
            Assert.Equal("jane", Assert.Single(again.Comments).UserName);
        }

        [Fact]
        public void KeepsTheImageGivenToAPostOnUpdate()
        {
            Call("PUT", "/api/post", "{\"Title\":\"Picnic\",\"BodyTitle\":\"Friday\",\"Description\":\"In the park\"}");
            var post = Call("POST", "/api/posts", "{\"StartIndex\":0,\"PageSize\":10}").FromJson<PostsResponse>().Posts.Single(p => p.Title == "Picnic");
            var image = Encoding.UTF8.GetBytes("a map of the park");
            // The update carries only the post id and a document; the test expects the document's
            // bytes to become the post's Image.
            Call("PUT", "/api/updatepost", $"{{\"Id\":{post.Id},\"Document\":{{\"Title\":\"map.png\",\"Content\":\"{Convert.ToBase64String(image)}\"}}}}");
            var updated = Call("POST", "/api/posts", "{\"StartIndex\":0,\"PageSize\":10}").FromJson<PostsResponse>().Posts.Single(p => p.Id == post.Id);
            Assert.Equal(image, updated.Image);
        }
    }
}
