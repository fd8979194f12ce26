/*
 * Drives one running server through its HTTP API the way its clients do and checks the answers.
 * Most tests sign in for a sitting key, call api routes with it, and read the "Result" and
 * "Failure" fields of the JSON answer. The workflow tests publish a greeting workflow and then
 * read it back, unpublish it, package it or run it through rpc/json2. Every test here shares the
 * one fixture of the "Server" collection, so state a test leaves behind, such as saved themes,
 * role trees, published workflows or a locked account, is seen by the tests that come after it.
 * Two tests build objects in process and make no HTTP call.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using ElbeRix.Framework.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The server's HTTP API as its clients call it: sign-in rules, the data layer through the handlers, rpc/json2.</summary>
    [Collection("Server")]
    public class ServerTests
    {
        /// <summary>
        /// This is the collection's shared fixture, so it is the same server across all tests in
        /// the "Server" collection.
        /// </summary>
        private readonly ServerFixture server;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Gives the failure reason only when "Failure" is a JSON object. A missing key or a JSON
        /// null gives null. The "?." covers the missing key, and the Type check keeps a null token
        /// from being cast. The reason is read as an int and then cast, so {"Failure":{"Reason":3}}
        /// gives the enum value 3 even if no member has that number.
        /// </summary>
        private static FlowServerFailureReason? Reason(JObject answer) => answer["Failure"]?.Type == JTokenType.Object
            ? (FlowServerFailureReason)(int)answer["Failure"]["Reason"]
            : null;

        [Fact]
        public async Task SignInTakesTheRightPasswordAndRefusesWrongOnesUnknownUsersAndTheUnlicensedWebClient()
        {
            // A sign-in that succeeds has no failure, Full access and a sitting key that is not
            // empty.
            var session = await server.LogIn("ADMIN", "admin");
            Assert.Null(Reason(session));
            Assert.Equal((int)SharedAccessLevel.Full, (int)session["Result"]["AccessLevel"]);
            Assert.NotEqual(Guid.Empty, session["Result"]["SittingKey"].ToObject<Guid>());

            // A wrong password and an unknown user both give BadCredentials, so the answer does
            // not tell which of the two was wrong.
            Assert.Equal(FlowServerFailureReason.BadCredentials, Reason(await server.LogIn("ADMIN", "wrong")));
            Assert.Equal(FlowServerFailureReason.BadCredentials, Reason(await server.LogIn("NOBODY", "admin")));

            // No licence file: the Web client is refused with the licence's reason, the Studio (DESIGNER) is not.
            var web = await server.LogIn("ADMIN", "admin", "Web");
            Assert.Equal(FlowServerFailureReason.InvalidServerLicense, Reason(web));
            // The detail text must name the client that was refused, not only carry the reason.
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
                // Each attempt uses a different wrong password and its answer is ignored; only the
                // account's state after the tenth attempt is checked.
                for (var i = 0; i < 10; i++)
                {
                    await server.LogIn("ADMIN", "wrong" + i);
                }

                // Once the account is locked, even the right password is refused, with
                // AccountLockedOut rather than BadCredentials.
                Assert.Equal(FlowServerFailureReason.AccountLockedOut, Reason(await server.LogIn("ADMIN", "admin")));
            }
            finally
            {
                // The unlock sits in finally so that a failed assertion above cannot leave ADMIN
                // locked for the later tests on the shared server. It must use the sitting opened
                // before the lock, because a new sign-in would be refused.
                Assert.Null(Reason(await server.Call("api/BasicAdmin/BasicAdminUnlockUser?USER_NAME=ADMIN", sitting)));
            }

            // The right password works again once the administrator has lifted the lock.
            Assert.Null(Reason(await server.LogIn("ADMIN", "admin")));
        }

        [Fact]
        public async Task LoggingOutOnOneDeviceKeepsTheHelpRequestAskedOnAnother()
        {
            // Builds the LogIn call by hand so that each sitting gets its own DEVICE_ID. The
            // password goes in the JSON body, not in the query.
            async Task<JToken> SignInOn(string device) => server.Ok(await server.Call(
                $"api/Authentication/LogIn?USER_NAME=ADMIN&DEVICE_ID={device}&OPERATING_SYSTEM=DESIGNER&DEVICE_NAME=tests&SLIM_LOGIN=false", null, new JObject { ["FlowPassword"] = "admin" }))["Result"];
            var handover = Guid.NewGuid();
            // The first device's sitting key in the short form the routes take; the help request
            // is asked under it with a fresh HandoverId.
            var first = (await SignInOn("first"))["SittingKey"].ToObject<Guid>().ToShortGuid();
            server.Ok(await server.Call("api/Runtime/RequestHelp", first, JObject.FromObject(new { HandoverId = handover, Login = "ADMIN", RequestComment = "stuck" })));

            var second = await SignInOn("second");
            // LogOut is sent as a raw request because it needs both the SITTING_KEY and the
            // SESSION_KEY header, which are taken from the second device's sign-in.
            var logOut = new HttpRequestMessage(HttpMethod.Get, server.Address + "/api/Authentication/LogOut");
            logOut.Headers.Add("SITTING_KEY", second["SittingKey"].ToObject<Guid>().ToShortGuid());
            logOut.Headers.Add("SESSION_KEY", second["SessionKey"].ToObject<Guid>().ToShortGuid());
            server.Ok(JObject.Parse(await (await server.Http.SendAsync(logOut)).Content.ReadAsStringAsync()));

            // A fresh sitting reads the help requests. The request asked on the first device must
            // still be listed after the second device logged out.
            var requests = (JArray)server.Ok(await server.Call("api/BasicAdmin/BasicAdminGetHelpRequests", await server.SignIn()))["Result"];
            Assert.Contains(requests, r => r["HandoverId"].ToObject<Guid>() == handover);
        }

        [Fact]
        public async Task RoleTreeIsSavedAndReadBack()
        {
            var sitting = await server.SignIn();
            // The root is "Company" with InheritChildren set. It has one role, Sales, with one
            // child, North, so the tree is two levels deep below the root.
            var tree = JObject.Parse(@"{""Name"":""Company"",""DisplayName"":""Company"",""InheritChildren"":true,""Roles"":[
                {""Path"":""Company/Sales"",""DisplayName"":""Sales"",""Children"":[{""Path"":""Company/Sales/North"",""DisplayName"":""North"",""Children"":[]}]}]}");
            Assert.True((bool)(await server.Call("api/BasicAdmin/BasicAdminSaveRoleTree", sitting, tree))["Result"]);

            var trees = (JArray)(await server.Call("api/BasicAdmin/BasicAdminGetRoleTrees", sitting))["Result"];
            // Single fails if no tree, or more than one tree, comes back named "Company".
            var read = trees.Single(t => (string)t["Name"] == "Company");
            Assert.True((bool)read["InheritChildren"]);
            // Reading the grandchild's path checks that the nesting survives the save and the
            // read.
            Assert.Equal("Company/Sales/North", (string)read["Roles"].Single()["Children"].Single()["Path"]);
        }

        [Fact]
        public async Task ExactlyOneThemeStaysActiveWhenThemesAreSavedAsActiveAndAgain()
        {
            var sitting = await server.SignIn();
            // Builds the body the Studio sends for a theme; only Identifier, Name and IsActive
            // change between calls.
            JObject Theme(Guid id, string name, bool active) => JObject.FromObject(new { Identifier = id, Name = name, IsActive = active, IsDefault = false, ColorHexCodes = new[] { "#1E88E5" } });
            // Reads every theme and keeps the ones whose IsActive is true.
            async Task<JArray> Active() => new JArray(((JArray)server.Ok(await server.Call("api/Branding/BrandingGetThemes", sitting))["Result"]).Where(t => (bool)t["IsActive"]));

            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            Assert.True((bool)server.Ok(await server.Call("api/Branding/BrandingSaveTheme", sitting, Theme(first, "First", true)))["Result"]);
            Assert.True((bool)server.Ok(await server.Call("api/Branding/BrandingSaveTheme", sitting, Theme(second, "Second", true)))["Result"]);
            // Activating Second must make First inactive. Assert.Single fails on zero active
            // themes and on more than one.
            Assert.Equal(second, Assert.Single(await Active())["Identifier"].ToObject<Guid>());

            // The Studio saves an edited theme with the flag it read before the theme was activated.
            Assert.True((bool)server.Ok(await server.Call("api/Branding/BrandingSaveTheme", sitting, Theme(second, "Second renamed", false)))["Result"]);
            // The rule kept here: the one active theme must stay active even when it is saved with
            // IsActive false.
            Assert.Equal(second, Assert.Single(await Active())["Identifier"].ToObject<Guid>());
        }

        [Fact]
        public void GetOrPutKeepsTheValueTheStoreHolds()
        {
            var store = new MemoryStore<string>();
            store.Put("stored");
            // The result of this first call is thrown away. The assertion reads the second call,
            // so neither call may replace "stored" with the factory's value.
            store.GetOrPut(() => "fresh");
            Assert.Equal("stored", store.GetOrPut(() => "fresh"));
        }

        [Fact]
        public async Task ConnectorRequestThatTimesOutOnThePollQueueLeavesNoPendingSession()
        {
            // The session is built on the same SynchronizationService that is queried below, and
            // the lookup uses the session's CorrelationId.
            var synchronization = new SynchronizationService(Guid.NewGuid(), "tests");
            var session = new ExecutionSession(new ServerConnectorService(), synchronization) { CorrelationId = Guid.NewGuid() };
            // No reply ever comes, so the 100 ms token ends the wait. Assert.ThrowsAsync checks
            // the exact type, so the call must throw Exception itself and not a subclass such as
            // OperationCanceledException.
            using (var timeout = new CancellationTokenSource(100))
            {
                await Assert.ThrowsAsync<Exception>(() => session.WaitForResponseOrThrowAsync(timeout.Token));
            }

            // A reply to the abandoned request finds no session to hand it to.
            using (var reply = new CancellationTokenSource(500))
            {
                // The lookup must find no session and wait until the 500 ms token cancels it.
                // ThrowsAnyAsync also accepts subclasses such as TaskCanceledException.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => synchronization.Execute.GetPendingSession(session.CorrelationId, reply.Token));
            }
        }

        /// <summary>
        /// Method names are appended directly to this prefix, so WorkflowAdmin + "GetServerObjects"
        /// gives api/WorkflowAdmin/WorkflowAdminGetServerObjects.
        /// </summary>
        private const string WorkflowAdmin = "api/WorkflowAdmin/WorkflowAdmin";

        /// <summary>Publishes the workflow "greeting = Hello {name}" as the Studio does; its id and version.</summary>
        private async Task<(Guid Id, Guid Version)> PublishGreeting(string sitting, string name, ServerObjectType type, Guid folder)
        {
            // Each call passes two fresh GUIDs, and the ids returned are read back from the
            // workflow that was built, not from those arguments.
            var workflow = ServerFixture.Greeting(Guid.NewGuid(), Guid.NewGuid());
            await server.Publish(sitting, workflow, name, type, folder);
            return (workflow.Identity, workflow.Version);
        }

        /// <summary>Runs the published workflow through rpc/json2 with name=World as ADMIN; the JSON answer.</summary>
        private Task<JObject> Run(Guid id, string password = "admin")
        {
            // The body holds the workflow's input. The password parameter lets a test try a wrong
            // password.
            return server.RunJson2(id, "{\"name\":\"World\"}", password);
        }

        private async Task RunsHelloWorld(Guid id)
        {
            var run = await Run(id);
            // When the run fails, the message shows the whole answer and the server log.
            Assert.True((bool)run["IsSuccess"], run.ToString() + server.Log);
            Assert.Equal("Hello World", (string)run["Results"]["greeting"]);
        }

        [Fact]
        public async Task WorkflowIsVersionedCommittedPublishedReadBackAndRunThroughRpc()
        {
            var sitting = await server.SignIn();
            // Guid.Empty is passed as the folder, whereas the package test passes a package
            // folder.
            var (id, version) = await PublishGreeting(sitting, "Greeting", ServerObjectType.Workflow, Guid.Empty);

            var read = server.Ok(await server.Call($"{WorkflowAdmin}GetServerObject?ADMIN_SERVER_OBJECT_ID={id.ToShortGuid()}&WITH_ARCHIVE=false", sitting))["Result"];
            Assert.Equal("Greeting", (string)read["MetaData"]["Name"]);
            // After one publish there is exactly one version; it is the active one and carries
            // "first" as both its commit and its publish message.
            var published = read["Versions"].Single();
            Assert.True((bool)published["IsActiveVersion"]);
            Assert.Equal("first", (string)published["CommittMessageOrNull"]);
            Assert.Equal("first", (string)published["PublishMessageOrNull"]);
            // The version data read back is the stored body of the greeting workflow.
            Assert.Equal("<Container/>", (string)server.Ok(await server.Call($"{WorkflowAdmin}GetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting))["Result"]);

            // A wrong password must make the run fail before the real run with the right password
            // is tried.
            Assert.False((bool)(await Run(id, "wrong"))["IsSuccess"]);
            await RunsHelloWorld(id);
        }

        [Fact]
        public async Task UnpublishedVersionNoLongerHasAHeader()
        {
            var sitting = await server.SignIn();
            var (_, version) = await PublishGreeting(sitting, "Unpublished", ServerObjectType.Workflow, Guid.Empty);
            var header = $"api/WorkflowAdmin/WorkFlowAdminGetSharedDesignerWorkflowHeader?WORKFLOW_VERSION={version.ToShortGuid()}";
            // Before unpublishing, the header is found and carries the published version.
            Assert.Equal(version, server.Ok(await server.Call(header, sitting))["Result"]["Version"].ToObject<Guid>());

            server.Ok(await server.Call($"{WorkflowAdmin}UnpublishServerObject?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting));

            // After unpublishing, Result must be a JSON null rather than a missing key, since
            // reading .Type of a missing key would throw.
            Assert.Equal(JTokenType.Null, server.Ok(await server.Call(header, sitting))["Result"].Type);
        }

        [Fact]
        public async Task PackageWithPublishedUserAndMachineWorkflowsExportsAndImportsAsNewAndOverItself()
        {
            var sitting = await server.SignIn();
            const string api = "api/ApplicationPackage/ApplicationPackage";
            var package = Guid.NewGuid();
            var folder = Guid.NewGuid();

            // As the Studio makes a package: its settings first, then its folder.
            Assert.True((bool)server.Ok(await server.Call(api + "SaveBasic", sitting, JObject.FromObject(new SharedApplicationPackageBasic
            {
                Identifier = package, FolderIdentifier = folder, Name = "Package Settings",
                MetaData = new SharedApplicationPackageMetaData("ADMIN", DateTime.Now, "tests", "1", "package")
            })))["Result"]);
            Assert.True((bool)server.Ok(await server.Call(api + "SaveApplicationPackageFolder", sitting,
                JObject.FromObject(new SharedApplicationPackageFolder(folder, "Application Package", Guid.Empty, false, package, ""))))["Result"]);
            // Both workflows are published into the package's folder, one as a Workflow and one as
            // a Machine object, with the same greeting body.
            var (user, userVersion) = await PublishGreeting(sitting, "Greeting", ServerObjectType.Workflow, folder);
            var (machine, machineVersion) = await PublishGreeting(sitting, "Robot", ServerObjectType.Machine, folder);

            // Export is a GET keyed by the package id, with the sitting in a header; the answer is
            // read as raw bytes.
            var export = new HttpRequestMessage(HttpMethod.Get, $"{server.Address}/{api}Export?KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY={package.ToShortGuid()}");
            export.Headers.Add("SITTING_KEY", sitting);
            var file = await (await server.Http.SendAsync(export)).Content.ReadAsByteArrayAsync();
            // A zip archive starts with "PK". When the file does not, its bytes are shown as text,
            // together with the server log.
            Assert.True(file.Length > 2 && file[0] == 'P' && file[1] == 'K', Encoding.UTF8.GetString(file) + server.Log);

            async Task Import(bool createNew)
            {
                // Import posts the exported bytes. CREATE_NEW_PACKAGE chooses between importing a
                // copy and importing over the existing package.
                var response = await server.Http.SendAsync(new HttpRequestMessage(HttpMethod.Post, $"{server.Address}/{api}Import?CREATE_NEW_PACKAGE={createNew}")
                {
                    Content = new ByteArrayContent(file),
                    Headers = { { "SITTING_KEY", sitting } }
                });
                var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                // The cast to bool? turns a missing or null Result into false instead of throwing.
                Assert.True((bool?)server.Ok(answer)["Result"] == true, answer.ToString() + server.Log);
            }

            // As a new package: copies under new ids in a new folder, their versions committed (the Studio publishes them).
            await Import(true);
            var objects = (JArray)server.Ok(await server.Call(WorkflowAdmin + "GetServerObjects", sitting))["Result"];
            // Copies are the objects named Greeting or Robot whose ids differ from the two
            // originals.
            var copies = objects.Where(o => new[] { "Greeting", "Robot" }.Contains((string)o["MetaData"]["Name"])
                                            && !new[] { user, machine }.Contains(o["Identifier"].ToObject<Guid>())).ToList();
            Assert.Equal(2, copies.Count);
            foreach (var copy in copies)
            {
                // Each copy must sit in a folder other than the original package folder.
                Assert.NotEqual(folder, copy["MetaData"]["FolderIdentifier"].ToObject<Guid>());
                var read = server.Ok(await server.Call($"{WorkflowAdmin}GetServerObject?ADMIN_SERVER_OBJECT_ID={copy["Identifier"].ToObject<Guid>().ToShortGuid()}&WITH_ARCHIVE=false", sitting));
                // Each copy has a single version, and its data must match the original's.
                var version = read["Result"]["Versions"].Single()["VersionIdentifier"].ToObject<Guid>();
                Assert.Equal("<Container/>", (string)server.Ok(await server.Call($"{WorkflowAdmin}GetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting))["Result"]);
            }

            // Over itself: the package publishes its workflows again from the file.
            foreach (var version in new[] { userVersion, machineVersion })
            {
                // Both original versions are unpublished so that a run fails until the import
                // publishes them again.
                server.Ok(await server.Call($"{WorkflowAdmin}UnpublishServerObject?ADMIN_SERVER_OBJECT_VERSION_ID={version.ToShortGuid()}", sitting));
            }

            // Checks that the unpublish took effect, so the runs after the import prove that the
            // import published the workflows again.
            Assert.False((bool)(await Run(user))["IsSuccess"]);
            await Import(false);
            await RunsHelloWorld(user);
            await RunsHelloWorld(machine);
        }

        [Fact]
        public async Task SoapEndpointAnswersItsWsdlAndACall()
        {
            // The SOAP endpoint is served under rpc/soap, and the same address answers both the
            // WSDL request and the call.
            var address = server.Address + "/rpc/soap/OrderService";
            XNamespace wsdl = "http://schemas.xmlsoap.org/wsdl/";
            XNamespace ctr = "http://schemas.datacontract.org/2004/07/OrderServiceDataContractSchema";
            // The ?wsdl GET must return a WSDL document whose first operation is ExecuteWorkflow.
            var description = XDocument.Parse(await server.Http.GetStringAsync(address + "?wsdl"));
            Assert.Equal(wsdl + "definitions", description.Root.Name);
            Assert.Equal("ExecuteWorkflow", (string)description.Root.Element(wsdl + "portType").Element(wsdl + "operation").Attribute("name"));

            // The request sets a string, a nested object, a table with one row and an empty table,
            // all in the data contract namespace.
            var call = new XElement(ctr + "ExecuteWorkflow",
                new XElement(ctr + "StringValue", "hello"),
                new XElement(ctr + "ObjectOne", new XElement(ctr + "BoolValue", "true"), new XElement(ctr + "ObjectTwo", new XElement(ctr + "StringValue", "two"))),
                new XElement(ctr + "Persons", new XElement(ctr + "Row", new XElement(ctr + "Age", "42"), new XElement(ctr + "Name", "Ada"))),
                new XElement(ctr + "Companies"));
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            var envelope = new XElement(soap + "Envelope", new XElement(soap + "Body", call));
            // Posted as text/xml inside a SOAP 1.1 envelope.
            var response = await server.Http.PostAsync(address, new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml"));
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, text + server.Log);
            // The response element is looked up with no namespace, while its children are read in
            // the data contract namespace; each input value must come back unchanged.
            var answer = XDocument.Parse(text).Root.Element(soap + "Body").Element("ExecuteWorkflowResponse");
            Assert.Equal("hello", (string)answer.Element(ctr + "StringValue"));
            Assert.Equal("true", (string)answer.Element(ctr + "ObjectOne").Element(ctr + "BoolValue"));
            Assert.Equal("two", (string)answer.Element(ctr + "ObjectOne").Element(ctr + "ObjectTwo").Element(ctr + "StringValue"));
            Assert.Equal("Ada", (string)answer.Element(ctr + "Persons").Element(ctr + "Row").Element(ctr + "Name"));
        }
    }
}
