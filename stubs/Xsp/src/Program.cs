// Stand-in for Mono's ASP.NET host xsp4. Debian's mono-xsp4 does not start under Mono 6.8 (it loads the TLS types that
// Mono.Security no longer has), so this small host serves a web application folder the same way: an HttpListener on
// 127.0.0.1 hands each request to System.Web's HttpRuntime in the application's own domain (Global.asax, Web.config,
// handlers, pages). Usage: mono Xsp.exe --port 8080 --root <web application folder> [--logon-user DOMAIN\user]
// --logon-user stands in for IIS's Windows authentication: it is handed to the application as LOGON_USER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Xsp
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = 8080;
            var root = ".";
            string logonUser = null;
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--root") root = args[i + 1];
                if (args[i] == "--logon-user") logonUser = args[i + 1];
            }
            root = Path.GetFullPath(root);
            // The application's domain loads the worker from its own bin folder.
            var self = typeof(Program).Assembly.Location;
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            File.Copy(self, Path.Combine(root, "bin", Path.GetFileName(self)), true);
            var worker = (Worker)ApplicationHost.CreateApplicationHost(typeof(Worker), "/", root);
            var listener = new HttpListener();
            // Only loopback prefixes are registered, so this host answers local clients only and
            // has no option to choose an address, unlike xsp4, which by default listens on every
            // address and takes --address to pick one.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ for " + root);
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(worker, context, port, logonUser));
            }
        }

        private static void Serve(Worker worker, HttpListenerContext context, int port, string logonUser)
        {
            try
            {
                var request = context.Request;
                var headers = new List<string>();
                foreach (string name in request.Headers)
                {
                    headers.Add(name);
                    headers.Add(request.Headers[name]);
                }
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                var output = worker.Process(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query.TrimStart('?'),
                    headers.ToArray(), body, port, logonUser, out var status, out var responseHeaders);
                context.Response.StatusCode = status;
                for (var i = 0; i < responseHeaders.Length; i += 2)
                {
                    if (string.Equals(responseHeaders[i], "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (string.Equals(responseHeaders[i], "Content-Type", StringComparison.OrdinalIgnoreCase))
                        context.Response.ContentType = responseHeaders[i + 1];
                    else
                        context.Response.AddHeader(responseHeaders[i], responseHeaders[i + 1]);
                }
                context.Response.ContentLength64 = output.Length;
                context.Response.OutputStream.Write(output, 0, output.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    /// <summary>Lives in the application's domain and runs one request through HttpRuntime.</summary>
    public class Worker : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public byte[] Process(string verb, string path, string query, string[] headers, byte[] body, int port, string logonUser,
            out int status, out string[] responseHeaders)
        {
            var request = new Request(path.TrimStart('/'), query, verb, headers, body, port, logonUser);
            HttpRuntime.ProcessRequest(request);
            // The worker blocks here until EndOfRequest or CloseConnection and then hands back the
            // whole buffered output, so nothing the application flushes early reaches the client
            // before the request ends, whereas xsp4 sends flushed output as it goes.
            request.Done.WaitOne();
            status = request.Status;
            responseHeaders = request.ResponseHeaders.ToArray();
            return request.Output.ToArray();
        }
    }

    internal class Request : SimpleWorkerRequest
    {
        private readonly string _verb;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly byte[] _body;
        private readonly int _port;
        private readonly string _logonUser;
        private readonly string _page;
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public readonly MemoryStream Output = new MemoryStream();
        public readonly List<string> ResponseHeaders = new List<string>();
        public int Status = 200;

        public Request(string page, string query, string verb, string[] headers, byte[] body, int port, string logonUser)
            : base(page, query, TextWriter.Null)
        {
            _verb = verb;
            for (var i = 0; i < headers.Length; i += 2) _headers[headers[i]] = headers[i + 1];
            _body = body;
            _port = port;
            _logonUser = logonUser;
            _page = page;
        }

        // The whole path is the file path, so handlers mapped to paths such as api/BasicAdmin/X are found.
        public override string GetFilePath() => "/" + _page;
        public override string GetUriPath() => "/" + _page;
        public override string GetPathInfo() => "";
        public override string GetHttpVerbName() => _verb;
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetLocalPort() => _port;
        public override string GetServerName() => "localhost";
        public override string GetServerVariable(string name) =>
            name == "LOGON_USER" && _logonUser != null ? _logonUser : base.GetServerVariable(name);
        public override string GetKnownRequestHeader(int index) =>
            _headers.TryGetValue(GetKnownRequestHeaderName(index), out var value) ? value : null;
        public override string GetUnknownRequestHeader(string name) => _headers.TryGetValue(name, out var value) ? value : null;

        public override string[][] GetUnknownRequestHeaders()
        {
            var unknown = new List<string[]>();
            foreach (var header in _headers)
                if (GetKnownRequestHeaderIndex(header.Key) < 0) unknown.Add(new[] { header.Key, header.Value });
            return unknown.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() => _body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int ReadEntityBody(byte[] buffer, int size) => 0;
        public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;

        public override void SendKnownResponseHeader(int index, string value)
        {
            ResponseHeaders.Add(GetKnownResponseHeaderName(index));
            ResponseHeaders.Add(value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            ResponseHeaders.Add(name);
            ResponseHeaders.Add(value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) => Output.Write(data, 0, length);

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                var read = file.Read(buffer, 0, buffer.Length);
                Output.Write(buffer, 0, read);
            }
        }

        public override void EndOfRequest() => Done.Set();

        // ASP.NET closes the connection instead of ending the request when the application fails to start.
        public override void CloseConnection() => Done.Set();
    }
}
