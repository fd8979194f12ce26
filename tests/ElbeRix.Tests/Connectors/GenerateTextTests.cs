/*
 * Runs GenerateTextConnector with the template Hello {name}, where name comes from Input, sending
 * the rendered text to a file, a TCP server and an HTTP listener in turn. Task builds the step XML
 * directly in the connector's namespace, with the target type, UTF8 encoding and the target path
 * or address. The TCP and HTTP tests start a one-shot server task before running the step and
 * await it afterwards, so an exception in the server also fails the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.GenerateText;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class GenerateTextTests
    {
        /// <summary>
        /// Shared by all three tests and only read, so one static dictionary is enough.
        /// </summary>
        private static readonly Dictionary<string, Trinket> Input = new Dictionary<string, Trinket> { { "name", StringTrinket.Create("Ada") } };

        private static XElement Task(string type, string target)
        {
            XNamespace ns = GenerateTextConnector.Namespace;
            return new XElement(ns + "generateText", new XAttribute("targetType", type), new XAttribute("encoding", "UTF8"), new XAttribute("reversible", "false"),
                new XElement(ns + "target", target), new XElement(ns + "data", "Hello {name}"));
        }

        [Fact]
        public async Task WritesTheRenderedTemplateToTheFile()
        {
            var path = Path.GetTempFileName();
            var result = await ConnectorRun.Run(new GenerateTextConnector(), Task("File", path), Input);
            Assert.Equal(path, result.ToString());
            // The file may begin with a byte-order mark, which is trimmed before the text is
            // compared.
            Assert.Equal("Hello Ada", File.ReadAllText(path).TrimStart('\uFEFF'));
        }

        [Fact]
        public async Task SendsOverTcpAndReturnsTheReply()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint
            // when the target is built.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = System.Threading.Tasks.Task.Run(async () =>
            {
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var stream = client.GetStream();
                    var buffer = new byte[64];
                    var text = "";
                    // Reading stops once the text ends with Ada, the last word of the rendered
                    // template.
                    while (!text.EndsWith("Ada"))
                    {
                        // The text may arrive in more than one piece (the byte-order mark first).
                        var read = await stream.ReadAsync(buffer, 0, buffer.Length);
                        text += Encoding.UTF8.GetString(buffer, 0, read).TrimStart('\uFEFF');
                    }
                    // The reply is the received text with got in front, and the connector returns
                    // it as the step's result.
                    var reply = Encoding.UTF8.GetBytes("got " + text);
                    await stream.WriteAsync(reply, 0, reply.Length);
                }
            });
            // A TCP target is written as host:port.
            var result = await ConnectorRun.Run(new GenerateTextConnector(), Task("TCP", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port), Input);
            await server;
            listener.Stop();
            Assert.Equal("got Hello Ada", result.ToString());
        }

        [Fact]
        public async Task PostsOverHttpAndReturnsTheBody()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/text/";
            using (var listener = new HttpListener { Prefixes = { url } })
            {
                listener.Start();
                var server = System.Threading.Tasks.Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // The reply holds the request method and body, so the result shows both that
                    // POST was used and what was sent.
                    var reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + body);
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                var result = await ConnectorRun.Run(new GenerateTextConnector(), Task("HTTP", url), Input);
                await server;
                Assert.Equal("POST Hello Ada", result.ToString());
            }
        }
    }
}
