/*
 * Tests the portal host and its portlet plug-in routes against the shared Portal fixture, which
 * also runs a server. Plug-in calls go through Plugin, which hands an optional body to the
 * fixture's Call under the host's /plugins/ path and returns the JSON. Data-source bodies come
 * from the fixture's Source, given a portlet kind and an output variable of the fixture's
 * workflow. The tab tests use PortalCaller and the server's application-package API. Several tests
 * import new tabs, so tabs are found by code or title rather than by position.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Portal.Interop;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Portal
{
    /// <summary>The portlet plug-ins' routes as the example Portal host serves them from the running server's data-source
    /// workflow, and the Portal's tab API as ElbeRix.Portal.Interop and the server's application packages call it.</summary>
    [Collection("Portal")]
    public class PortalTests
    {
        private readonly PortalFixture portal;

        public PortalTests(PortalFixture portal)
        {
            this.portal = portal;
        }

        /// <summary>
        /// The route is joined under the portal's /plugins/ path; the body, possibly null, is
        /// passed on to the fixture's Call unchanged.
        /// </summary>
        private Task<JToken> Plugin(string route, object body = null) => portal.Call(portal.Portal + "/plugins/" + route, body);

        [Fact]
        public async Task TabApiAnswersThePortalCallerAndTheServersApplicationPackages()
        {
            // Every call below names the fixture's sitting; the caller holds only the portal's
            // base address.
            var caller = new PortalCaller(portal.Portal);
            Assert.True(caller.IsAlive(portal.Sitting));
            // Lookup by code must give exactly one tab, which must also appear in the full list.
            var tab = Assert.Single(caller.GetPortalTabsByCodes(new[] { portal.TabCode }, portal.Sitting));
            Assert.Contains(caller.GetPortalTabs(portal.Sitting), t => t.Id == tab.Id);

            // Export reports the workflows the tab's portlets name; here that is the fixture's
            // workflow alone.
            var export = caller.ExportPortalTabs(new[] { tab.Id }, portal.Sitting);
            Assert.Equal(new[] { portal.Workflow }, export.Workflows);
            // Importing the exported value creates a new tab with its own code and id instead of
            // replacing the old one.
            var imported = caller.ImportPortalTabs(portal.Sitting, export.Value, null);
            var copy = Assert.Single(caller.GetPortalTabsByCodes(imported.NewTabCodes, portal.Sitting));
            Assert.NotEqual(tab.Id, copy.Id);
            // The copy's export holds six portlets, as many as the fixture's tab, so the import
            // drops none.
            Assert.Equal(6, JArray.Parse(caller.ExportPortalTabs(new[] { copy.Id }, portal.Sitting).Value).Single()["Portlets"].Count());

            // The server reaches the Portal through ElbeRix.Portal.Interop (flowPortalAddress); an unknown sitting is refused by the Portal.
            var tabs = await portal.Call(portal.Server + "/api/ApplicationPackage/ApplicationPackageGetPortalTabs");
            // Result is an array of tab objects with integer Id values.
            Assert.Contains(tabs["Result"], t => (int)t["Id"] == tab.Id);
            Assert.Throws<System.Net.WebException>(() => caller.GetPortalTabs(Guid.NewGuid()));
        }

        [Fact]
        public async Task ServerApplicationPackageCarriesAPortalTabOutAndBackIn()
        {
            // A tab whose portlet names no workflow: the server exports only released portal workflows (none is released here).
            var cards = new[] { new { Title = "Cards", Portlets = new[] { new { Id = 1, PortletType = "DataVisualizerCard", Title = "Card", Configuration = "{}" } } } };
            // Imports the one-tab JSON straight through the portal API. The first code in
            // NewTabCodes is the new tab, later attached to the package.
            var code = (Guid)(await portal.Call(portal.Portal + "/api/importTabsFromPackageSolution", new { Data = JToken.FromObject(cards).ToString() }))["NewTabCodes"][0];
            var package = Guid.NewGuid();
            var api = $"{portal.Server}/api/ApplicationPackage/ApplicationPackage";
            // The Save calls after SaveBasic find the package by its short-Guid identity in the
            // query.
            var query = "?APPLICATION_PACKAGE_IDENTITY=" + package.ToShortGuid();
            // SaveBasic creates the package, with the package Guid also used as its folder, which
            // Export later takes as the folder identity. Connectors and role groups are then saved
            // empty, and finally the tab code.
            await portal.Call(api + "SaveBasic", new { Identifier = package, Name = "Cards", FolderIdentifier = package });
            await portal.Call(api + "SaveConnectors" + query, new object[0]);
            await portal.Call(api + "SaveRoleGroups" + query, new object[0]);
            await portal.Call(api + "SavePortalTabs" + query, new[] { code });

            // Export and Import exchange raw bytes rather than JSON, so they bypass Call, and this
            // helper only adds the sitting header.
            async Task<HttpResponseMessage> Send(HttpRequestMessage request)
            {
                request.Headers.Add("SITTING_KEY", portal.Sitting.ToShortGuid());
                return await portal.Http.SendAsync(request);
            }

            var file = await (await Send(new HttpRequestMessage(HttpMethod.Get, $"{api}Export?KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY={package.ToShortGuid()}"))).Content.ReadAsByteArrayAsync();
            // A file starting with '{' would be a JSON answer rather than a package; its text then
            // becomes the assertion message.
            Assert.True(file.Length > 0 && file[0] != (byte)'{', Encoding.UTF8.GetString(file));
            // CREATE_NEW_PACKAGE=false imports into the existing package, and its tab is imported
            // into the portal again.
            var imported = JObject.Parse(await (await Send(new HttpRequestMessage(HttpMethod.Post, $"{api}Import?CREATE_NEW_PACKAGE=false") { Content = new ByteArrayContent(file) })).Content.ReadAsStringAsync());
            // The fixture's log is appended so a failed import shows the portal's side.
            Assert.True((bool?)imported["Result"] == true, imported + portal.Log());
            // Two tabs titled Cards: the one imported directly above and the one brought back by
            // the package import.
            Assert.Equal(2, (await portal.Call(portal.Portal + "/api/listOfTabs")).Count(t => (string)t["Title"] == "Cards"));
        }

        [Fact]
        public async Task GanttHasTheWorkflowsTasksAndDependencies()
        {
            // The tasks are read from the 'Tasks' output of the fixture's workflow through a Gantt
            // portlet's source.
            var tasks = await Plugin("ganttTasks", portal.Source("Gantt", "Tasks"));
            Assert.Equal(new[] { "T1", "T2" }, tasks.Select(t => (string)t["Id"]));
            Assert.Equal("Design", (string)tasks[0]["Title"]);
            Assert.Equal(0.4m, (decimal)tasks[0]["PercentComplete"]);
            Assert.Equal(new DateTime(2026, 12, 17, 16, 0, 0), (DateTime)tasks[1]["End"]);

            var dependency = Assert.Single(await Plugin("ganttDependencies", portal.Source("Gantt", "Dependencies")));
            Assert.Equal(("T1", "T2", 1), ((string)dependency["PredecessorId"], (string)dependency["SuccessorId"], (int)dependency["Type"]));
        }

        [Fact]
        public void GanttExportNamesTheWorkflowThatReordersTasks()
        {
            var caller = new PortalCaller(portal.Portal);
            // The portlet names the fixture's workflow only inside FlowConfiguration.ReorderTasks,
            // and the configuration is stored as a JSON string.
            var configuration = new { FlowConfiguration = new { ReorderTasks = new { Id = portal.Workflow, Name = "Planning" } } };
            var tab = new[] { new { Title = "Reorder", Portlets = new[] { new { Id = 1, PortletType = "Gantt", Title = "Gantt", Configuration = JToken.FromObject(configuration).ToString() } } } };
            var imported = caller.ImportPortalTabs(portal.Sitting, JToken.FromObject(tab).ToString(), null);
            var copy = Assert.Single(caller.GetPortalTabsByCodes(imported.NewTabCodes, portal.Sitting));
            // Export must find the workflow in that nested setting, since the portlet names it
            // nowhere else.
            Assert.Equal(new[] { portal.Workflow }, caller.ExportPortalTabs(new[] { copy.Id }, portal.Sitting).Workflows);
        }

        [Fact]
        public async Task KanbanHasCardsAndMapHasMarkers()
        {
            var cards = await Plugin("kanban", portal.Source("Kanban", "Tasks"));
            // The cards keep the workflow's row order.
            Assert.Equal(new[] { "Open", "Doing" }, cards["Rows"].Select(r => (string)r["Status"]));

            var marker = Assert.Single((await Plugin("map", portal.Source("Map", "Markers")))["Markers"]);
            Assert.Equal(("M1", 53.55, 9.99, "Hamburg"), ((string)marker["Id"], (double)marker["Latitude"], (double)marker["Longitude"], (string)marker["Label"]));
        }

        [Fact]
        public async Task ResourceBucketsFillDaysAndSchedulerPlacesTasksOnResources()
        {
            // Tasks, resources and assignments each come from a separate output variable of the
            // same workflow. The day to show is given as BasicFilter, and en-US sets the bucket
            // titles.
            var resource = Assert.Single(await Plugin("resourceBuckets", new
            {
                PortletId = portal.Portlets["ResourceBuckets"], DataSourceType = "Workflow", BucketsMode = "Days", BasicFilter = "2026-12-15", CurrentUiCulture = "en-US", RefreshWorkflowCache = true,
                TasksWorkflowId = portal.Workflow, TasksOutputVariable = "Tasks", ResourcesWorkflowId = portal.Workflow, ResourcesOutputVariable = "Resources",
                AssignmentsWorkflowId = portal.Workflow, AssignmentsOutputVariable = "Assignments"
            }));
            Assert.Equal(("R1", "Anna"), ((string)resource["ResourceId"], (string)resource["ResourceName"]));
            var buckets = resource["BucketsAndTasks"];
            // Days mode gives seven buckets.
            Assert.Equal(7, buckets.Count());
            // A day holds 8 units: T1's 6 on its end day, the rest an invisible filler.
            var day = buckets.Single(b => (string)b["BucketTitle"] == "Tuesday, December 15, 2026")["Tasks"];
            // Visible tasks come first and the filler last; their weights add up to the day's 8.
            Assert.Equal(new[] { ("T1", true, 6m), ("Unassigned", false, 2m) }, day.Select(t => ((string)t["Id"], (bool)t["IsVisible"], (decimal)t["weight"])));

            var tasks = await Plugin("schedulerTasksAndAssignments", new
            {
                PortletId = portal.Portlets["Scheduler"], DataSourceType = "Workflow", RefreshWorkflowCache = true,
                TasksWorkflowId = portal.Workflow, TasksOutputVariable = "Tasks", AssignmentsWorkflowId = portal.Workflow, AssignmentsOutputVariable = "Assignments"
            });
            Assert.Equal(new[] { "T1", "T2" }, tasks.Select(t => (string)t["Id"]));
            // tasks[1] is T2, and its assignment places it on resource R1.
            Assert.Equal(new[] { "R1" }, tasks[1]["ResourceIds"].Select(r => (string)r));
        }

        [Fact]
        public async Task ResourceBucketsWeeksReachBackIntoTheYearBefore()
        {
            // Two weeks back from 2 January 2027: the buckets start with week 51 of 2026, where T1 and T2 end.
            var resource = Assert.Single(await Plugin("resourceBuckets", new
            {
                PortletId = portal.Portlets["ResourceBuckets"], DataSourceType = "Workflow", BucketsMode = "Weeks", BasicFilter = "2027-01-02", CurrentUiCulture = "en-US", RefreshWorkflowCache = true,
                TasksWorkflowId = portal.Workflow, TasksOutputVariable = "Tasks", ResourcesWorkflowId = portal.Workflow, ResourcesOutputVariable = "Resources",
                AssignmentsWorkflowId = portal.Workflow, AssignmentsOutputVariable = "Assignments"
            }));
            var buckets = resource["BucketsAndTasks"];
            // Each title is the week number, then the first and last day in en-US short form,
            // three spaces apart. The week spanning the year change keeps the old year's numbering
            // as 53.
            Assert.Equal(new[] { "51: 12/13/2026   12/19/2026", "52: 12/20/2026   12/26/2026", "53: 12/27/2026   1/2/2027" }, buckets.Take(3).Select(b => (string)b["BucketTitle"]));
            // The first week totals 40 units: T1's 6 plus T2's 4, padded by 30 unassigned.
            Assert.Equal(new[] { ("T1", 6m), ("T2", 4m), ("Unassigned", 30m) }, buckets[0]["Tasks"].Select(t => ((string)t["Id"], (decimal)t["weight"])));
        }

        [Fact]
        public async Task DataVisualizerListsCardsAndOverviewShowsTheServersApplicationsAndInstances()
        {
            // The card list holds the fixture's card portlet by id, titled after its portlet type.
            Assert.Contains(await Plugin("dvcList"), c => (int)c["Id"] == portal.Portlets["DataVisualizerCard"] && (string)c["Title"] == "DataVisualizerCard");

            // applications lists the server's workflows; the fixture's workflow appears under the
            // name Planning.
            Assert.Contains(await Plugin("applications"), a => (Guid)a["Id"] == portal.Workflow && (string)a["Name"] == "Planning");
            var instances = await Plugin("application", new { ApplicationIdentifier = portal.Approval, PageNumber = 1, PageSize = 10 });
            var instance = Assert.Single(instances["Rows"]);
            Assert.Equal("APPROV-1", (string)instance["__id"]);
            // __endTime is present as a JSON null rather than missing: the instance has not ended.
            Assert.Equal(JTokenType.Null, instance["__endTime"].Type);
        }

        [Fact]
        public async Task ApplicationTasksListTheHandoverAndReassignItWithinItsRoles()
        {
            // Picks the row whose TaskName has the English text Approve; the null-conditional
            // steps skip rows lacking a TaskName or an English entry.
            JToken Task(JToken result) => result["Rows"].Single(r => r["TaskName"]?["en"]?.ToString() == "Approve");
            var task = Task(await Plugin("applicationTasks", new { ApplicationIdentifier = portal.Approval.ToString(), PageNumber = 1, PageSize = 50 }));
            Assert.Equal("ADMIN", (string)task["Assignee"]);
            // The handover identity keys both reassignment calls below.
            var handover = (Guid)task["HandoverIdentity"];

            // ADMIN is not in Company/Sales (no user can be given roles without a licence): refused; back to the role: done.
            Assert.False((bool)await Plugin("reassignTask", new { HandoverIdentity = handover, NewPeggedUser = "ADMIN" }));
            // An empty NewPeggedUser hands the task back to its role, so the assignee becomes
            // empty.
            Assert.True((bool)await Plugin("reassignTask", new { HandoverIdentity = handover, NewPeggedUser = "" }));
            task = Task(await Plugin("applicationTasks", new { ApplicationIdentifier = portal.Approval.ToString(), PageNumber = 1, PageSize = 50 }));
            Assert.True(string.IsNullOrEmpty((string)task["Assignee"]), task.ToString());
            // ADMIN is still listed among the logins even though reassigning to it was refused.
            Assert.Contains("ADMIN", (await Plugin("reassignTaskLogins")).ToString());
        }
    }
}
