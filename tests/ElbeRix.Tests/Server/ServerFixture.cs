using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Elberix.Flow.Studio.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>
    /// The built server (ElbeRix.Flow.Server) in the Xsp host on a free port, served from a fresh copy of its web
    /// folder, so its App_Data (store, administrator ADMIN/admin, logs) belongs to this test run. Shared by the
    /// "Server" collection.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process host;
        private readonly StringBuilder output = new StringBuilder();
        private readonly string root;

        public ServerFixture() : this(null)
        {
        }

        /// <param name="appSettings">values for appSettings keys of the copied Web.config</param>
        internal ServerFixture(IDictionary<string, string> appSettings)
        {
            // The test runner may shadow-copy the assembly: the domain's base is the build output.
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "ElbeRix.sln")))
            {
                repo = Path.GetDirectoryName(repo) ?? throw new InvalidOperationException("ElbeRix.sln not found above the test output.");
            }

            var web = Path.Combine(repo, "ElbeRix.Flow.Server");
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "flow-server-" + Guid.NewGuid().ToString("N"))).FullName;
            foreach (var file in new[] { "Web.config", "Global.asax", "Default.aspx", "Connectors.xml" })
            {
                File.Copy(Path.Combine(web, file), Path.Combine(root, file));
            }

            if (appSettings != null)
            {
                var config = XDocument.Load(Path.Combine(root, "Web.config"));
                foreach (var setting in appSettings)
                {
                    config.Root.Element("appSettings").Elements("add").Single(e => (string)e.Attribute("key") == setting.Key).SetAttributeValue("value", setting.Value);
                }

                config.Save(Path.Combine(root, "Web.config"));
            }

            foreach (var file in Directory.GetFiles(Path.Combine(web, "bin"), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(root, "bin", file.Substring(Path.Combine(web, "bin").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Address = "http://127.0.0.1:" + port;

            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(repo, "stubs", "Xsp", "bin", "Debug", "Xsp.exe")}\" --port {port} --root \"{root}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            host = Process.Start(start);
            host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            host.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();

            // The first request starts the application (Global.asax: store, administrator, jobs).
            var deadline = DateTime.UtcNow.AddSeconds(90);
            while (true)
            {
                try
                {
                    if (Http.GetAsync(Address + "/Default.aspx").Result.StatusCode == HttpStatusCode.OK)
                    {
                        break;
                    }
                }
                catch (AggregateException)
                {
                    // Not listening yet.
                }

                if (host.HasExited || DateTime.UtcNow > deadline)
                {
                    string message;
                    lock (output) message = $"The server did not start at {Address}:\n{output}\n{Log}";
                    Dispose();
                    throw new InvalidOperationException(message);
                }

                System.Threading.Thread.Sleep(500);
            }
        }

        public string Address { get; }

        public HttpClient Http { get; } = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>The server's log (App_Data/Logs), for messages of failed assertions.</summary>
        public string Log
        {
            get
            {
                var log = Path.Combine(root, "App_Data", "Logs", "server.log");
                return File.Exists(log) ? File.ReadAllText(log) : "(no log)";
            }
        }

        /// <summary>LogIn as a client of the given type (DESIGNER, Web, ...); the answer with Result (session) or Failure.</summary>
        public Task<JObject> LogIn(string user, string password, string client = "DESIGNER")
            => Call($"api/Authentication/LogIn?USER_NAME={user}&DEVICE_ID=tests&OPERATING_SYSTEM={client}&DEVICE_NAME=tests&SLIM_LOGIN=false",
                null, new JObject { ["FlowPassword"] = password });

        /// <summary>The sitting key (as the SITTING_KEY header takes it) of a successful login of ADMIN.</summary>
        public async Task<string> SignIn()
        {
            var answer = await LogIn("ADMIN", "admin");
            return Assert.IsType<JObject>(answer["Result"])["SittingKey"].ToObject<Guid>().ToShortGuid();
        }

        /// <summary>ADMIN signed in as the Studio's login form does it: the admin session of the Studio.</summary>
        public async Task<AdminSession> StudioSignIn(string client)
        {
            var login = new LoginService(new DesignerClientProvider(client, "tests", TimeSpan.FromSeconds(60)));
            var contact = await login.ConnectToServer(login.ResolveUrl(Address.Substring("http://".Length) + "/"));
            return new AdminSession(await contact.StartSession("ADMIN", "admin", Enumerable.Empty<SharedExternalCredential>(), ""));
        }

        /// <summary>GET, or POST of <paramref name="body"/> as JSON, under the sitting; the JSON answer.</summary>
        public async Task<JObject> Call(string pathAndQuery, string sitting, JToken body = null)
        {
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, Address + "/" + pathAndQuery);
            if (sitting != null)
            {
                request.Headers.Add("SITTING_KEY", sitting);
            }

            if (body != null)
            {
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            }

            var response = await Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{pathAndQuery}: {(int)response.StatusCode} {text}");
            return JObject.Parse(text);
        }

        /// <summary>Asserts that the answer holds no failure (the server's log in the message); the answer.</summary>
        public JObject Ok(JObject answer)
        {
            Assert.True(answer["Failure"]?.Type != JTokenType.Object, answer.ToString() + Log);
            return answer;
        }

        /// <summary>The workflow "greeting = Hello {name}": a user entry point, one assignment, the end.</summary>
        public static Workflow Greeting(Guid id, Guid version)
        {
            var workflow = new Workflow("Hello", false, false, null, id, version, null);
            var assign = new AssignmentStep(workflow, new Assignment("greeting", new TemplateString("Hello {name}")));
            FluidWorkflowBuilder.Connect(workflow.AddEntryPoint(new UserEntryPoint(workflow)), assign);
            FluidWorkflowBuilder.Connect(assign, new EndStep(workflow, new[] { "greeting" }, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
            return workflow;
        }

        /// <summary>
        /// Saves, commits (as its first version, data "&lt;Container/&gt;") and publishes the workflow under its identity and
        /// version as the Studio does, packed by the server's own packing kit; every answer without a failure.
        /// </summary>
        public async Task Publish(string sitting, Workflow workflow, string name, ServerObjectType type, Guid folder = default(Guid))
        {
            const string api = "api/WorkflowAdmin/WorkflowAdmin";
            var id = workflow.Identity;
            var version = workflow.Version;
            Ok(await Call(api + "SaveServerObject", sitting, JObject.FromObject(new { CurrentEditor = "ADMIN", Identifier = id, MetaData = new { Name = name, Type = type, FolderIdentifier = folder } })));
            Ok(await Call($"{api}CreateServerObjectVersion?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}"
                          + $"&ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID={Guid.Empty.ToShortGuid()}&ADMIN_FORCE_CREATE_VERSION=true", sitting));
            Ok(await Call(api + "SaveServerObjectVersionData", sitting, JObject.FromObject(new { VersionIdentifier = version, Data = "<Container/>" })));
            var commit = Ok(await Call($"{api}CommitServerObjectVersion?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}&ADMIN_COMMIT_MESSAGE=first", sitting));
            Assert.Equal(1, (int)commit["Result"]["VersionNumber"]);
            var kit = new NoneStatics(null, null).PackingKit;
            Ok(await Call(api + "PublishServerObject", sitting, JObject.FromObject(new
            {
                PublishMessage = "first",
                WorkflowHeader = new { Identity = id, Version = version, CanBeStartedWithoutParameters = true },
                SerializedWorkflow = await kit.PackAndWrite(workflow),
                SerializedConnectorTaskCollection = await kit.PackAndWrite(new ConnectorTaskCollection())
            })));
        }

        /// <summary>Runs the published workflow through rpc/json2 as ADMIN with the JSON input; the JSON answer.</summary>
        public async Task<JObject> RunJson2(Guid id, string input, string password = "admin")
        {
            var request = new HttpRequestMessage(HttpMethod.Post, $"{Address}/rpc/json2/{id.ToShortGuid()}")
            {
                Content = new StringContent(input, Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("ADMIN:" + password)));
            return JObject.Parse(await (await Http.SendAsync(request)).Content.ReadAsStringAsync());
        }

        public void Dispose()
        {
            try
            {
                if (!host.HasExited)
                {
                    host.Kill();
                    host.WaitForExit(10000);
                }
            }
            catch (InvalidOperationException)
            {
                // Already gone.
            }

            Http.Dispose();
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
                // A file still held open; the temp folder is cleaned later.
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
