/*
 * Tests the Studio's Machine Step dialog against a shared running server. Most tests sign in
 * through the fixture and save a database connector configuration. They then build the dialog,
 * reach its non-public editor by reflection, and await its Bind on the session's connector
 * provider before finding combo boxes and buttons among the dialog's controls. The OK test drives
 * a modal dialog from a Windows Forms timer whose ticks arrive through the dialog's message loop.
 * The mapping test runs in a separate AppDomain, and the last test round-trips a step
 * configuration through BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.TableOperations;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Forms.ConnectorsMapping;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Tests.Server;
using Elberix.Flow.Studio.Common;
using ScintillaNET;
using Xunit;

namespace ElbeRix.Tests.Studio
{
    /// <summary>The Machine Step dialog (MachineStepEditorForm) as the canvas opens it, on the connectors of the running server.</summary>
    [Collection("Server")]
    public class MachineStepDialogTests : IDisposable
    {
        /// <summary>
        /// The fixture xunit injects for the "Server" collection; it supplies the Studio sign-in
        /// and the server address.
        /// </summary>
        private readonly ServerFixture server;

        public MachineStepDialogTests(ServerFixture server)
        {
            this.server = server;
            // A control made on the test's thread would make its awaits wait for a message loop that never runs.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// Sets AutoInstall back to true after each test, so the default holds again for whatever
        /// runs next in the process.
        /// </summary>
        public void Dispose() => WindowsFormsSynchronizationContext.AutoInstall = true;

        /// <summary>
        /// Yields every descendant of the control, depth first, each control before its own
        /// children; the control itself is not included. For example, a form with a panel that
        /// holds a button yields the panel, then the button.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public async Task PickingTheConnectorAgainAfterTheEmptyEntryBringsBackItsTaskEditor()
        {
            var admin = await server.StudioSignIn("machine-step-tests");
            // The connector is saved under a name used only by this test, so the Single lookup
            // below finds exactly one entry with that name.
            var saved = await admin.BasicAdminSession.SaveConnectorConfiguration(new SharedConnectorConfiguration
            {
                Name = "reselect-db", Species = "database",
                Configuration = new Dictionary<string, string> { { "serverType", "MySql" }, { "instance", "Server=127.0.0.1;Database=elberix_test" }, { "userName", "elberix" }, { "password", "elberix" } },
            });
            // Errors may come back null; null is treated as no errors.
            Assert.Empty(saved.Errors ?? new string[0]);
            using (var dialog = new MachineStepEditorForm())
            {
                dialog.SetMode(SwimlaneMode.Workflow);
                // Editor is a non-public instance property, so it is read by reflection; if it is
                // renamed, GetProperty returns null and the test fails on the next call.
                var editor = typeof(MachineStepEditorForm).GetProperty("Editor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // Bind is found by name and its Task is awaited, so the connector list is filled
                // before any combo box is searched.
                await (Task)editor.GetType().GetMethod("Bind").Invoke(editor, new object[] { EmptyVariableSpace.Instance, null, admin.WorkflowAdminSession.ConnectorProvider, admin, false });
                // The connector combo is the first ComboBox holding any SharedDesignerConnector
                // item; First throws if there is none.
                var connectors = All(dialog).OfType<ComboBox>().First(c => c.Items.OfType<SharedDesignerConnector>().Any());
                var database = connectors.Items.OfType<SharedDesignerConnector>().Single(c => c.Name == "reselect-db");
                // The task editor counts as shown when any combo has an item whose text is "SQL
                // Query (single value)", an entry offered for the database connector.
                bool HasTaskEditor() => All(dialog).OfType<ComboBox>().Any(c => c.Items.Cast<object>().Any(i => i.ToString() == "SQL Query (single value)"));

                // The user picks the connector, then the empty entry, then the same connector again.
                connectors.SelectedItem = database;
                Assert.True(HasTaskEditor());
                // Index 0 is the empty entry at the top of the connector list.
                connectors.SelectedIndex = 0;
                Assert.False(HasTaskEditor());
                connectors.SelectedItem = database;
                Assert.True(HasTaskEditor());
            }
        }

        [Fact]
        public async Task OkKeepsTheDialogOpenUntilTheDatabaseStepHasItsSql()
        {
            var admin = await server.StudioSignIn("machine-step-tests");
            var saved = await admin.BasicAdminSession.SaveConnectorConfiguration(new SharedConnectorConfiguration
            {
                Name = "steps-db", Species = "database",
                Configuration = new Dictionary<string, string> { { "serverType", "MySql" }, { "instance", "Server=127.0.0.1;Database=elberix_test" }, { "userName", "elberix" }, { "password", "elberix" } },
            });
            Assert.Empty(saved.Errors ?? new string[0]);
            // One entry per error box seen, recording whether the dialog was still visible when
            // the box appeared.
            var errors = new List<string>();
            using (var dialog = new MachineStepEditorForm())
            {
                // As EditMachineTaskItem: a step outside any lane, the connectors of the session.
                dialog.SetMode(SwimlaneMode.Workflow);
                // The editor (MachineStepEditorControl) is internal to the Studio.
                var editor = typeof(MachineStepEditorForm).GetProperty("Editor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                await (Task)editor.GetType().GetMethod("Bind").Invoke(editor, new object[] { EmptyVariableSpace.Instance, null, admin.WorkflowAdminSession.ConnectorProvider, admin, false });
                var ok = All(dialog).OfType<Button>().Single(b => b.Text == "OK");
                // Counts the ticks that act. The first sets up the step without SQL and clicks OK,
                // the second writes the SQL and clicks again, and any later tick cancels.
                var stage = 0;
                // True while a queued OK click has not yet run, so ticks in between do nothing.
                var clicking = false;
                // A System.Windows.Forms timer, whose ticks run on the UI thread from whichever
                // message loop is running, here the one inside ShowDialog.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // The editor's error box is recognized as any open form other than the dialog
                    // whose title is "Error".
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f.Text == "Error");
                    if (box != null)
                    {
                        // The editor's own message, shown from OK; the dialog is still there behind it.
                        errors.Add(dialog.Visible ? "open" : "closed");
                        box.Close();
                        return;
                    }
                    // The check for an error box comes first, so ticks that arrive while a box is
                    // open still close it.
                    if (clicking || !dialog.Visible)
                    {
                        return;
                    }
                    // Traced: stage 0 is not above 1 and becomes 1, so the setup branch runs.
                    // Stage 1 becomes 2, so the SQL branch runs. Stage 2 is above 1, so the dialog
                    // is cancelled. Setting DialogResult on a modal form closes it.
                    if (stage++ > 1)
                    {
                        // Still open after the filled step's OK: given up.
                        dialog.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    if (stage == 1)
                    {
                        // The user picks the connector, "SQL Query (single value)" and a target, but writes no SQL.
                        var connectors = All(dialog).OfType<ComboBox>().First(c => c.Items.OfType<SharedDesignerConnector>().Any());
                        connectors.SelectedItem = connectors.Items.OfType<SharedDesignerConnector>().Single(c => c.Name == "steps-db");
                        var callTypes = All(dialog).OfType<ComboBox>().First(c => c.Items.Cast<object>().Any(i => i.ToString() == "SQL Query (single value)"));
                        callTypes.SelectedItem = callTypes.Items.Cast<object>().Single(i => i.ToString() == "SQL Query (single value)");
                        // Single: the dialog must hold exactly one variable name box, the step's
                        // target.
                        All(dialog).OfType<VariableNameTextBox>().Single().Text = "one";
                    }
                    else
                    {
                        // The SQL is written into the step's only Scintilla editor.
                        All(dialog).OfType<Scintilla>().Single().Text = "select 1 as \"one\"";
                    }
                    // Clicked from the dialog's loop: a timer does not tick again while its own handler runs.
                    clicking = true;
                    // The click is queued on the dialog's loop so this handler returns first. If
                    // the click shows a modal error box, that box's own loop keeps delivering
                    // ticks, and the branch above closes it.
                    dialog.BeginInvoke(() =>
                    {
                        ok.PerformClick();
                        clicking = false;
                    });
                };
                timer.Start();
                // Blocks until DialogResult is set, either by OK being accepted or by the cancel
                // branch.
                var result = dialog.ShowDialog();
                timer.Dispose();

                Assert.Equal(DialogResult.OK, result);
                // Exactly one error box: the one from the first OK, with the dialog still visible
                // behind it.
                Assert.Equal(new[] { "open" }, errors);
                // The SQL is read as the value of the single descendant of CommandElement whose
                // local name is "code", whatever its namespace.
                var step = (MachineStepConfiguration)editor.GetType().GetProperty("Configuration").GetValue(editor);
                Assert.Equal("one", step.TargetVariableName);
                Assert.Equal("select 1 as \"one\"", step.CommandElement.Descendants().Single(d => d.Name.LocalName == "code").Value);
            }
        }

        /// <summary>One wrapper connector instance, "wrapped"; the table operations connector answers for its library.</summary>
        private sealed class OneWrappedConnector : IConnectorProvider
        {
            /// <summary>
            /// A static instance shared by every provider; its Type and AssemblyName name a wrapper
            /// connector.
            /// </summary>
            private static readonly SharedDesignerConnector Wrapped = new SharedDesignerConnector
            {
                Name = "wrapped", Species = "wrapped", Type = "ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper", AssemblyName = "Wrapped.Connector"
            };

            public IEnumerable<SharedDesignerConnector> Configurations => new[] { Wrapped };
            public IEnumerable<SharedDesignerConnector> ApplicationPackageConnectorConfigurations => Enumerable.Empty<SharedDesignerConnector>();
            public IEnumerable<string> InstanceNames => new[] { Wrapped.Name };
            public IEnumerable<SharedCustomProperty> CustomProperties => Enumerable.Empty<SharedCustomProperty>();
            public Guid? TempRevisionId => null;
            public void ReloadConnectors(bool reloadConfigurations, bool reloadCustomProperties) { }
            public Task GetMissingConnectorsAsync() => Task.CompletedTask;
            public Task<SharedConnectorConfiguration> GetConfiguration(string systemIdentifier) => Task.FromResult<SharedConnectorConfiguration>(null);
            /// <summary>
            /// Every instance name resolves to a new TableOperationsConnector, whatever name is
            /// asked for.
            /// </summary>
            public IFlowConnector GetConnectorByInstanceName(string instanceName) => new TableOperationsConnector();
            public IFlowConnector GetConnectorByInstanceNameOrNull(string instanceName) => new TableOperationsConnector();
            /// <summary>
            /// Lookups by id return null, as do the UI lookups below, so only lookups by instance
            /// name find a connector.
            /// </summary>
            public IFlowConnector GetConnectorByIdOrNull(Guid connectorId) => null;
            public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string instanceName) => null;
            public IFlowConnectorUI GetConnectorUIByIdOrNull(Guid connectorId) => null;
            public string GetConnectorSpeciesByInstanceName(string instanceName) => Wrapped.Species;
            public string GetConnectorSpeciesById(Guid connectorId) => null;
        }

        [Fact]
        public void TheDotNetStepsMappingLoadsTheWrappedConnectorsMetadataWhenTheFormIsMade()
        {
            // A fresh domain on the test config: once a test has used System.Web's HttpUtility, Mono answers appSettings
            // (the shared secret) from the web configuration in this one.
            var domain = AppDomain.CreateDomain("mapping", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The mapping object is created inside the new domain and used through a proxy, so
                // Run executes there.
                var mapping = (DotNetMapping)domain.CreateInstanceAndUnwrap(typeof(DotNetMapping).Assembly.FullName, typeof(DotNetMapping).FullName);
                // An empty result means no progress dialog reported a failed load.
                Assert.Empty(mapping.Run(server.Address));
            }
            finally
            {
                // Unloads the domain in finally, so this happens even when the assertion throws.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>The failures that the load of the mapping made by the factory for a "dotnet" step shows.</summary>
        public sealed class DotNetMapping : MarshalByRefObject
        {
            public string[] Run(string address)
            {
                var login = new LoginService(new DesignerClientProvider("machine-step-tests", "tests", TimeSpan.FromSeconds(60)));
                var contact = login.ConnectToServer(login.ResolveUrl(address.Substring("http://".Length) + "/")).GetAwaiter().GetResult();
                // Calls block with GetResult because Run is synchronous across the domain
                // boundary.
                var admin = new AdminSession(contact.StartSession("ADMIN", "admin", Enumerable.Empty<SharedExternalCredential>(), "").GetAwaiter().GetResult());
                // A Flow 5 step that calls a .NET method, as the mapping on the canvas gives it to the factory.
                var step = new MachineTaskItem { Configuration = new MachineStepConfiguration { ConnectorTypeName = "dotnet", CommandElement = new XElement("command", new XAttribute("connector", "dotnet")) } };
                var failures = new List<string>();
                // A load that fails keeps its progress dialog open with the error: noted and closed.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // Only a progress form that reports a failure is handled; its single ListBox
                    // holds the error lines, copied as strings before the form is cancelled.
                    var progress = Application.OpenForms.OfType<OperationProgressInfoForm>().FirstOrDefault(f => f.HasOperationFailed);
                    if (progress != null)
                    {
                        failures.AddRange(All(progress).OfType<ListBox>().Single().Items.Cast<string>());
                        progress.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                // The factory's task is waited on synchronously; the form it returns is disposed
                // by the using block after the failures gathered so far are copied out.
                using (ConnectorsMappingFormFactory.GetWorkflowConnectorsMappingForm(new List<MachineTaskItem> { step }, new OneWrappedConnector(), admin.WorkflowAdminSession, admin.BasicAdminSession).GetAwaiter().GetResult())
                {
                    timer.Dispose();
                    return failures.ToArray();
                }
            }
        }

        [Fact]
        public void AStepMappedToAnotherConnectorKeepsItThroughSerialization()
        {
            // As the editor writes a step, then as the connectors mapping form moves it to another connector.
            var step = new MachineStepConfiguration { CommandElement = new XElement("command", new XAttribute("connector", "old-db"), new XAttribute("connectorId", ""), new XAttribute("connectorVersion", "")) };
            var id = Guid.NewGuid();
            step.ConnectorInstanceName = "new-db";
            step.ConnectorId = id;
            step.ConnectorServiceVersion = "2";
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, step);
                // The stream is rewound so deserialization reads from the start.
                stream.Position = 0;
                var copy = (MachineStepConfiguration)new BinaryFormatter().Deserialize(stream);
                // The three values are compared in one tuple; the id is cast to Guid? so the
                // expected tuple's element types match those of the copy.
                Assert.Equal(("new-db", (Guid?)id, "2"), (copy.ConnectorInstanceName, copy.ConnectorId, copy.ConnectorServiceVersion));
            }
        }
    }
}
