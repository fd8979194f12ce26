/*
 * Edits one SAP connector step. Bind reads the stored configuration, and ShowInputs turns its
 * import parameters, structure fields and input table columns into string properties of a grid
 * adapter. CommandElementContents reads that adapter back into a fresh configuration element.
 * SelectBapi asks the metadata service for the BAPI tree and the chosen BAPI's parameters,
 * replaces the configuration with blank values, then rebuilds the grid and raises
 * AcceptableChanged and RootOutputTypeChanged. The configuration and the adapter are the state
 * these paths share, and SelectBapi does nothing until Bind has supplied a service factory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.SAP;
using ElbeRix.Flow.Connector.SAP.Metadata;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.SAP
{
    /// <summary>
    /// Edits an SAP step: the BAPI (picked from the connector's BAPI tree), the values of its import parameters,
    /// import structure fields and input table columns (templates), the iterator of each input table, and
    /// whether the call is reversible (a non-reversible call is committed). Export parameters, export structures
    /// and tables become the step's outputs.
    /// </summary>
    public class SapCommandEditor : UserControl, IFlowConnectorTaskEditor
    {
        /// <summary>
        /// Appended to an input table's name to form the DisplayName of its iterator row, which is
        /// how CommandElementContents tells the iterator from the table's column rows; for table
        /// "T" the row is "T (iterator)".
        /// </summary>
        private const string IteratorSuffix = " (iterator)";

        private readonly ISAPConnector connector;
        private readonly TextBox bapiBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        private readonly Button selectButton = new Button { Text = "Select BAPI...", Dock = DockStyle.Right, Width = 110 };
        private readonly CheckBox reversibleBox = new CheckBox { Text = "Reversible (no commit)", Dock = DockStyle.Top, Height = 24 };
        private readonly AmazingPropertyGrid inputGrid = new AmazingPropertyGrid { Dock = DockStyle.Fill };
        /// <summary>
        /// Null until Bind finds a BAPI element or SelectBapi builds one; while null the editor is
        /// not acceptable and writes no content. It holds the BAPI's name, path, structure layout,
        /// tables and outputs, while the values typed by the user live in the adapter.
        /// </summary>
        private SAPConnectorTaskConfiguration configuration;
        /// <summary>
        /// Rebuilt by every ShowInputs; holds one property per editable value, each tagged with the
        /// entity (BAPI, structure or table) it belongs to.
        /// </summary>
        private SapPropertyGridAdapter inputs;
        private IVariableSpace variableSpace;
        /// <summary>
        /// May be null, and then the Select BAPI button has no effect.
        /// </summary>
        private IApiConnectorServiceFactory factory;
        private bool isEditable = true;

        public SapCommandEditor(ISAPConnector connector)
        {
            this.connector = connector;
            // The fill-docked grid and box are added before the controls docked to an edge, so
            // they take the space those leave.
            var top = new Panel { Dock = DockStyle.Top, Height = 26 };
            top.Controls.Add(bapiBox);
            top.Controls.Add(selectButton);
            Controls.Add(inputGrid);
            Controls.Add(reversibleBox);
            Controls.Add(top);
            selectButton.Click += (s, e) => SelectBapi();
        }

        public event EventHandler<EventArgs> AcceptableChanged;

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        public Control Control => this;

        /// <summary>
        /// Acceptable as soon as a BAPI is chosen; the input values themselves are not checked.
        /// </summary>
        public bool IsAcceptable => !string.IsNullOrEmpty(configuration?.BapiName);

        public bool IsReversible => reversibleBox.Checked;

        public bool IsTrigger => false;

        public bool IsEditable
        {
            get => isEditable;
            set
            {
                isEditable = value;
                selectButton.Enabled = value;
                reversibleBox.Enabled = value;
                inputGrid.Enabled = value;
            }
        }

        public FlowConnectorOutputType RootOutputType => FlowConnectorOutputType.Record;

        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            this.variableSpace = variableSpace;
            factory = factoryOrNull;
            // The step stores the BAPI element itself, or a command element around it.
            var element = commandElementOrNull?.Name.Namespace == connector.Namespace ? commandElementOrNull : commandElementOrNull?.Elements().FirstOrDefault(e => e.Name.Namespace == connector.Namespace);
            // Without a BAPI element the configuration stays null, so the grid comes up empty and
            // the step is not acceptable.
            configuration = element == null ? null : new SAPConnectorTaskConfiguration(element);
            // A new step starts out non-reversible.
            reversibleBox.Checked = configuration?.IsReversible ?? false;
            ShowInputs();
        }

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                if (configuration == null)
                {
                    yield break;
                }
                // A fresh configuration is built from the BAPI name and the check box, so only the
                // values now in the grid are written; a missing path is written as an empty
                // string.
                var result = new SAPConnectorTaskConfiguration(new XElement(connector.Namespace + configuration.BapiName, new XAttribute("isReversible", reversibleBox.Checked)))
                {
                    BapiFullPath = configuration.BapiFullPath ?? "",
                };
                // The grid shows each property's Name ("description [name]"); its DisplayName is the BAPI's own name, which is saved.
                foreach (var item in inputs?.AllItems.OfType<SapPropertyGridAdapter.Item>() ?? Enumerable.Empty<SapPropertyGridAdapter.Item>())
                {
                    var p = item.Property;
                    // Properties tagged with the BAPI's own name are its scalar import parameters,
                    // and those tagged with one of the configuration's structure names are fields
                    // grouped per structure; table rows match neither and are handled below.
                    if (p.EntityName == configuration.BapiName)
                    {
                        result.ImportParams[p.DisplayName] = p.Value ?? "";
                    }
                    else if (configuration.ImportStructs.ContainsKey(p.EntityName))
                    {
                        // The field dictionary of a structure is created when its first field is
                        // met.
                        if (!result.ImportStructs.TryGetValue(p.EntityName, out var fields))
                        {
                            result.ImportStructs[p.EntityName] = fields = new Dictionary<string, string>();
                        }
                        fields[p.DisplayName] = p.Value ?? "";
                    }
                }
                foreach (var table in configuration.InputTables.Values)
                {
                    // Every property tagged with the table's name: its iterator row and one row
                    // per column.
                    var values = inputs.AllItems.OfType<SapPropertyGridAdapter.Item>().Select(i => i.Property).Where(p => p.EntityName == table.TableName).ToList();
                    var iterator = values.FirstOrDefault(p => p.DisplayName == table.TableName + IteratorSuffix)?.Value;
                    // Blank column values are dropped, and a table left with no column value is
                    // not written at all, its iterator included; e.g. table T with iterator
                    // "rows", A = "x" and B empty yields an input table with only A.
                    var columns = values.Where(p => p.DisplayName != table.TableName + IteratorSuffix && !string.IsNullOrWhiteSpace(p.Value)).ToDictionary(p => p.DisplayName, p => p.Value);
                    if (columns.Count > 0)
                    {
                        result.InputTables[table.TableName] = new SAPConnectorTaskConfiguration.InputTable(connector.Namespace, table.TableName, columns, iterator);
                    }
                }
                // Outputs are not edited in the grid; they are carried over as SelectBapi built
                // them or Bind loaded them.
                result.ExportStructures.AddRange(configuration.ExportStructures);
                result.OutputTables.AddRange(configuration.OutputTables);
                yield return result.AsXElement();
            }
        }

        /// <summary>Shows the import parameters, structure fields and input table columns of the BAPI with their current values.</summary>
        private void ShowInputs()
        {
            // A new adapter each time, so values shown for a previous BAPI vanish; with no
            // configuration the grid gets an empty adapter.
            inputs = new SapPropertyGridAdapter(variableSpace, false);
            if (configuration != null)
            {
                bapiBox.Text = configuration.BapiName;
                foreach (var p in configuration.ImportParams)
                {
                    // The parameter's name goes in as the key that CommandElementContents reads
                    // back as DisplayName; the third argument is descriptive text, here the same
                    // name.
                    inputs.Add(new StringSapProperty(configuration.BapiName, p.Key, p.Key, p.Value));
                }
                foreach (var s in configuration.ImportStructs)
                {
                    foreach (var f in s.Value)
                    {
                        // Fields are tagged with their structure's name and described as
                        // structure-field, e.g. "S-F" for field F of structure S.
                        inputs.Add(new StringSapProperty(s.Key, f.Key, s.Key + "-" + f.Key, f.Value));
                    }
                }
                foreach (var t in configuration.InputTables.Values)
                {
                    // Each input table gets an extra iterator row ahead of its columns, keyed "T
                    // (iterator)" and holding the iterator path or an empty string.
                    inputs.Add(new StringSapProperty(t.TableName, t.TableName + IteratorSuffix, "Table variable whose rows fill " + t.TableName, t.IteratorPath ?? ""));
                    foreach (var c in t.PropertyValues)
                    {
                        inputs.Add(new StringSapProperty(t.TableName, c.Key, t.TableName + "-" + c.Key, c.Value));
                    }
                }
            }
            inputGrid.PropertyGridAdapter = inputs;
        }

        /// <summary>
        /// Asks the metadata service for an operation's parameters, sending the connector's current
        /// settings; used for the BAPI itself and, through SAPTableDescription, for the fields of a
        /// structure or table.
        /// </summary>
        private GetParametersResponse Parameters(IWcfClient<IApiConnectorMetadataService> client, OperationDescription operation) =>
            client.Call(s => s.GetParameters(new GetParametersRequest { Configuration = Settings(), ConnectorName = "sap", Operation = operation }));

        /// <summary>
        /// Rebuilds the connector's settings as a new dictionary for every metadata request.
        /// </summary>
        private Dictionary<string, string> Settings() => connector.Configuration.ToDictionary(p => p.Key, p => p.Value);

        /// <summary>Lets the user pick a BAPI from the BAPI tree and builds a new configuration from its interface.</summary>
        private void SelectBapi()
        {
            // The factory comes only through Bind; without it no BAPI can be looked up.
            if (factory == null)
            {
                return;
            }
            // All metadata calls, the field lookups included, happen inside this block, before the
            // client is disposed.
            using (var client = factory.GetMetadataService((ApiConnectorBase)connector))
            {
                var roots = client.Call(s => s.GetRootNodes(new GetRootNodesRequest { Configuration = Settings(), ConnectorName = "sap" })).ApiTreeNodes;
                // Cancelling, or confirming a group rather than a BAPI, leaves the current
                // configuration untouched.
                var bapi = Pick(roots, out var path);
                if (bapi == null)
                {
                    return;
                }
                var parameters = Parameters(client, bapi).Parameters.OfType<BapiParams>().ToList();
                // Looks up the fields of a structure or table type; a parameter with no type name
                // gets no fields, which makes it a scalar below.
                IList<string> Fields(string tabName) => string.IsNullOrEmpty(tabName)
                    ? new List<string>()
                    : Parameters(client, new SAPTableDescription(tabName)).Parameters.OfType<SapProperty>().Select(p => p.DisplayName).ToList();

                // The previous configuration and all values entered for it are replaced; the
                // reversible flag is taken from the check box as it stands.
                configuration = new SAPConnectorTaskConfiguration(new XElement(connector.Namespace + bapi.Identifier, new XAttribute("isReversible", reversibleBox.Checked))) { BapiFullPath = path };
                foreach (var p in parameters.OfType<ImportParams>())
                {
                    // A parameter with a Fieldname names a single field and stays scalar; one
                    // without it is looked up by its Tabname, so a type with fields A and B gives
                    // ImportStructs[id] = {A: "", B: ""}, and one with no fields gives
                    // ImportParams[id] = "".
                    var fields = string.IsNullOrEmpty(p.Fieldname) ? Fields(p.Tabname) : new List<string>();
                    if (fields.Count == 0)
                    {
                        configuration.ImportParams[p.Identifier] = "";
                    }
                    else
                    {
                        configuration.ImportStructs[p.Identifier] = fields.ToDictionary(f => f, f => "");
                    }
                }
                foreach (var p in parameters.OfType<ExportParams>())
                {
                    var fields = string.IsNullOrEmpty(p.Fieldname) ? Fields(p.Tabname) : new List<string>();
                    // Each export becomes an output table: a structure gets its fields as string
                    // columns, and a scalar gets one column named after itself.
                    configuration.ExportStructures.Add(Table(p.Identifier, fields.Count == 0 ? new[] { p.Identifier } : fields));
                }
                foreach (var p in parameters.OfType<TableParams>())
                {
                    var fields = Fields(p.Tabname);
                    // A table parameter is both input and output: an input table with every column
                    // blank and no iterator, and an output table with the same columns.
                    configuration.InputTables[p.Identifier] = new SAPConnectorTaskConfiguration.InputTable(connector.Namespace, p.Identifier, fields.ToDictionary(f => f, f => ""), "");
                    configuration.OutputTables.Add(Table(p.Identifier, fields));
                }
            }
            // The grid is rebuilt and the host notified only when a BAPI was actually chosen; the
            // early returns raise nothing.
            ShowInputs();
            AcceptableChanged?.Invoke(this, EventArgs.Empty);
            RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// An empty DataTable that gives an output's shape: one string column per name and no rows.
        /// </summary>
        private static DataTable Table(string name, IEnumerable<string> columns)
        {
            var table = new DataTable(name);
            foreach (var column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }

        /// <summary>A dialog with the BAPI tree (groups and their BAPIs); returns the BAPI chosen and its path.</summary>
        private BapiMethodDescription Pick(IEnumerable<ApiTreeNode> roots, out string path)
        {
            // Assigned first because an out parameter must be set on every return path, cancel
            // included.
            path = "";
            using (var form = new Form { Text = "Select BAPI", Width = 500, Height = 600, StartPosition = FormStartPosition.CenterParent })
            {
                var tree = new TreeView { Dock = DockStyle.Fill };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                // Adds each node's child groups before its BAPIs; only BAPI nodes carry a Tag, and
                // the Tag is what makes a node choosable.
                void AddNodes(TreeNodeCollection target, IEnumerable<ApiTreeNode> nodes)
                {
                    foreach (var node in nodes)
                    {
                        var treeNode = target.Add(node.DisplayName);
                        AddNodes(treeNode.Nodes, node.ChildNodes ?? new List<ApiTreeNode>());
                        foreach (var operation in (node.Operations ?? new List<OperationDescription>()).OfType<BapiMethodDescription>())
                        {
                            treeNode.Nodes.Add(new TreeNode(operation.DisplayName) { Tag = operation, ToolTipText = operation.Description });
                        }
                    }
                }
                AddNodes(tree.Nodes, roots);
                // Mono's tree forgets its selection once the dialog closes: the node is kept as it is selected.
                TreeNode selected = null;
                tree.AfterSelect += (s, e) => selected = e.Node;
                tree.NodeMouseDoubleClick += (s, e) =>
                {
                    // Double-clicking a BAPI closes the dialog with OK; a double-click on a group
                    // does not close it.
                    if (e.Node.Tag != null) form.DialogResult = DialogResult.OK;
                };
                form.Controls.Add(tree);
                form.Controls.Add(ok);
                // The pattern both checks that the node is a BAPI and binds it; OK with a group or
                // with nothing selected returns null, the same as cancel.
                if (form.ShowDialog(this) != DialogResult.OK || !(selected?.Tag is BapiMethodDescription chosen))
                {
                    return null;
                }
                // The path is the chain of display names from the root group down to the BAPI
                // node.
                path = selected.FullPath;
                return chosen;
            }
        }
    }
}
