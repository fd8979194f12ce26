/*
 * Signs in to the shared server, then sets up server-side data: a user-scoped custom property with
 * a value for the admin login, a role tree, and a role for that login. It then publishes and runs
 * a machine workflow whose end step returns six variables. The assignment step fills only codePage
 * and site from template strings, so the other four must come from variables the server supplies
 * itself. The assertions read the run's JSON result and check each returned variable against the
 * data set up above.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The system variables a workflow reads on the server (CommonTrinkets through the headless context).</summary>
    [Collection("Server")]
    public class SystemVariableTests
    {
        /// <summary>
        /// Collection fixture for the "Server" collection, so its server and anything saved on it
        /// are shared with the other test classes in that collection.
        /// </summary>
        private readonly ServerFixture server;

        public SystemVariableTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task MachineWorkflowReadsTheUserClientEncodingsRolesUsersAndUserPropertiesOfTheServer()
        {
            var sitting = await server.SignIn();
            // Sends one call with this test's sitting and fails the test at once if the server
            // does not answer with success.
            async Task Ok(string pathAndQuery, JToken body = null)
            {
                server.Ok(await server.Call(pathAndQuery, sitting, body));
            }

            // The property is defined first, so the next call has a user property named site to
            // give a value to.
            await Ok("api/BasicAdmin/BasicAdminSaveCustomProperty", JObject.FromObject(new SharedCustomProperty("site", SharedCustomPropertyType.Text, null, SharedCustomPropertyScope.User, "none")));
            await Ok("api/BasicAdmin/BasicAdminSaveCustomUserProperties", JArray.FromObject(new[] { new { Login = "ADMIN", Name = "site", Value = "Dock 7" } }));
            // A tree named Plant, two levels deep: Hall with Crane beneath it, with
            // InheritChildren set.
            await Ok("api/BasicAdmin/BasicAdminSaveRoleTree", JObject.Parse(@"{""Name"":""Plant"",""DisplayName"":""Plant"",""InheritChildren"":true,""Roles"":[
                {""Path"":""Plant/Hall"",""DisplayName"":""Hall"",""Children"":[{""Path"":""Plant/Hall/Crane"",""DisplayName"":""Crane"",""Children"":[]}]}]}"));
            // The admin gets only the leaf role; the later isMember check expects false for Hall
            // and true for Crane.
            await Ok("api/BasicAdmin/BasicAdminSetRoles?USER_NAME=ADMIN", JArray.Parse(@"[{""Path"":""Plant/Hall/Crane""}]"));

            // Fresh id and version, so each run publishes its own workflow instead of reusing one
            // from an earlier run.
            var id = Guid.NewGuid();
            var version = Guid.NewGuid();
            var workflow = new Workflow("SystemVariables", false, false, null, id, version, null);
            // Braces in a TemplateString read a variable: the encodings entry is expected to give
            // "1252", and user.site gives the value saved above.
            var assign = new AssignmentStep(workflow, new Assignment("codePage", new TemplateString("{encodings.Windows1252}")), new Assignment("site", new TemplateString("{user.site}")));
            FluidWorkflowBuilder.Connect(workflow.AddEntryPoint(new UserEntryPoint(workflow)), assign);
            // Lists the six variables the run returns; userId, clientType, roles and users are
            // never assigned in the workflow.
            FluidWorkflowBuilder.Connect(assign, new EndStep(workflow, new[] { "userId", "clientType", "codePage", "site", "roles", "users" }, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
            await server.Publish(sitting, workflow, "SystemVariables", ServerObjectType.Workflow);

            // Runs with an empty JSON input; on failure the message carries the whole run plus the
            // server log.
            var run = await server.RunJson2(id, "{}");
            Assert.True((bool)run["IsSuccess"], run + server.Log);

            var results = run["Results"];
            Assert.Equal("ADMIN", (string)results["userId"]);
            // The workflow runs on the server with no client attached, which is why the expected
            // client type is ServerBackground.
            Assert.Equal("ServerBackground", (string)results["clientType"]);
            Assert.Equal("1252", (string)results["codePage"]);
            Assert.Equal("Dock 7", (string)results["site"]);
            // Filtered to the Plant tree because the shared server may hold other role trees; Hall
            // is expected before Crane, and Crane's parentPath is Hall.
            var roles = results["roles"].Where(r => (string)r["roletree"] == "Plant").ToList();
            Assert.Equal(new[] { "Plant/Hall", "Plant/Hall/Crane" }, roles.Select(r => (string)r["path"]));
            Assert.Equal("Plant/Hall", (string)roles[1]["parentPath"]);
            Assert.Equal(new[] { false, true }, roles.Select(r => (bool)r["isMember"]));
            // Contains rather than an exact match, since users lists every user on the server.
            Assert.Contains(results["users"], u => (string)u["userId"] == "ADMIN" && (bool)u["isActive"]);
        }
    }
}
