using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The server's HTTP API as its clients call it: sign-in rules, the data layer through the handlers, rpc/json2.</summary>
    [Collection("Server")]
    public class ServerTests
    {
        private readonly ServerFixture server;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        private static FlowServerFailureReason? Reason(JObject answer) => answer["Failure"]?.Type == JTokenType.Object
            ? (FlowServerFailureReason)(int)answer["Failure"]["Reason"]
            : (FlowServerFailureReason?)null;

        [Fact]
        public async Task SignInTakesTheRightPasswordAndRefusesWrongOnesUnknownUsersAndTheUnlicensedWebClient()
        {
            var session = await server.LogIn("ADMIN", "admin");
            Assert.Null(Reason(session));
            Assert.Equal((int)SharedAccessLevel.Full, (int)session["Result"]["AccessLevel"]);
            Assert.NotEqual(Guid.Empty, session["Result"]["SittingKey"].ToObject<Guid>());

            Assert.Equal(FlowServerFailureReason.BadCredentials, Reason(await server.LogIn("ADMIN", "wrong")));
            Assert.Equal(FlowServerFailureReason.BadCredentials, Reason(await server.LogIn("NOBODY", "admin")));

            // No licence file: the Web client is refused with the licence's reason, the Studio (DESIGNER) is not.
            var web = await server.LogIn("ADMIN", "admin", "Web");
            Assert.Equal(FlowServerFailureReason.InvalidServerLicense, Reason(web));
            Assert.Contains("Web client", (string)web["Failure"]["DetailText"]);
        }

        [Fact]
        public async Task TenWrongPasswordsLockTheAccountUntilAnAdministratorUnlocksIt()
        {
            // A user other than ADMIN can't be made without a licence (see the report), so ADMIN is locked out
            // and unlocked again through a sitting opened before.
            var sitting = await server.SignIn();
            try
            {
                for (var i = 0; i < 10; i++)
                {
                    await server.LogIn("ADMIN", "wrong" + i);
                }

                Assert.Equal(FlowServerFailureReason.AccountLockedOut, Reason(await server.LogIn("ADMIN", "admin")));
            }
            finally
            {
                Assert.Null(Reason(await server.Call("api/BasicAdmin/BasicAdminUnlockUser?USER_NAME=ADMIN", sitting)));
            }

            Assert.Null(Reason(await server.LogIn("ADMIN", "admin")));
        }

        [Fact]
        public async Task RoleTreeIsSavedAndReadBack()
        {
            var sitting = await server.SignIn();
            var tree = JObject.Parse(@"{""Name"":""Company"",""DisplayName"":""Company"",""InheritChildren"":true,""Roles"":[
                {""Path"":""Company/Sales"",""DisplayName"":""Sales"",""Children"":[{""Path"":""Company/Sales/North"",""DisplayName"":""North"",""Children"":[]}]}]}");
            Assert.True((bool)(await server.Call("api/BasicAdmin/BasicAdminSaveRoleTree", sitting, tree))["Result"]);

            var trees = (JArray)(await server.Call("api/BasicAdmin/BasicAdminGetRoleTrees", sitting))["Result"];
            var read = trees.Single(t => (string)t["Name"] == "Company");
            Assert.True((bool)read["InheritChildren"]);
            Assert.Equal("Company/Sales/North", (string)read["Roles"].Single()["Children"].Single()["Path"]);
        }

        [Fact]
        public async Task WorkflowIsVersionedCommittedPublishedReadBackAndRunThroughRpc()
        {
            var sitting = await server.SignIn();
            var id = Guid.NewGuid();
            var version = Guid.NewGuid();
            const string api = "api/WorkflowAdmin/WorkflowAdmin";
            JObject Ok(JObject answer)
            {
                Assert.True(Reason(answer) == null, answer.ToString() + server.Log);
                return answer;
            }

            Ok(await server.Call(api + "SaveServerObject", sitting, JObject.FromObject(new { CurrentEditor = "ADMIN", Identifier = id, MetaData = new { Name = "Greeting", Type = ServerObjectType.Workflow } })));
            Ok(await server.Call($"{api}CreateServerObjectVersion?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}"
                                 + $"&ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID={Guid.Empty.ToShortGuid()}&ADMIN_FORCE_CREATE_VERSION=true", sitting));
            Ok(await server.Call(api + "SaveServerObjectVersionData", sitting, JObject.FromObject(new { VersionIdentifier = version, Data = "<Container/>" })));
            var commit = Ok(await server.Call($"{api}CommitServerObjectVersion?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}&ADMIN_COMMIT_MESSAGE=first", sitting));
            Assert.Equal(1, (int)commit["Result"]["VersionNumber"]);

            // The Studio's compiler (070) does not build yet: the machine workflow "greeting = Hello {name}" is made with the
            // engine's model and packed by the server's own packing kit.
            var workflow = new Workflow("Hello", false, false, null, id, version, null);
            var assign = new AssignmentStep(workflow, new Assignment("greeting", new TemplateString("Hello {name}")));
            FluidWorkflowBuilder.Connect(workflow.AddEntryPoint(new UserEntryPoint(workflow)), assign);
            FluidWorkflowBuilder.Connect(assign, new EndStep(workflow, new[] { "greeting" }, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty()));
            var kit = new NoneStatics(null, null).PackingKit;
            Ok(await server.Call(api + "PublishServerObject", sitting, JObject.FromObject(new
            {
                PublishMessage = "first",
                WorkflowHeader = new { Identity = id, Version = version, CanBeStartedWithoutParameters = true },
                SerializedWorkflow = await kit.PackAndWrite(workflow),
                SerializedConnectorTaskCollection = await kit.PackAndWrite(new ConnectorTaskCollection())
            })));

            var read = Ok(await server.Call($"{api}GetServerObject?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&WITH_ARCHIVE=false", sitting))["Result"];
            Assert.Equal("Greeting", (string)read["MetaData"]["Name"]);
            var published = read["Versions"].Single();
            Assert.True((bool)published["IsActiveVersion"]);
            Assert.Equal("first", (string)published["CommittMessageOrNull"]);
            Assert.Equal("first", (string)published["PublishMessageOrNull"]);
            Assert.Equal("<Container/>", (string)Ok(await server.Call($"{api}GetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting))["Result"]);

            async Task<JObject> Run(string password)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, $"{server.Address}/rpc/json2/{id.ToShortGuid()}")
                {
                    Content = new StringContent("{\"name\":\"World\"}", Encoding.UTF8, "application/json")
                };
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("ADMIN:" + password)));
                return JObject.Parse(await (await server.Http.SendAsync(request)).Content.ReadAsStringAsync());
            }

            Assert.False((bool)(await Run("wrong"))["IsSuccess"]);
            var run = await Run("admin");
            Assert.True((bool)run["IsSuccess"], run.ToString());
            Assert.Equal("Hello World", (string)run["Results"]["greeting"]);
        }
    }
}
