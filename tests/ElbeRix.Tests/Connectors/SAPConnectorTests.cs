/*
 * Runs the SAP connectors, both the NCo one ("NET") and the SAP GUI ActiveX one ("DCOM"), as the
 * server runs a step, against an in-memory ABAP system set up again before each test. The
 * constructor registers a user, two components, dictionary structures and an order BAPI. The BAPI
 * prices each item, returns the lines, a total and an order number, and records the order in
 * SavedOrders only in its update task. Run builds a default BAPI_ZORDER_CREATE task from XML, or
 * takes a given one, and executes it with a customer and an items table as inputs. The tests cover
 * results and commit, ABAP errors, per-run credentials, the STA thread, metadata browsing and the
 * Studio editor round trip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.SAP;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.UI.SAP;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using SAP.Middleware.Connector;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The SAP connectors (NCo and SAP GUI ActiveX) as the server runs a step, against the in-memory ABAP system of
    /// the stand-ins: an order BAPI that prices the items it is given and saves the order when the commit comes.
    /// </summary>
    public class SAPConnectorTests
    {
        /// <summary>
        /// The dictionary is static so the BAPI handler defined in the constructor can write to it.
        /// The constructor clears it, and xUnit creates a new class instance for each test.
        /// </summary>
        private static readonly Dictionary<string, decimal> SavedOrders = new();

        /// <summary>
        /// These are per-instance connection settings. A test that removes keys from them affects
        /// only its own connectors.
        /// </summary>
        private readonly Dictionary<string, string> settings = new()
        {
            { "APPServer", "localhost" }, { "SystemNumber", "0" }, { "SystemID", "TST" }, { "Client", "100" }, { "Language", "EN" },
            { "User", "flowuser" }, { "Password", "secret" },
        };

        /// <summary>
        /// The in-memory system is static state, so it is reset and fully defined again before
        /// every test.
        /// </summary>
        public SAPConnectorTests()
        {
            RfcInMemorySystem.Reset();
            SavedOrders.Clear();
            // The password is stored under client "100" and the upper-case user name.
            RfcInMemorySystem.Users[("100", "FLOWUSER")] = "secret";
            // SD-ORD is placed under SD. The metadata test browses the tree along exactly this
            // parent and child.
            RfcInMemorySystem.Components.Add(("SD", "Sales", ""));
            RfcInMemorySystem.Components.Add(("SD-ORD", "Orders", "SD"));
            RfcInMemorySystem.Dictionary["ZORDER_HEAD"] = new[] { RfcInMemorySystem.Field("CUSTOMER", RfcDataType.CHAR, "Customer") };
            RfcInMemorySystem.Dictionary["ZORDER_ITEM"] = new[] { RfcInMemorySystem.Field("MATNR", RfcDataType.CHAR, "Material"), RfcInMemorySystem.Field("QTY", RfcDataType.INT4, "Quantity"), RfcInMemorySystem.Field("PRICE", RfcDataType.BCD, "Price") };
            RfcInMemorySystem.Dictionary["ZORDER_RESULT"] = new[] { RfcInMemorySystem.Field("ORDERNO", RfcDataType.CHAR), RfcInMemorySystem.Field("TOTAL", RfcDataType.BCD) };
            RfcInMemorySystem.Dictionary["ZORDER_LINE"] = new[] { RfcInMemorySystem.Field("MATNR", RfcDataType.CHAR), RfcInMemorySystem.Field("AMOUNT", RfcDataType.BCD) };
            // The handler runs for each call of the BAPI and sees the imports and tables that the
            // step filled in.
            var bapi = RfcInMemorySystem.Define("BAPI_ZORDER_CREATE", call =>
                {
                    var f = call.Function;
                    var items = f.GetTable("ITEMS");
                    // An empty ITEMS table raises ABAP exception NO_ITEMS before anything is
                    // queued for the update task, so nothing is saved.
                    if (items.RowCount == 0) throw new RfcAbapException("NO_ITEMS", "Order has no items");
                    var lines = f.GetTable("LINES");
                    foreach (var item in items)
                    {
                        lines.Append();
                        lines.CurrentRow["MATNR"].SetValue(item.GetString("MATNR"));
                        // AMOUNT is QTY times PRICE. For example, 4 × 2.5 gives 10.
                        lines.CurrentRow["AMOUNT"].SetValue(item.GetInt("QTY") * item.GetDecimal("PRICE"));
                    }
                    // The order number is DOC_TYPE, then CUSTOMER, then "-" and the saved count
                    // plus one. The default task sets no DOC_TYPE, so the first order is the
                    // customer text followed by "-1". The editor test sets "ZOR/" and gets that
                    // prefix.
                    var orderNo = f["DOC_TYPE"].GetString() + f.GetStructure("HEADER").GetString("CUSTOMER") + "-" + (SavedOrders.Count + 1);
                    var total = lines.Sum(l => l.GetDecimal("AMOUNT"));
                    f["ORDERNO"].SetValue(orderNo);
                    f.GetStructure("RESULT")["ORDERNO"].SetValue(orderNo);
                    f.GetStructure("RESULT")["TOTAL"].SetValue(total);
                    // The save is deferred to the update task, so SavedOrders changes only when
                    // the commit comes. A failing call leaves it untouched.
                    call.InUpdateTask(() => SavedOrders[orderNo] = total);
                },
                RfcInMemorySystem.Import("DOC_TYPE", RfcDataType.CHAR, "Document type"), RfcInMemorySystem.Structure("HEADER", RfcDirection.IMPORT, "ZORDER_HEAD"), RfcInMemorySystem.Table("ITEMS", "ZORDER_ITEM"),
                RfcInMemorySystem.Export("ORDERNO", RfcDataType.CHAR), RfcInMemorySystem.Structure("RESULT", RfcDirection.EXPORT, "ZORDER_RESULT"),
                RfcInMemorySystem.Table("LINES", "ZORDER_LINE"));
            // The component and text place the BAPI under SD-ORD in the metadata tree that the
            // Studio browses.
            bapi.Component = "SD-ORD";
            bapi.Text = "Create order";
        }

        private ISAPConnector Connector(string kind)
        {
            // "NET" selects the NCo connector, and any other value selects the DCOM one.
            ApiConnectorBase connector = kind == "NET" ? new ElbeRix.Flow.Connector.SAP.NET.SAPConnector() : new ElbeRix.Flow.Connector.SAP.DCOM.SAPConnector();
            // The connector is initialised with the settings as they are at this moment, so tests
            // that remove keys must do so before calling this.
            connector.Initialize(settings, new FlowConnectorPrivateStorage(connector), "sap", null);
            return (ISAPConnector)connector;
        }

        /// <summary>
        /// Serialises an empty DataTable with string columns and its schema to XML text. The task
        /// places this text in CDATA to describe an export structure or an output table.
        /// </summary>
        private static string Table(string name, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (var column in columns) table.Columns.Add(column, typeof(string));
            var text = new StringWriter();
            table.WriteXml(text, XmlWriteMode.WriteSchema);
            return text.ToString();
        }

        /// <summary>
        /// Without a task, builds the default one. The credentials are passed to Execute, and the
        /// tests leave them empty when the settings already hold a user.
        /// </summary>
        private static Task<Trinket> Run(ISAPConnector connector, TableTrinket items, XElement task = null, string user = "", string password = "")
        {
            XNamespace ns = connector.Namespace;
            // The default task maps CUSTOMER from the {customer} placeholder. It fills one ITEMS
            // row per record of the "items" input, taking each column from the placeholder with
            // the column's name, and asks for ORDERNO, RESULT and the LINES table back.
            var config = task ?? new XElement(ns + "BAPI_ZORDER_CREATE", new XAttribute("isReversible", "false"),
                new XElement(ns + "importStructure", new XElement(ns + "structure", new XAttribute("name", "HEADER"),
                    new XElement(ns + "attributes", new XElement(ns + "attribute", new XAttribute("name", "CUSTOMER"), new XAttribute("value", "{customer}"))))),
                new XElement(ns + "exportStructures", new XElement(ns + "exportStructure", new XCData(Table("ORDERNO", "ORDERNO"))),
                    new XElement(ns + "exportStructure", new XCData(Table("RESULT", "ORDERNO", "TOTAL")))),
                new XElement(ns + "inputTables", new XElement(ns + "table", new XAttribute("name", "ITEMS"), new XAttribute("iteratorPath", "items"),
                    new XElement(ns + "columns", new[] { "MATNR", "QTY", "PRICE" }.Select(c => new XElement(ns + "column", new XAttribute("name", c), new XAttribute("value", "{" + c + "}")))))),
                new XElement(ns + "outputTables", new XElement(ns + "outputTable", new XCData(Table("LINES", "MATNR", "AMOUNT")))));
            // These input names must match the {customer} placeholder and the "items" iteratorPath
            // in the task.
            var input = new Dictionary<string, Trinket> { { "customer", StringTrinket.Create("ACME") }, { "items", items } };
            // Parses the task, then executes it with no task authorisations and in-memory stores.
            return connector.ParseTask(config).Execute(input, user, password, Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null,
                TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        /// <summary>The Studio's metadata client as the server's ConnectorMetadata handler serves the NCo connector.</summary>
        private sealed class MetadataThroughServer : IApiConnectorServiceFactory
        {
            /// <summary>
            /// Serves NCo metadata in-process, so the editor gets it without a running server.
            /// </summary>
            public IWcfClient<IApiConnectorMetadataService> GetMetadataService(ApiConnectorBase connector) => new LocalClient<IApiConnectorMetadataService>(new ElbeRix.Flow.Connector.SAP.NET.BAPIMetadataService());
        }

        /// <summary>
        /// Two rows: 4 at 2.5 gives 10, and 10 at 3 gives 30, for a total of 40.
        /// </summary>
        private static TableTrinket Items() => new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "MATNR", "QTY", "PRICE" }, new[]
        {
            new Trinket[] { StringTrinket.Create("BOLT"), NumericTrinket.Create(4), NumericTrinket.Create(2.5m) },
            new Trinket[] { StringTrinket.Create("NUT"), NumericTrinket.Create(10), NumericTrinket.Create(3) },
        }));

        /// <summary>
        /// Reduces a numeric result to at most two decimals in invariant text, so "40.00" and "40"
        /// both compare as "40".
        /// </summary>
        private static string Number(Trinket value) => decimal.Parse(value.ConvertToStringTrinket().Value).ToString("0.##", CultureInfo.InvariantCulture);

        [Theory]
        [InlineData("NET")]
        [InlineData("DCOM")]
        public async Task BapiGetsParametersStructuresAndTablesAndReturnsWhatSapComputedAndCommits(string kind)
        {
            // The result is a record keyed by export structure and output table names.
            var result = (await Run(Connector(kind), Items())).AsRecord();

            // Even the single ORDERNO export comes back as a record with an ORDERNO field.
            Assert.Equal("ACME-1", result["ORDERNO"].AsRecord()["ORDERNO"].ConvertToStringTrinket().Value);
            Assert.Equal("40", Number(result["RESULT"].AsRecord()["TOTAL"]));
            var lines = await ((TableTrinket)result["LINES"]).ToRecords();
            Assert.Equal(new[] { "BOLT:10", "NUT:30" }, lines.Select(l => l["MATNR"].ConvertToStringTrinket().Value + ":" + Number(l["AMOUNT"])));
            // The saved entry shows that the step committed the update task after the call.
            Assert.Equal(40m, SavedOrders["ACME-1"]);
        }

        [Theory]
        [InlineData("NET")]
        [InlineData("DCOM")]
        public async Task AbapExceptionFailsTheStepAndNothingIsSaved(string kind)
        {
            // A table with the item columns but no rows, which makes the BAPI raise NO_ITEMS.
            var empty = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "MATNR", "QTY", "PRICE" }, new Trinket[0][]));
            var error = await Assert.ThrowsAnyAsync<Exception>(() => Run(Connector(kind), empty));
            // The NCo connector's message carries the ABAP exception text, while the DCOM
            // connector's carries the function name.
            Assert.Contains(kind == "NET" ? "Order has no items" : "BAPI_ZORDER_CREATE", error.Message);
            Assert.Empty(SavedOrders);
        }

        [Theory]
        [InlineData("NET")]
        [InlineData("DCOM")]
        public async Task EachRunSignsOnWithTheCredentialsItIsGiven(string kind)
        {
            // Without User and Password in the settings, the only credentials are those passed to
            // each run.
            settings.Remove("User");
            settings.Remove("Password");
            var connector = Connector(kind);

            await Run(connector, Items(), user: "flowuser", password: "secret");
            // The wrong password makes the second run throw. One saved order shows that only the
            // first run reached the BAPI.
            await Assert.ThrowsAnyAsync<Exception>(() => Run(connector, Items(), user: "flowuser", password: "wrong"));
            Assert.Single(SavedOrders);
        }

        [Fact]
        public async Task GuiBapiRunsOnTheSingleThreadedApartmentThread()
        {
            var apartment = System.Threading.ApartmentState.Unknown;
            // The handler records the apartment of the thread the function runs on.
            RfcInMemorySystem.Define("Z_APARTMENT", call => apartment = System.Threading.Thread.CurrentThread.GetApartmentState());
            var connector = Connector("DCOM");
            XNamespace ns = connector.Namespace;
            // A task with no parameters is enough to make the call.
            await Run(connector, Items(), new XElement(ns + "Z_APARTMENT", new XAttribute("isReversible", "true")));
            Assert.Equal(System.Threading.ApartmentState.STA, apartment);
        }

        [Fact]
        public void GuiCredentialsAreTestedByALogonEachTime()
        {
            var connector = (ApiConnectorBase)Connector("DCOM");
            // The DCOM connector logs on for each credential check, so the wrong password returns
            // false instead of reusing a session.
            Assert.True(connector.TestCredentials("flowuser", "secret"));
            Assert.False(connector.TestCredentials("flowuser", "wrong"));
        }

        [Fact]
        public void CredentialsAreTestedAndTheBapiTreeIsBrowsed()
        {
            var connector = (ApiConnectorBase)Connector("NET");
            Assert.True(connector.TestCredentials("flowuser", "secret"));
            Assert.False(connector.TestCredentials("flowuser", "wrong"));

            var service = new ElbeRix.Flow.Connector.SAP.NET.BAPIMetadataService();
            // NonCachedDataRequired makes the service read the in-memory system rather than a
            // cache.
            var roots = service.GetRootNodes(new GetRootNodesRequest { Configuration = settings, NonCachedDataRequired = true }).ApiTreeNodes;
            var sales = roots.Single(n => n.Identifier == "SD");
            var orders = sales.ChildNodes.Single(n => n.Identifier == "SD-ORD");
            var bapi = orders.Operations.Single();
            Assert.Equal("BAPI_ZORDER_CREATE", bapi.Identifier);
            var parameters = service.GetParameters(new GetParametersRequest { Configuration = settings, Operation = bapi, NonCachedDataRequired = true }).Parameters;
            // The parameters keep the order in which the BAPI declared them, each typed by its
            // direction: import, table or export.
            Assert.Equal(new[] { "DOC_TYPE:ImportParams", "HEADER:ImportParams", "ITEMS:TableParams", "ORDERNO:ExportParams", "RESULT:ExportParams", "LINES:TableParams" },
                parameters.Select(p => p.Identifier + ":" + p.GetType().Name));
        }
    
        [Fact]
        public async Task StepEditedInTheStudioKeepsTheBapisNamesWhenReopenedAndSavedAndRuns()
        {
            var connector = Connector("NET");
            // The editor browses through the connector's metadata cache, which outlives the in-memory system: it starts empty.
            new FlowConnectorPrivateStorage(typeof(ElbeRix.Flow.Connector.SAP.NET.SAPConnector).FullName).Delete("localhost.0.100.flowuser");
            // The command XML as first saved, and again after being reopened in the editor.
            XElement first, second;
            using (var form = new Form())
            {
                // The form is shown so the editor's controls and dialogs exist in a live window.
                var editor = new SapCommandEditor(connector) { Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                form.Show();
                // Binding with a null command opens the editor empty.
                editor.Bind(null, EmptyVariableSpace.Instance, new MetadataThroughServer());
                // "Select BAPI..." opens the BAPI tree; once it shows, the order BAPI is chosen in it.
                IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => Nodes(n.Nodes).Prepend(n));
                // The click below opens a modal dialog and blocks, and this timer's ticks run
                // inside that dialog's message loop to drive it.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // Each tick looks for the dialog by its title and the node among all the
                    // tree's nodes, flattened recursively.
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select BAPI");
                    var tree = dialog?.Controls.OfType<TreeView>().Single();
                    var node = tree == null ? null : Nodes(tree.Nodes).FirstOrDefault(n => (n.Tag as OperationDescription)?.Identifier == "BAPI_ZORDER_CREATE");
                    // The dialog or its tree may not be loaded yet, so this tick does nothing and
                    // the next one tries again.
                    if (node == null)
                    {
                        return;
                    }
                    // The timer is stopped before the dialog closes so that no later tick acts on
                    // the editor.
                    timer.Stop();
                    tree.SelectedNode = node;
                    // Setting DialogResult closes the modal dialog with OK and the selected node.
                    dialog.DialogResult = DialogResult.OK;
                };
                timer.Start();
                // PerformClick returns only after the dialog has closed.
                editor.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "Select BAPI...").PerformClick();
                // The user types into the rows the grid shows, found by their labels.
                var values = new Dictionary<string, string>
                {
                    { "DOC_TYPE [DOC_TYPE]", "ZOR/" }, { "HEADER-CUSTOMER [CUSTOMER]", "{customer}" }, { "Table variable whose rows fill ITEMS [ITEMS (iterator)]", "items" },
                    { "ITEMS-MATNR [MATNR]", "{MATNR}" }, { "ITEMS-QTY [QTY]", "{QTY}" }, { "ITEMS-PRICE [PRICE]", "{PRICE}" },
                };
                var grid = editor.Controls.OfType<AmazingPropertyGrid>().Single();
                // Rows whose labels are not in the dictionary keep their values.
                foreach (var row in grid.Controls.OfType<PropertyGridRowControl>().Where(r => values.ContainsKey(r.Item.Name)))
                {
                    // The row's name is the failure message, so a disabled editor shows which row
                    // it was.
                    Assert.True(row.EditorControl.Enabled, row.Item.Name);
                    row.EditorControl.Text = values[row.Item.Name];
                }
                // A snapshot of the command as the editor would save it.
                first = new XElement("command", editor.CommandElementContents);
                // Binding the saved command again mirrors reopening the step.
                editor.Bind(first, EmptyVariableSpace.Instance, new MetadataThroughServer());
                second = new XElement("command", editor.CommandElementContents);
            }

            // Reopening and saving again must produce the identical XML.
            Assert.Equal(first.ToString(), second.ToString());
            var bapi = first.Elements().Single();
            // Only the names typed into the grid are saved, in document order.
            Assert.Equal(new[] { "DOC_TYPE", "HEADER", "CUSTOMER", "ITEMS", "MATNR", "QTY", "PRICE" }, bapi.Descendants().Attributes("name").Select(a => a.Value));
            Assert.Equal("items", bapi.Descendants(bapi.Name.Namespace + "table").Single().Attribute("iteratorPath")?.Value);
            var result = (await Run(connector, Items(), bapi)).AsRecord();
            // DOC_TYPE "ZOR/" now prefixes the order number.
            Assert.Equal("ZOR/ACME-1", result["ORDERNO"].AsRecord()["ORDERNO"].ConvertToStringTrinket().Value);
            Assert.Equal("40", Number(result["RESULT"].AsRecord()["TOTAL"]));
        }
    }
}
