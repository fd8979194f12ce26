// Stand-in for the outside servers the Flow server talks to (FlowHome, the upgrade companion, the push
// relay). Usage: FlowHome.exe flowhome|companion|push [port] (defaults 8090, 8092, 8091 as in the server's Web.config)
// The push relay delivers to the device tokens its push providers know: FLOWHOME_PUSH_TOKENS ("token;token;...").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Classic.Upgrade.Companion.Models;
using ElbeRix.PushService.Shared.Models.v1_0;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FlowHome
{
    internal static class Program
    {
        private static readonly HashSet<string> KnownTokens = new HashSet<string>(
            (Environment.GetEnvironmentVariable("FLOWHOME_PUSH_TOKENS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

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

                var answer = Answer(role, context.Request.Url.AbsolutePath, body, out var status);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = role == "companion" ? "text/plain" : "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Answer(string role, string path, string body, out int status)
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
                        return Ingest(body, out status);
                    }
                    status = 404;
                    return "Not found";
                default:
                    if (path == "/api/v1.0/push/notifications")
                    {
                        return Push(body, out status);
                    }
                    status = 404;
                    return "[]";
            }
        }

        /// <summary>
        /// Takes the usage update (Classic.Upgrade.Companion.Models' UpdateDto as the server posts it) and answers
        /// "Success" only for a whole upload: server properties and all four lists, each execution naming a workflow
        /// and a connector of the upload.
        /// </summary>
        private static string Ingest(string body, out int status)
        {
            UpdateDto update;
            try
            {
                update = JsonConvert.DeserializeObject<UpdateDto>(body);
            }
            catch (JsonException ex)
            {
                status = 400;
                return "Invalid upload: " + ex.Message;
            }
            var problem = update?.ServerProperty == null || update.Executions == null || update.Workflows == null || update.Connectors == null || update.Users == null
                ? "the server properties, executions, workflows, connectors or users are missing"
                : update.Executions.Where(e => !update.Workflows.Any(w => w.Id == e.WorkflowId) || !update.Connectors.Any(c => c.Key == e.ConnectorKey))
                    .Select(e => $"the execution of workflow {e.WorkflowId} with connector {e.ConnectorKey} names no workflow or connector of the upload").FirstOrDefault();
            if (problem != null)
            {
                status = 400;
                return "Invalid upload: " + problem;
            }
            status = 200;
            Console.WriteLine($"ingested {update.Executions.Sum(e => e.Executions)} executions of {update.Workflows.Count} workflows, {update.Connectors.Count} connectors, {update.Users.Count} users");
            return "Success";
        }

        /// <summary>
        /// Takes one notification (ElbeRix.PushService.Shared's PushNotificationModel, as
        /// ElbeRix.Flow.Server.SharedServices posts it) or a list of them and answers one result each: a token no
        /// provider knows is invalid, and a notification is valid when it reaches at least one device.
        /// </summary>
        private static string Push(string body, out int status)
        {
            List<PushNotificationModel> notifications;
            try
            {
                var posted = JToken.Parse(body);
                notifications = posted is JArray ? posted.ToObject<List<PushNotificationModel>>() : new List<PushNotificationModel> { posted.ToObject<PushNotificationModel>() };
            }
            catch (JsonException ex)
            {
                status = 400;
                return JsonConvert.SerializeObject(ex.Message);
            }
            status = 200;
            return JsonConvert.SerializeObject(notifications.Select(n =>
            {
                var tokens = n?.Tokens ?? new List<KeyValuePair<string, string>>();
                var invalid = tokens.Select(t => t.Value).Where(t => !KnownTokens.Contains(t ?? "")).ToList();
                return new PushNotificationResultModel(tokens.Count > invalid.Count, string.Join(",", tokens.Select(t => t.Key).Distinct()),
                    invalid, new List<KeyValuePair<string, string>>(), invalid.Count > 0);
            }).ToList());
        }
    }
}
