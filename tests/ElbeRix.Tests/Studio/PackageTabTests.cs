/*
 * Saves an application package on the server, starts the Studio container and session with the
 * admin sign-in, and opens the package's tab. It then drives the property grid's collection editor
 * to add a property. Clicking the grid's button opens the editor as a modal dialog, so the
 * WinForms timer, whose ticks run in that dialog's message loop, finds the editor, adds region =
 * north and confirms with OK. After the tab is disposed, the test polls the server until the
 * property is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Designer.Dockables;
using Elberix.Flow.Studio.Common;
using ElbeRix.Tests.Server;
using Xunit;

namespace ElbeRix.Tests.Studio
{
    /// <summary>The tab of an application package (FlowApplicationPackageConfigurationDockable) on the admin session of the running server.</summary>
    [Collection("Server")]
    public class PackageTabTests : IDisposable
    {
        private readonly ServerFixture server;

        public PackageTabTests(ServerFixture server)
        {
            this.server = server;
            // A control made on the test's thread would make its awaits wait for a message loop that never runs.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public void Dispose() => WindowsFormsSynchronizationContext.AutoInstall = true;

        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public async Task APropertyAddedInTheCollectionEditorIsOnTheServerOnceTheEditorIsClosedWithOk()
        {
            var admin = await server.StudioSignIn("package-tests");
            var id = Guid.NewGuid();
            Assert.True(await admin.ApplicationPackageConfigurationSession.SaveConfiguration(new SharedApplicationPackageBasic { Identifier = id, FolderIdentifier = Guid.NewGuid(), Name = "Regions" }));
            // As Program.Main: the container, then the session.
            Flow.Designer.Ioc.Bootstrapper.Create();
            SessionHandler.Current.StartSession(admin);
            try
            {
                using (var tab = new FlowApplicationPackageConfigurationDockable(id, null))
                {
                    await tab.ReloadContent();
                    tab.Show();
                    var grid = All(tab).OfType<PropertyGrid>().Single();
                    // Moves the grid's selection to the sibling entry "Properties" under the same
                    // parent, so the grid's button edits that collection.
                    grid.SelectedGridItem = grid.SelectedGridItem.Parent.GridItems["Properties"];

                    // The user in the editor: Add, region = north, OK.
                    var timer = new Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        // The editor is found among the open forms by its title ending.
                        var editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.EndsWith("Collection Editor"));
                        if (editor != null)
                        {
                            // Stops first, so a later tick cannot act on the editor a second time.
                            timer.Stop();
                            All(editor).OfType<Button>().Single(b => b.Text == "Add").PerformClick();
                            var added = (SharedCustomProperty)All(editor).OfType<PropertyGrid>().Single().SelectedObject;
                            added.Name = "region";
                            added.Value = "north";
                            All(editor).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        }
                    };
                    timer.Start();
                    // The selected entry's button is the grid's only visible one. PerformClick
                    // returns only after the editor closes.
                    All(grid).OfType<Button>().Single(b => b.Visible).PerformClick();
                    timer.Dispose();
                }

                // The tab is closed straight after; the save goes on.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                List<SharedCustomProperty> stored;
                // An empty list means the save has not arrived yet. The loop gives up after 30
                // seconds and leaves the assertion below to fail.
                while ((stored = (await admin.ApplicationPackageConfigurationSession.GetApplicationPackageConfiguration(id)).Properties).Count == 0 && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(200);
                }

                Assert.Equal("region=north", string.Join(";", stored.Select(p => p.Name + "=" + p.Value)));
            }
            finally
            {
                // Ends the session even on failure, so later tests in the "Server" collection
                // start without it.
                SessionHandler.Current.EndSession(true);
            }
        }
    }
}
