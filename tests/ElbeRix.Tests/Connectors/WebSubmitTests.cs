/*
 * Tests the web-submit connector against an in-process HttpListener on a free loopback port, one
 * request per test. Each test starts the listener and a server task that answers with what it
 * received: credentials, body or query, or headers. It then builds the step's XML task element,
 * runs it through ConnectorRun, and awaits the server task before asserting on the returned
 * record's StatusCode, Contents and Headers. Submit and Input serve the first two tests. The last
 * test checks only the cookie-to-table conversion.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.WebSubmit;
using ElbeRix.Flow.Connector.WebSubmit.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class WebSubmitTests
    {
        /// <summary>
        /// All task elements below are built in the namespace the connector itself exposes.
        /// </summary>
        private static readonly XNamespace Ns = WebSubmitConnector.Namespace;

        /// <summary>Runs the step against a Basic-authenticating listener that answers "user:password body".</summary>
        private static async Task<RecordTrinket> Submit(string method, Dictionary<string, Trinket> input, Dictionary<string, string> config, string user, string password)
        {
            // HttpListener prefixes must end in '/'. The same string is used as listener prefix,
            // task url and configuration entry.
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/form/";
            // The Basic scheme makes the listener challenge requests without credentials and
            // expose the decoded user and password on the identity.
            using (var listener = new HttpListener { Prefixes = { url }, AuthenticationSchemes = AuthenticationSchemes.Basic })
            {
                listener.Start();
                // The handler runs on its own task so it can answer while the step is awaited
                // below; it serves exactly one request.
                var server = Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    var identity = (HttpListenerBasicIdentity)context.User.Identity;
                    // For post the fields arrive URL-encoded in the body; for get they arrive in
                    // the query, which keeps its leading '?', as the second test's expected text
                    // shows.
                    var body = method == "post" ? new StreamReader(context.Request.InputStream).ReadToEnd() : context.Request.Url.Query;
                    context.Response.Headers.Add("X-Seen", "yes");
                    var reply = Encoding.UTF8.GetBytes(identity.Name + ":" + identity.Password + " " + body);
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                // The element is named after the method. One mapping sends variable 'name' as
                // field 'who'. The other sends record set 'lines', whose 'item' column becomes one
                // 'item' field per row.
                var task = new XElement(Ns + method, new XElement(Ns + "url", url), new XElement(Ns + "inputMappings",
                    new XElement(Ns + "mapping", new XAttribute("variable", "name"), new XAttribute("formField", "who")),
                    new XElement(Ns + "mapping", new XAttribute("recordSet", "lines"), new XElement(Ns + "field", new XAttribute("column", "item"), new XAttribute("formField", "item")))));
                // This writes into the caller's dictionary.
                config["url"] = url;
                // user and password are the run's credentials; passing empty strings leaves the
                // configured userName and password to be sent, as the second test relies on.
                var result = (RecordTrinket)await ConnectorRun.Run(new WebSubmitConnector(), task, input, config, user, password);
                // Awaiting the server rethrows any failure inside the handler, such as a failed
                // identity cast, instead of losing it.
                await server;
                return result;
            }
        }

        /// <summary>
        /// A new dictionary per call. The space in the string and the two-row table check '+'
        /// encoding and repeated fields.
        /// </summary>
        private static Dictionary<string, Trinket> Input() => new Dictionary<string, Trinket>
        {
            { "name", StringTrinket.Create("Ada L") },
            { "lines", new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "item" }, new[] { new Trinket[] { StringTrinket.Create("pen") }, new Trinket[] { StringTrinket.Create("ink") } })) },
        };

        [Fact]
        public async Task PostsTheMappedFormWithTheRunnersCredentials()
        {
            var result = await Submit("post", Input(), new Dictionary<string, string>(), "jane", "pw");
            Assert.Equal("OK", result["StatusCode"].ToString());
            // Credentials first, then 'who' with the space encoded as '+', then one item field per
            // table row in row order.
            Assert.Equal("jane:pw who=Ada+L&item=pen&item=ink", result["Contents"].ToString());
            Assert.Contains("X-Seen", result["Headers"].ToString());
        }

        [Fact]
        public async Task WithoutRunCredentialsTheConfiguredUserAndPasswordAreSent()
        {
            // The run credentials are empty, so the listener must see the configured pair instead.
            var result = await Submit("get", Input(), new Dictionary<string, string> { { "userName", "svc" }, { "password", "secret" } }, "", "");
            Assert.Equal("svc:secret ?who=Ada+L&item=pen&item=ink", result["Contents"].ToString());
        }

        [Fact]
        public async Task ConfiguredHeadersAreSentWithTheirValues()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/form/";
            // No authentication scheme here: the request needs no credentials.
            using (var listener = new HttpListener { Prefixes = { url } })
            {
                listener.Start();
                var server = Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    var reply = Encoding.UTF8.GetBytes(context.Request.Headers["X-Token"] + " " + context.Request.Headers["Accept"]);
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                // An empty inputMappings element sends no fields, so only the headers matter.
                var task = new XElement(Ns + "get", new XElement(Ns + "url", url), new XElement(Ns + "inputMappings"));
                var result = (RecordTrinket)await ConnectorRun.Run(new WebSubmitConnector(), task, Input(),
                    new Dictionary<string, string> { { "headers", "X-Token=a=b;Accept=text/plain" } });
                await server;
                Assert.Equal("a=b text/plain", result["Contents"].ToString());
            }
        }

        [Fact]
        public async Task ACommandWithoutInputMappingsSubmitsNoFields()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/form/";
            using (var listener = new HttpListener { Prefixes = { url } })
            {
                listener.Start();
                var server = Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    // The brackets make an empty body show as "[]" rather than an empty string.
                    var reply = Encoding.UTF8.GetBytes("[" + new StreamReader(context.Request.InputStream).ReadToEnd() + "]");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                // No inputMappings element at all; the step must still send an empty body.
                var task = new XElement(Ns + "post", new XElement(Ns + "url", url));
                var result = (RecordTrinket)await ConnectorRun.Run(new WebSubmitConnector(), task, Input());
                await server;
                Assert.Equal("[]", result["Contents"].ToString());
            }
        }

        [Fact]
        public async Task CookieTableRowsCarryTheCookieFields()
        {
            // ToTrinketProvider exposes the collection as a table whose rows carry the cookie's
            // Name and Value columns.
            var cookies = new CookieCollection { new Cookie("session", "abc", "/", "example.com") };
            var rows = await new TableTrinket(cookies.ToTrinketProvider()).ToRecords();
            Assert.Equal("session=abc", rows[0]["Name"] + "=" + rows[0]["Value"]);
        }
    }
}
