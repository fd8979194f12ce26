using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Framework.Util;
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.TableOperations;
using ElbeRix.Flow.Designer;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The client library (076) against the running server, the way the Studio's login form and admin area use it.</summary>
    [Collection("Server")]
    public class ClientTests
    {
        private static readonly LoginService login = new LoginService(new DesignerClientProvider("client-tests", "tests", TimeSpan.FromSeconds(60)));
        private readonly ServerFixture server;

        public ClientTests(ServerFixture server)
        {
            this.server = server;
        }

        private static async Task<AdminSession> SignIn(string address, string password = "admin")
        {
            var contact = await login.ConnectToServer(login.ResolveUrl(address.Substring("http://".Length) + "/"));
            Assert.NotNull(contact);
            Assert.Equal("ElbeRix Flow", contact.InstallationName);
            // The login form's check: the server's major.minor version is the client's.
            Assert.True(AssemblyUtil.AssemblyVersionsCompatible(contact.NcAssemblyVersion.ToNc(), AssemblyUtil.GetAssemblyVersion(typeof(FlowClient))));
            return new AdminSession(await contact.StartSession("ADMIN", password, Enumerable.Empty<SharedExternalCredential>(), ""));
        }

        [Fact]
        public async Task StudioSignsInListsServerContentAndReadsAUser()
        {
            var first = await SignIn(server.Address);
            Assert.Equal("ADMIN", first.FlowSession.Login);
            var folder = new SharedFlowServerFolder(Guid.NewGuid(), "Client folder", Guid.Empty);
            Assert.True(await first.WorkflowAdminSession.CreateNewFolder(folder));
            var workflow = new SharedFlowServerObject
            {
                Identifier = Guid.NewGuid(),
                CurrentEditor = "ADMIN",
                MetaData = new SharedFlowServerObjectMetaData { Name = "Client workflow", Type = ServerObjectType.Workflow, FolderIdentifier = folder.Identifier }
            };
            Assert.True(await first.WorkflowAdminSession.SaveServerObject(workflow));

            // A later session (the same device's sign-in replaces the first sitting) lists what the first one stored.
            var next = await SignIn(server.Address);
            var admin = next.WorkflowAdminSession;
            await admin.ReloadServerObjects();
            Assert.Equal("Client folder", admin.ServerFolders.Single(f => f.Identifier == folder.Identifier).Name);
            Assert.Equal(folder.Identifier, admin.GetServerObjectOrNull(workflow.Identifier).MetaData.FolderIdentifier);

            var user = (await next.BasicAdminSession.GetUserProfilesWithId("ADMIN")).Single();
            Assert.Equal(SharedAccessLevel.Full, user.AccessLevel);
            Assert.True(user.Active);
        }

        [Fact]
        public async Task WrongPasswordGivesTheMessageTheLoginFormShows()
        {
            var error = await Assert.ThrowsAsync<FlowClientUserMessageException>(() => SignIn(server.Address, "wrong"));
            Assert.Equal("Invalid user name or password.", error.Message);
            Assert.Equal(FlowServerFailureReason.BadCredentials, error.Failure.Reason);
        }

        [Fact]
        public void StudioBrowsesAConnectorsOperationsThroughTheServer()
        {
            // A fresh domain on the test config: once a test has used System.Web's HttpUtility, Mono answers appSettings
            // (the shared secret) from the web configuration in this one.
            var domain = AppDomain.CreateDomain("studio", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var browse = (Browse)domain.CreateInstanceAndUnwrap(typeof(Browse).Assembly.FullName, typeof(Browse).FullName);
                Assert.Equal("Table Operations: 3", browse.Run(server.Address));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public sealed class Browse : MarshalByRefObject
        {
            public string Run(string address)
            {
                var session = SignIn(address).GetAwaiter().GetResult();
                using (var client = new ApiConnectorServiceFactory(session.FlowSession).GetMetadataService(new TableOperationsConnector()))
                {
                    var root = client.Call(s => s.GetRootNodes(new GetRootNodesRequest())).ApiTreeNodes.Single();
                    return root.DisplayName + ": " + root.Operations.Count;
                }
            }
        }
    }
}
