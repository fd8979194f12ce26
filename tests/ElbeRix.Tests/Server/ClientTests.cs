/*
 * Drives the client library against the shared running server the way the Studio does. SignIn goes
 * through the same LoginService and version check as the login form and wraps the started session
 * in an AdminSession, whose workflow, menu and user sub-sessions the tests call. The tests cover
 * four paths: storing a folder and a workflow and listing them from a later session; driving the
 * menu editor's presenter through a stub view and reading the saved order back; the message for a
 * bad password; and browsing a connector's operations from a separate AppDomain. All classes in
 * the "Server" collection share one server, so each test creates objects under new Guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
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
    /// <summary>The client library (ElbeRix.Flow.Client) against the running server, the way the Studio's login form and admin area use it.</summary>
    [Collection("Server")]
    public class ClientTests
    {
        /// <summary>
        /// Static, so each AppDomain builds its own instance; Browse uses the one created in the
        /// "studio" domain.
        /// </summary>
        private static readonly LoginService login = new LoginService(new DesignerClientProvider("client-tests", "tests", TimeSpan.FromSeconds(60)));
        private readonly ServerFixture server;

        /// <summary>
        /// xUnit injects the collection's single fixture, which is shared with the other "Server"
        /// tests.
        /// </summary>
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
            // Starts the session with no external credentials and an empty final argument.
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
            // Saves the workflow into the folder created above.
            Assert.True(await first.WorkflowAdminSession.SaveServerObject(workflow));

            // A later session (the same device's sign-in replaces the first sitting) lists what the first one stored.
            var next = await SignIn(server.Address);
            var admin = next.WorkflowAdminSession;
            // Must run before ServerFolders and GetServerObjectOrNull are read, so that they
            // reflect the server's current content.
            await admin.ReloadServerObjects();
            Assert.Equal("Client folder", admin.ServerFolders.Single(f => f.Identifier == folder.Identifier).Name);
            Assert.Equal(folder.Identifier, admin.GetServerObjectOrNull(workflow.Identifier).MetaData.FolderIdentifier);

            var user = (await next.BasicAdminSession.GetUserProfilesWithId("ADMIN")).Single();
            Assert.Equal(SharedAccessLevel.Full, user.AccessLevel);
            Assert.True(user.Active);
        }

        /// <summary>
        /// Stub view that keeps only the model the presenter binds; ShowYesNo answers yes to any
        /// confirmation, and every other member does nothing.
        /// </summary>
        private sealed class MenuView : ElbeRix.Flow.Designer.Presenter.Interfaces.IMenuConfigurationView
        {
            public ElbeRix.Flow.Designer.Model.MenuContentModel Items;
            public void BindConfiguration(SharedFlowMenuConfiguration configuration, IEnumerable<SharedLanguage> languages) { }
            public void UpdateView(SharedFlowMenuConfiguration configuration, bool bindTitle) { }
            public void BindWorkflowItems(ElbeRix.Flow.Designer.Model.MenuContentModel model) => Items = model;
            public void DisableItemsControl() { }
            public void EnableItemsControl() { }
            public bool ShowYesNo(string message, string caption) => true;
        }

        /// <summary>The menu editor's presenter: workflows dropped on a new menu become its entries; an entry dragged before another keeps that place on the server.</summary>
        [Fact]
        public async Task MenuEditorAddsWorkflowsAndSavesTheirOrder()
        {
            var session = await SignIn(server.Address);
            var workflows = new[] { "First", "Second" }.Select(n => new SharedFlowServerObject
            {
                Identifier = Guid.NewGuid(), CurrentEditor = "ADMIN", MetaData = new SharedFlowServerObjectMetaData { Name = n, Type = ServerObjectType.Workflow }
            }).ToList();
            foreach (var workflow in workflows)
            {
                Assert.True(await session.WorkflowAdminSession.SaveServerObject(workflow));
            }
            var menu = new SharedFlowMenuConfiguration { Identifier = Guid.NewGuid(), Name = "Menu", Title = new SharedMultilanguageString("en", "Menu") };
            Assert.True(await session.MenuConfigurationSession.SaveConfiguration(menu));

            var view = new MenuView();
            var presenter = new ElbeRix.Flow.Designer.Presenter.MenuConfigurationMainPresenter(view, session);
            // The configuration has to be loaded before workflows can be added to it.
            await presenter.OnLoadConfigurationAsync(menu.Identifier, "en");
            foreach (var workflow in workflows)
            {
                // Each add must report success; the entries then appear in the bound model.
                Assert.True(await presenter.AddObjectToMenuAsync(workflow.Identifier, null, false));
            }
            // The children of the empty tree path are the menu's root entries, expected in the
            // order they were added.
            var entries = view.Items.GetChildren(new Aga.Controls.Tree.TreePath()).Cast<ElbeRix.Flow.Designer.Model.Nodes.IdentifiableTreeNode>().ToList();
            Assert.Equal(2, entries.Count);
            // Moves the second entry next to the first; the assertion below expects it to end up
            // in front.
            await presenter.MoveItemNextToItem(entries[1], entries[0], true);

            // A fresh session reads the menu from the server, so the check covers what was stored
            // rather than the presenter's memory.
            var stored = await (await SignIn(server.Address)).MenuConfigurationSession.GetMenuConfiguration(menu.Identifier);
            Assert.Equal(new[] { workflows[1].Identifier, workflows[0].Identifier }, stored.RootItems.Select(i => i.WorkflowItemOrNull.ServerObjectIdentifier));
        }

        [Fact]
        public async Task WrongPasswordGivesTheMessageTheLoginFormShows()
        {
            // The exception carries both the text shown to the user and the server's failure
            // reason.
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
                // Expects the connector's single root node and its operation count.
                Assert.Equal("Table Operations: 3", browse.Run(server.Address));
            }
            finally
            {
                // Unloaded in finally, so a failing assertion does not leave the domain behind.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Derives from MarshalByRefObject, so Run executes inside the other domain and only the
        /// returned string crosses back.
        /// </summary>
        public sealed class Browse : MarshalByRefObject
        {
            public string Run(string address)
            {
                // Blocks on the sign-in because the cross-domain call is synchronous.
                var session = SignIn(address).GetAwaiter().GetResult();
                using (var client = new ApiConnectorServiceFactory(session.FlowSession).GetMetadataService(new TableOperationsConnector()))
                {
                    // Single requires exactly one root node.
                    var root = client.Call(s => s.GetRootNodes(new GetRootNodesRequest())).ApiTreeNodes.Single();
                    return root.DisplayName + ": " + root.Operations.Count;
                }
            }
        }
    }
}
