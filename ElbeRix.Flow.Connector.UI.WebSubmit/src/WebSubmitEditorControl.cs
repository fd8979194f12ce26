/*
 * Edits a web submit step through a method box, a URL box and a two-column grid of variable and
 * form field rows. Bind turns each stored mapping into grid rows and spreads a record set over one
 * row per field. CommandElementContents turns the rows back into mappings through Mappings, which
 * regroups record set rows by table. Rows reads the grid for both Mappings and IsAcceptable, and
 * every URL or grid edit raises AcceptableChanged so the host re-checks the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.WebSubmit;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.WebSubmit
{
    /// <summary>
    /// Edits a web submit command: the method (the command element's name, post or get), the URL and
    /// the input mappings, one grid row per form field. The variable column takes the forms the
    /// mappings print: "name" (SimpleMapping), "record.field" (RecordMapping) and "*table.column"
    /// (one field of a RecordSetMapping; rows of the same table form one mapping).
    /// </summary>
    public class WebSubmitEditorControl : UserControl, IFlowConnectorTaskEditor
    {
        private readonly ComboBox methodBox = new ComboBox { Dock = DockStyle.Left, Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox urlBox = new TextBox { Dock = DockStyle.Fill };
        private readonly DataGridView mappingGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        public WebSubmitEditorControl(WebSubmitConnector connector)
        {
            methodBox.Items.AddRange(new object[] { "post", "get" });
            // New steps default to post.
            methodBox.SelectedIndex = 0;
            // Column order matters: Rows reads the variable from cell 0 and the form field from
            // cell 1.
            mappingGrid.Columns.Add("variable", "Variable");
            mappingGrid.Columns.Add("formField", "Form field");
            var top = new Panel { Dock = DockStyle.Top, Height = 24 };
            top.Controls.Add(urlBox);
            top.Controls.Add(methodBox);
            top.Controls.Add(new Label { Text = "URL:", Dock = DockStyle.Left, Width = 40, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
            Controls.Add(mappingGrid);
            Controls.Add(top);
            // Edits to the URL or the grid, deleted rows included, raise AcceptableChanged so the
            // host re-reads IsAcceptable.
            urlBox.TextChanged += (s, e) => OnAcceptableChanged();
            mappingGrid.CellValueChanged += (s, e) => OnAcceptableChanged();
            mappingGrid.RowsRemoved += (s, e) => OnAcceptableChanged();
        }

        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            var ns = WebSubmitConnector.Namespace;
            mappingGrid.Rows.Clear();
            // Only an element named exactly get selects get; any other name, or no element,
            // selects post.
            methodBox.SelectedItem = commandElementOrNull?.Name.LocalName == "get" ? "get" : "post";
            urlBox.Text = (string)commandElementOrNull?.Element(ns + "url") ?? string.Empty;
            // With no element or no inputMappings the grid stays empty.
            var mappings = commandElementOrNull?.Element(ns + "inputMappings")?.Elements(ns + "mapping").Select(Mapping.Create) ?? Enumerable.Empty<Mapping>();
            foreach (var mapping in mappings)
            {
                switch (mapping)
                {
                    // A record set expands into one row per field mapping, with the variable
                    // "*table.column" and the key as form field: table orders with qty mapped to
                    // Quantity gives the row "*orders.Quantity" / "qty". A mapping that matches
                    // neither case adds no row.
                    case RecordSetMapping set:
                        foreach (var field in set.FieldMappings)
                        {
                            mappingGrid.Rows.Add("*" + set.VariableReference.RootName + "." + field.Value, field.Key);
                        }
                        break;
                    case SimpleMapping simple:
                        mappingGrid.Rows.Add(simple.VariableReference.ToString(), simple.FormField);
                        break;
                }
            }
            HelpContextChanged?.Invoke(this, string.Empty);
            OnAcceptableChanged();
        }

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                var ns = WebSubmitConnector.Namespace;
                // The selected method becomes the element's name, which Bind reads back.
                yield return new XElement(ns + (string)methodBox.SelectedItem,
                    new XElement(ns + "url", urlBox.Text),
                    new XElement(ns + "inputMappings", Mappings().Select(m => m.ToXElement(ns))));
            }
        }

        /// <summary>The grid rows as mappings; a record set's fields join in its first row's place.</summary>
        private IEnumerable<Mapping> Mappings()
        {
            var rows = Rows().ToList();
            foreach (var row in rows)
            {
                // A row without a leading star gives a SimpleMapping for "name" and a
                // RecordMapping for "record.field"; only the first two path parts are used.
                if (!row.Variable.StartsWith("*"))
                {
                    var path = row.Variable.Split(VariableUsage.PathSeparator);
                    yield return path.Length > 1
                        ? new RecordMapping(new VariableUsage(WorkflowVariable.VariableType.Record, path[0], path[1]), row.FormField)
                        : new SimpleMapping(new VariableUsage(WorkflowVariable.VariableType.Simple, path[0]), row.FormField);
                    continue;
                }
                var set = SetName(row.Variable);
                // Only the first row of each table emits its RecordSetMapping, and later rows of
                // that table are skipped because the first already gathered them.
                if (rows.First(r => r.Variable.StartsWith("*") && SetName(r.Variable) == set) != row)
                {
                    continue;
                }
                // Keys are form fields and values are the column after "*table.": for
                // "*orders.Quantity" the set "orders" has length 6, so Substring(8) gives
                // "Quantity". IsAcceptable requires the form fields of each table to be distinct.
                var fields = rows.Where(r => r.Variable.StartsWith("*") && SetName(r.Variable) == set)
                                 .ToDictionary(r => r.FormField, r => r.Variable.Substring(set.Length + 2));
                yield return new RecordSetMapping(new VariableUsage(WorkflowVariable.VariableType.RecordSet, set), fields);
            }
        }

        /// <summary>
        /// Drops the star and returns the part before the first separator, so "*orders.Quantity"
        /// gives "orders".
        /// </summary>
        private static string SetName(string variable) => variable.Substring(1).Split(VariableUsage.PathSeparator)[0];

        /// <summary>
        /// Skips the grid's empty new-row line and reads empty cells as empty strings, trimmed.
        /// </summary>
        private IEnumerable<(string Variable, string FormField)> Rows() =>
            from DataGridViewRow row in mappingGrid.Rows
            where !row.IsNewRow
            select (((string)row.Cells[0].Value ?? "").Trim(), ((string)row.Cells[1].Value ?? "").Trim());

        public bool IsReversible => false;

        public bool IsTrigger => false;

        public bool IsEditable
        {
            // The getter reports only the URL box's state; the setter keeps all three controls in
            // step.
            get => urlBox.Enabled;
            set => urlBox.Enabled = methodBox.Enabled = mappingGrid.Enabled = value;
        }

        public Control Control => this;

        /// <summary>
        /// A URL is needed, and every row needs a variable and a form field; a record set row needs a
        /// column after the table name, and a form field may appear once per table.
        /// </summary>
        public bool IsAcceptable
        {
            get
            {
                var rows = Rows().ToList();
                // A star row must be longer than its table name plus the star and the separator:
                // "*orders." (8 characters, 6 + 2) fails, and "*orders.Q" passes.
                return urlBox.TextLength > 0
                       && rows.All(r => r.Variable.Length > 0 && r.FormField.Length > 0
                                        && (!r.Variable.StartsWith("*") || r.Variable.Length > SetName(r.Variable).Length + 2))
                       && rows.Where(r => r.Variable.StartsWith("*")).GroupBy(r => SetName(r.Variable)).All(g => g.Select(r => r.FormField).Distinct().Count() == g.Count());
            }
        }

        public FlowConnectorOutputType RootOutputType => FlowConnectorOutputType.Record;

        public event EventHandler<EventArgs> AcceptableChanged;

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        private void OnAcceptableChanged() => AcceptableChanged?.Invoke(this, EventArgs.Empty);
    }
}
