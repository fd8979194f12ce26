/*
 * Starts the server site and the portal site under mono, each from a temporary copy of its web
 * folder and on its own free loopback port, with each site's Web.config pointing at the other's
 * address. It then builds shared test data over HTTP: it signs in as ADMIN, publishes the Planning
 * data-source workflow with five tables, publishes and runs a handover workflow, and imports a
 * portal tab with six portlets. The setup steps run in this order because every call after sign-in
 * sends the sitting key and the tab import references the Planning id. If any step fails, the
 * output collected from the processes goes into the exception and everything started so far is
 * disposed. PortalCollection lets the test classes of that collection share one instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Portal
{
    /// <summary>
    /// The server (ElbeRix.Flow.Server) and the example Portal host (ElbeRix.Portal/host) in stubs/Xsp, each from a
    /// fresh copy of its web folder and pointing at the other; a published data-source workflow "Planning" with the
    /// tables the portlets read, and one portal tab (imported through the Portal's tab API) with a portlet of each kind
    /// configured on those tables.
    /// </summary>
    public sealed class PortalFixture : IDisposable
    {
        /// <summary>
        /// One entry per started site, in start order, holding the process, its temporary root and
        /// its captured output. Log reads sites[0], which is the server because it is started
        /// first.
        /// </summary>
        private readonly List<(Process Process, string Root, StringBuilder Output)> sites = new List<(Process, string, StringBuilder)>();

        public PortalFixture()
        {
            // Walks up from the test output folder to the folder holding ElbeRix.sln. At the file
            // system root GetDirectoryName returns null, which ends the search with an exception.
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "ElbeRix.sln")))
            {
                repo = Path.GetDirectoryName(repo) ?? throw new InvalidOperationException("ElbeRix.sln not found above the test output.");
            }

            // Both ports are picked before either site starts, because each site's Web.config has
            // to name the other site's address.
            Server = "http://127.0.0.1:" + FreePort();
            Portal = "http://127.0.0.1:" + FreePort();
            try
            {
                // The server copy also receives Default.aspx and Connectors.xml, and its
                // flowPortalAddress setting points at the portal. The portal copy receives only
                // Global.asax and bin besides its Web.config.
                Start(repo, Path.Combine(repo, "ElbeRix.Flow.Server"), Server, "flowPortalAddress", Portal, "Default.aspx", "Connectors.xml");
                Start(repo, Path.Combine(repo, "ElbeRix.Portal", "host"), Portal, "flowServerAddress", Server);
                // Wait returns on the first HTTP answer of any status, so these requests only show
                // that each application is up.
                Wait(Server + "/Default.aspx");
                Wait(Portal + "/api/isAlive");
                // GetResult blocks on each async setup step, since a constructor cannot await.
                Sitting = SignIn().GetAwaiter().GetResult();
                Workflow = PublishPlanning().GetAwaiter().GetResult();
                Approval = RunApproval().GetAwaiter().GetResult();
                Portlets = ImportTab().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // The output is gathered before Dispose kills the processes and deletes their
                // folders.
                var output = string.Join("\n", sites.Select(s => s.Output.ToString()));
                Dispose();
                throw new InvalidOperationException("The server and the Portal host did not start:\n" + output, ex);
            }
        }

        public string Server { get; }

        public string Portal { get; }

        /// <summary>
        /// The long timeout leaves room for the first requests, which start the applications.
        /// </summary>
        public HttpClient Http { get; } = new HttpClient { Timeout = TimeSpan.FromSeconds(90) };

        /// <summary>The sitting key of ADMIN (a Guid, as the Portal sends it).</summary>
        public Guid Sitting { get; }

        /// <summary>The data-source workflow (tables Tasks, Dependencies, Resources, Assignments, Markers).</summary>
        public Guid Workflow { get; }

        /// <summary>The multi-user workflow whose run left one task (a handover to Company/Sales pegged to ADMIN).</summary>
        public Guid Approval { get; }

        /// <summary>The imported tab's code and its portlets' ids by portlet type.</summary>
        public Guid TabCode { get; private set; }

        /// <summary>
        /// Maps each portlet type to the id the portal gave it on import. Source looks portlet ids
        /// up here.
        /// </summary>
        public Dictionary<string, int> Portlets { get; }

        /// <summary>
        /// Used in failed assertions to show what the server logged.
        /// </summary>
        public string Log()
        {
            var log = Path.Combine(sites[0].Root, "App_Data", "Logs", "server.log");
            return File.Exists(log) ? File.ReadAllText(log) : "(no log)";
        }

        /// <summary>GET, or POST of <paramref name="body"/> as JSON, with the sitting key; the JSON answer.</summary>
        public async Task<JToken> Call(string url, object body = null)
        {
            // A null body means GET. Any other body is turned into JSON with JToken.FromObject and
            // sent as a UTF-8 POST.
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
            // The key is sent in short Guid form. During SignIn itself Sitting is not yet set, so
            // the empty Guid is sent.
            request.Headers.Add("SITTING_KEY", Sitting.ToShortGuid());
            if (body != null)
            {
                request.Content = new StringContent(JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            }

            var response = await Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            // A status other than success fails the test and reports the URL, the status, the body
            // and the server log.
            Assert.True(response.IsSuccessStatusCode, $"{url}: {(int)response.StatusCode} {text}\n{Log()}");
            // An empty body gives null, so a caller that indexes into the answer needs a route
            // that returns JSON.
            return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
        }

        /// <summary>A portlet route's request on the workflow's <paramref name="output"/> table.</summary>
        public object Source(string portletType, string output) => new { DataSourceType = "Workflow", WorkflowId = Workflow, OutputVariable = output, PortletId = Portlets[portletType], RefreshWorkflowCache = true };

        private async Task<Guid> SignIn()
        {
            // Logs in as ADMIN with the password in the JSON body. Result.SittingKey from the
            // answer becomes the key for every later call.
            var answer = await Call($"{Server}/api/Authentication/LogIn?USER_NAME=ADMIN&DEVICE_ID=tests&OPERATING_SYSTEM=DESIGNER&DEVICE_NAME=tests&SLIM_LOGIN=false", new { FlowPassword = "admin" });
            return answer["Result"]["SittingKey"].ToObject<Guid>();
        }

        /// <summary>
        /// The first row gives the column names and every later row becomes string values, so
        /// numbers and dates are also stored as text. An empty rows array makes rows[0] throw.
        /// </summary>
        private static TableTrinket Table(params string[][] rows) => new TableTrinket(
            new MemoryTableTrinketDataProvider(rows[0], rows.Skip(1).Select(r => r.Select(v => (Trinket)StringTrinket.Create(v)))), rows[0]);

        /// <summary>Saves, commits and publishes a workflow whose steps after the entry <paramref name="steps"/> makes.</summary>
        private async Task<Guid> Publish(string name, SharedPredefinedWorkflowInput input, Func<ElbeRix.Flow.Engine.Model.Workflow, WorkflowStep> steps)
        {
            // A new identity and version for each published workflow.
            var id = Guid.NewGuid();
            var version = Guid.NewGuid();
            var api = Server + "/api/WorkflowAdmin/WorkflowAdmin";
            // Each admin call must succeed over HTTP, and its answer's Failure must be missing or
            // null.
            async Task Ok(string url, object body = null)
            {
                var answer = await Call(url, body);
                Assert.True(answer["Failure"] == null || answer["Failure"].Type == JTokenType.Null, url + ": " + answer);
            }

            // The object is saved, given a version whose source is the empty id, given minimal
            // version data and committed. Only the publish call below carries the real workflow.
            await Ok(api + "SaveServerObject", new { CurrentEditor = "ADMIN", Identifier = id, MetaData = new { Name = name, Type = ServerObjectType.Workflow } });
            await Ok($"{api}CreateServerObjectVersion?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}"
                     + $"&ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID={Guid.Empty.ToShortGuid()}&ADMIN_FORCE_CREATE_VERSION=true");
            await Ok(api + "SaveServerObjectVersionData", new { VersionIdentifier = version, Data = "<Container/>", VersionDependencies = new Guid[0] });
            await Ok($"{api}CommitServerObjectVersion?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}&ADMIN_COMMIT_MESSAGE=first");
            // The model workflow reuses the id and version just created, so the published header
            // and the serialized workflow refer to the saved version.
            var workflow = new ElbeRix.Flow.Engine.Model.Workflow(name, false, false, null, id, version, null);
            // steps receives the workflow and returns the first step, which is connected after a
            // new user entry.
            FluidWorkflowBuilder.Connect(workflow.AddEntryPoint(new UserEntryPoint(workflow)), steps(workflow));
            // The packing kit serializes both the workflow and an empty connector task collection
            // for the publish request.
            var kit = new NoneStatics(null, null).PackingKit;
            await Ok(api + "PublishServerObject", new
            {
                PublishMessage = "first",
                WorkflowHeader = new { Identity = id, Version = version, CanBeStartedWithoutParameters = true, PredefinedWorkflowInput = input },
                SerializedWorkflow = await kit.PackAndWrite(workflow),
                SerializedConnectorTaskCollection = await kit.PackAndWrite(new ConnectorTaskCollection())
            });
            return id;
        }

        /// <summary>The data source: table steps setting Tasks, Dependencies, Resources, Assignments, Markers, and the end returning them.</summary>
        private Task<Guid> PublishPlanning() => Publish("Planning", SharedPredefinedWorkflowInput.DataSourceWorkflow, workflow =>
        {
            // Each key names the variable that its table step sets and the end step returns. The
            // column names are the ones the portlet configurations in ImportTab refer to.
            var tables = new Dictionary<string, TableTrinket>
            {
                ["Tasks"] = Table(new[] { "Id", "Parent", "Title", "Start", "End", "Percent", "Status" },
                    new[] { "T1", "", "Design", "2026-12-14T08:00:00", "2026-12-15T12:00:00", "40", "Open" },
                    new[] { "T2", "", "Build", "2026-12-15T12:00:00", "2026-12-17T16:00:00", "0", "Doing" }),
                ["Dependencies"] = Table(new[] { "Id", "From", "To", "Type" }, new[] { "D1", "T1", "T2", "1" }),
                ["Resources"] = Table(new[] { "Id", "Name" }, new[] { "R1", "Anna" }),
                ["Assignments"] = Table(new[] { "Id", "Task", "Resource", "Units" }, new[] { "A1", "T1", "R1", "6" }, new[] { "A2", "T2", "R1", "4" }),
                ["Markers"] = Table(new[] { "Id", "Lat", "Lng", "Label" }, new[] { "M1", "53.55", "9.99", "Hamburg" })
            };
            // One table step per table, each assigning its table to the variable named by its key.
            var steps = tables.Select(t => new TableStep(workflow, t.Value, t.Key, Enumerable.Empty<DataNode>())).ToList();
            // Connect returns the step it attached, as its other uses here show, so Aggregate
            // chains the list into a line. Its own result is not needed.
            steps.Aggregate((a, b) => FluidWorkflowBuilder.Connect(a, b));
            // The end step returns all five table variables.
            FluidWorkflowBuilder.Connect(steps.Last(), new EndStep(workflow, tables.Keys, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
            // The first table step is returned so that Publish connects it after the entry.
            return steps[0];
        });

        /// <summary>"Approval" hands over to the role Company/Sales, pegged to ADMIN, and is run once (rpc/json2): one task.</summary>
        private async Task<Guid> RunApproval()
        {
            // The handover goes to the role with ADMIN as its user template, followed by a pickup
            // step and an end with no outputs.
            var id = await Publish("Approval", SharedPredefinedWorkflowInput.None, workflow =>
            {
                var handover = new HandoverStep(workflow, new[] { "Company/Sales" }, false, null,
                    new LocalizedTemplateString(new Dictionary<string, TemplateString> { ["en"] = new TemplateString("Approve") }), new TemplateString("ADMIN"), null);
                FluidWorkflowBuilder.Connect(FluidWorkflowBuilder.Connect(handover, new PickupStep(workflow)), new EndStep(workflow, new string[0], Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
                return handover;
            });
            // The run starts through the rpc/json2 route with basic authentication instead of the
            // sitting key, using an empty JSON object as input.
            var request = new HttpRequestMessage(HttpMethod.Post, $"{Server}/rpc/json2/{id.ToShortGuid()}") { Content = new StringContent("{}", Encoding.UTF8, "application/json") };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("ADMIN:admin")));
            var run = JObject.Parse(await (await Http.SendAsync(request)).Content.ReadAsStringAsync());
            // IsSuccess must be true, and the whole answer is shown if it is not.
            Assert.True((bool)run["IsSuccess"], run.ToString());
            return id;
        }

        /// <summary>Imports one tab with a portlet of each kind through the Portal's tab API and reads the new ids back by exporting it.</summary>
        private async Task<Dictionary<string, int>> ImportTab()
        {
            // The Gantt portlet's double-click opens Planning, referenced by both id and name.
            var workflow = new { Id = Workflow, Name = "Planning" };
            // Each configuration maps portlet fields to column names of the Planning tables, so
            // these strings must match the table headers built in PublishPlanning.
            var gantt = new
            {
                TasksDatasource = new { TaskIdColumnName = "Id", TaskParentIdColumnName = "Parent", TaskTitleColumnName = "Title", TaskStartColumnName = "Start", TaskEndColumnName = "End", TaskPercentCompleteColumnName = "Percent" },
                DependenciesDatasource = new { DependencyIdColumnName = "Id", PredecessorIdColumnName = "From", SuccessorIdColumnName = "To", TypeColumnName = "Type" },
                FlowConfiguration = new { DoubleClickTask = workflow }
            };
            var buckets = new
            {
                TasksDatasource = new { TaskIdColumnName = "Id", TaskTitleColumnName = "Title", TaskStartColumnName = "Start", TaskEndColumnName = "End", StatusColumnName = "Status" },
                ResourcesDatasource = new { ResourceIdColumnName = "Id", ResourceDecriptionColumnName = "Name" },
                RelationDatasource = new { ResourceIdColumnName = "Resource", TaskIdColumnName = "Task", UnitsColumnName = "Units", AssignmentIdColumnName = "Id" }
            };
            var scheduler = new
            {
                TasksDatasource = new { TaskIdColumnName = "Id", TaskTitleColumnName = "Title", TaskStartColumnName = "Start", TaskEndColumnName = "End" },
                AssignmentsDatasource = new { AssignmentIdColumnName = "Id", ResourceIdColumnName = "Resource", UnitsColumnName = "Units", TaskIdColumnName = "Task" }
            };
            var map = new { MarkersDatasource = new { MarkerIdColumnName = "Id", LatitudeColumnName = "Lat", LongitudeColumnName = "Lng", MarkerLabelColumnName = "Label" } };
            // Kanban and DataVisualizerCard receive empty configurations.
            var portlets = new (string Type, object Configuration)[] { ("Gantt", gantt), ("Kanban", new { }), ("Map", map), ("ResourceBuckets", buckets), ("Scheduler", scheduler), ("DataVisualizerCard", new { }) };
            // Ids 1 to 6 exist only inside the package. The ids used by Source are read back from
            // the export below.
            var tab = new[] { new { Title = "Planning", Portlets = portlets.Select((p, i) => new { Id = i + 1, PortletType = p.Type, InternalName = p.Type.ToLowerInvariant(), Title = p.Type, Configuration = JToken.FromObject(p.Configuration).ToString() }) } };

            // The tab data is a JSON string inside the JSON body. Single requires exactly one new
            // tab code in the answer.
            var imported = await Call(Portal + "/api/importTabsFromPackageSolution", new { Data = JToken.FromObject(tab).ToString() });
            TabCode = imported["NewTabCodes"].Single().ToObject<Guid>();
            // The tab code is turned into the numeric tab id that the export route takes.
            var tabId = (int)(await Call(Portal + "/api/listOfTabsByCodes", new { Codes = new[] { TabCode } })).Single()["Id"];
            var exported = await Call(Portal + "/api/exportTabs", new { Ids = new[] { tabId } });
            // Export's Value is itself a JSON string. The portlets of its single tab are keyed by
            // type, so ToDictionary throws if a type appears twice.
            return JArray.Parse((string)exported["Value"]).Single()["Portlets"].ToDictionary(p => (string)p["PortletType"], p => (int)p["Id"]);
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, which is released again at once so
        /// that the site can bind it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Copies the web folder (Web.config with one setting changed, Global.asax, bin) and starts Xsp on it.</summary>
        private void Start(string repo, string web, string address, string setting, string value, params string[] files)
        {
            // Each site gets its own new temporary folder named with a Guid.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"))).FullName;
            // Global.asax is copied along with the named files, and a missing file makes File.Copy
            // throw.
            foreach (var file in files.Concat(new[] { "Global.asax" }))
            {
                File.Copy(Path.Combine(web, file), Path.Combine(root, file));
            }

            var config = XDocument.Load(Path.Combine(web, "Web.config"));
            // Exactly one add element may carry the setting's key, since Single throws otherwise.
            // Its value becomes the other site's address.
            config.Descendants("add").Single(e => (string)e.Attribute("key") == setting).SetAttributeValue("value", value);
            config.Save(Path.Combine(root, "Web.config"));
            foreach (var file in Directory.GetFiles(Path.Combine(web, "bin"), "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to bin, where the + 1 skips the separator after
                // the bin folder.
                var target = Path.Combine(root, "bin", file.Substring(Path.Combine(web, "bin").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            // mono runs the host executable from the repository's stubs folder, on the port taken
            // from the site's address and with the temporary copy as its root.
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(repo, "stubs", "Xsp", "bin", "Debug", "Xsp.exe")}\" --port {new Uri(address).Port} --root \"{root}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all makes mono tolerate differences in case and path separators in file
            // paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            var output = new StringBuilder();
            var process = Process.Start(start);
            // Both streams append to one builder under a lock, because their handlers can run on
            // different threads.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // The site is recorded right after it starts, so Dispose can stop it even if a later
            // setup step fails.
            sites.Add((process, root, output));
        }

        /// <summary>Until the site answers at all (the first request starts the application).</summary>
        private void Wait(string url)
        {
            // Each wait lasts at most 120 seconds.
            var deadline = DateTime.UtcNow.AddSeconds(120);
            while (true)
            {
                try
                {
                    // Any response ends the wait, whatever its status. Failed requests surface
                    // from Wait as AggregateException and are retried.
                    Http.GetAsync(url).Wait();
                    return;
                }
                catch (AggregateException) when (DateTime.UtcNow < deadline && !sites.Any(s => s.Process.HasExited))
                {
                    // Retries every half second while the deadline has not passed and no site
                    // process has exited. After that the exception reaches the constructor.
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        public void Dispose()
        {
            foreach (var (process, root, _) in sites)
            {
                try
                {
                    // Only a running process is killed, and it gets up to ten seconds to exit
                    // before its folder is deleted.
                    if (!process.HasExited)
                    {
                        process.Kill();
                        process.WaitForExit(10000);
                    }

                    // Deletes the whole temporary copy, bin included.
                    Directory.Delete(root, true);
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is IOException)
                {
                    // Already gone, or a file still held open; the temp folder is cleaned later.
                }
            }

            // After this every Call fails, so the fixture cannot be used once disposed.
            Http.Dispose();
        }
    }

    /// <summary>
    /// Test classes in the Portal collection share one PortalFixture, so the two sites start once
    /// for all of them.
    /// </summary>
    [CollectionDefinition("Portal")]
    public class PortalCollection : ICollectionFixture<PortalFixture>
    {
    }
}
