// Stand-in for the outside servers the Flow server talks to (FlowHome, the upgrade companion, the push
// relay). Usage: FlowHome.exe flowhome|companion|push [port]   (defaults 8090, 8092, 8091 as in 068's Web.config)
using System;
using System.IO;
using System.Net;
using System.Text;

namespace FlowHome
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var role = args.Length > 0 ? args[0].ToLowerInvariant() : "flowhome";
            int defaultPort;
            switch (role)
            {
                case "flowhome": defaultPort = 8090; break;
                case "push": defaultPort = 8091; break;
                case "companion": defaultPort = 8092; break;
                default:
                    Console.Error.WriteLine("usage: FlowHome.exe flowhome|companion|push [port]");
                    return 2;
            }
            var port = args.Length > 1 ? int.Parse(args[1]) : defaultPort;

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            Console.WriteLine($"{role} stand-in listening on port {port}");
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Console.WriteLine($"{DateTime.UtcNow:o} {context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {body}");

                var answer = Answer(role, context.Request.Url.AbsolutePath, out var status);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = role == "companion" ? "text/plain" : "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Answer(string role, string path, out int status)
        {
            status = 200;
            switch (role)
            {
                case "flowhome":
                    // Every FlowHome operation fails: licence checks stay in force.
                    return "{\"Result\":null,\"Failure\":{\"Error\":\"FlowHome is not available here: no licence or installation service.\"}}";
                case "companion":
                    if (path.EndsWith("/ingest", StringComparison.Ordinal))
                    {
                        return "Success";
                    }
                    status = 404;
                    return "Not found";
                default:
                    if (path == "/api/v1.0/push/notifications")
                    {
                        return "[{\"ValidNotification\":true,\"ContainsNotificationDetails\":false,\"InvalidTokens\":[],\"ReplacedTokens\":[]}]";
                    }
                    status = 404;
                    return "[]";
            }
        }
    }
}
