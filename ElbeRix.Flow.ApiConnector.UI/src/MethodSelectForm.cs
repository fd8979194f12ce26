/*
 * A dialog for picking an API operation from a TreeViewAdv. Bind stores the metadata service
 * client, a copy of the configuration, the progress runner, the connector name and the icon
 * service. OnLoad then calls Reload, which fetches the root nodes through the progress runner and
 * hands them to a MethodTreeModel; SelectPath afterwards expands toward a preselected operation.
 * OK and double-click act only while the selected node wraps an OperationDescription, and
 * OnFormClosing copies it into ResultMethod or cancels the close. The filter box swaps the tree's
 * NodeFilter to hide operations whose name lacks its text. Bind must come before the form loads,
 * or Reload does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Controls.Forms;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.UI
{
    /// <summary>
    /// Dialog listing the API tree of a connector (nodes and their operations, loaded from the metadata
    /// service as nodes are expanded); OK returns the chosen operation as ResultMethod.
    /// </summary>
    public class MethodSelectForm : Form
    {
        private readonly TreeViewAdv tree = new TreeViewAdv { Dock = DockStyle.Fill, ShowNodeToolTips = true, FullRowSelect = true };
        private readonly TextBox filterBox = new TextBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Hidden until OnLoad reads the two filter flags.
        /// </summary>
        private readonly Panel filterPanel = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(4), Visible = false };
        /// <summary>
        /// Shown while data came from the cache; Reload sets it from the root response, and the
        /// model's CachedDataReceived only turns it on.
        /// </summary>
        private readonly Label cachedLabel = new Label { AutoSize = true, Text = "Some data was read from the cache.", Visible = false, Padding = new Padding(0, 8, 0, 0) };
        /// <summary>
        /// Stays disabled until the selected node is an operation; its DialogResult closes the
        /// dialog as OK.
        /// </summary>
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

        private IWcfClient<IApiConnectorMetadataService> metadataService;
        private Dictionary<string, string> configuration = new Dictionary<string, string>();
        private IOperationProgressInfo progress;
        private string connectorName;
        private IIconService iconService;
        private MethodTreeModel model;
        /// <summary>
        /// Takes precedence over SelectedFullPath when both are set.
        /// </summary>
        private string[] selectedIdentifiers;

        public MethodSelectForm()
        {
            Text = "Select method";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ClientSize = new Size(520, 560);
            tree.NodeControls.Add(new NodeIcon { DataPropertyName = "Icon" });
            tree.NodeControls.Add(new NodeTextBox { DataPropertyName = "Text" });
            // Selecting an API node rather than an operation disables OK again.
            tree.SelectionChanged += (s, e) => okButton.Enabled = SelectedOperation != null;
            tree.NodeMouseDoubleClick += (s, e) =>
            {
                if (SelectedOperation != null)
                {
                    // Setting DialogResult closes the modal dialog, which passes through
                    // OnFormClosing.
                    DialogResult = DialogResult.OK;
                }
            };
            filterPanel.Controls.Add(filterBox);
            filterBox.TextChanged += (s, e) => ApplyFilter();

            var refreshButton = new Button { Text = "Refresh", AutoSize = true };
            // Refresh reads the roots again, bypassing the metadata cache.
            refreshButton.Click += (s, e) => Reload(true);
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // With right-to-left flow, Cancel sits at the right edge, then OK, Refresh and the
            // cache note.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton, refreshButton, cachedLabel });
            // Docking is applied from the last-added control back, so the buttons take the bottom,
            // the filter panel the top, and the tree fills what remains.
            Controls.Add(tree);
            Controls.Add(filterPanel);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Shows a box that hides the operations whose name does not contain its text.</summary>
        public bool ShowFilterPanel { get; set; }

        /// <summary>Same box as ShowFilterPanel; it filters the nodes loaded so far.</summary>
        public bool ShowFilterOnLoadedNodesPanel { get; set; }

        /// <summary>With LoadNodesOnDemand false, the top nodes are read after the dialog has been drawn rather than before.</summary>
        public bool AsyncExpanding { get; set; }

        /// <summary>False reads the entries of the top nodes as soon as the tree is shown.</summary>
        public bool LoadNodesOnDemand { get; set; }

        /// <summary>Set when the user reloaded the metadata bypassing the cache.</summary>
        public bool MetadataRefreshed { get; set; }

        /// <summary>Separates the parts of SelectedFullPath.</summary>
        public char PathSeparator { get; set; } = '.';

        /// <summary>The identifier path of the operation to preselect, when SetSelectedIdentifiers is not used.</summary>
        public string SelectedFullPath { get; set; }

        public OperationDescription ResultMethod { get; private set; }

        /// <summary>
        /// Each tree node's Tag is a TagNode wrapping the model object; only an
        /// OperationDescription counts, so an API node or no selection gives null.
        /// </summary>
        private OperationDescription SelectedOperation => (tree.SelectedNode?.Tag as MethodTreeModel.TagNode)?.Tag as OperationDescription;

        public void Bind(IWcfClient<IApiConnectorMetadataService> metadataService, IReadOnlyDictionary<string, string> configuration, IOperationProgressInfo progress,
                         string connectorName, IIconService iconService)
        {
            this.metadataService = metadataService;
            // Kept as a copy, with null becoming an empty dictionary.
            this.configuration = configuration?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value) ?? new Dictionary<string, string>();
            // Without a progress runner, an OperationProgressInfoForm with this dialog's icon is
            // used.
            this.progress = progress ?? new OperationProgressInfoForm { Icon = Icon };
            this.connectorName = connectorName;
            this.iconService = iconService;
        }

        /// <summary>The identifiers from the top node down to the operation to preselect.</summary>
        public void SetSelectedIdentifiers(string[] identifiers)
        {
            selectedIdentifiers = identifiers;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            filterPanel.Visible = ShowFilterPanel || ShowFilterOnLoadedNodesPanel;
            Reload(false);
            // Runs after Reload so the roots exist; SelectedFullPath "Sales.Orders.Get" with the
            // default separator becomes the parts Sales, Orders, Get, and with neither set nothing
            // is selected.
            SelectPath(selectedIdentifiers ?? SelectedFullPath?.Split(PathSeparator));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK result is checked: with no operation selected the close is cancelled and
            // the dialog stays open, while Cancel leaves ResultMethod unchanged.
            if (DialogResult == DialogResult.OK)
            {
                ResultMethod = SelectedOperation;
                e.Cancel = ResultMethod == null;
            }
            base.OnFormClosing(e);
        }

        private void Reload(bool bypassCache)
        {
            // Nothing is loaded until Bind has supplied a metadata service.
            if (metadataService == null)
            {
                return;
            }
            // Once a bypassing reload has happened, MetadataRefreshed stays true through later
            // normal reloads.
            MetadataRefreshed |= bypassCache;
            List<ApiTreeNode> roots = null;
            var request = new GetRootNodesRequest { Configuration = configuration, ConnectorName = connectorName, NonCachedDataRequired = bypassCache };
            // roots is assigned inside the delegate; if it is never assigned, the tree gets an
            // empty list below.
            progress.Run(() =>
            {
                progress.AddLog(OperationProgressSourceLevels.Information, "Requesting the nodes of " + connectorName);
                var response = metadataService.Call(service => service.GetRootNodes(request));
                // Set from the root response alone, so a refresh served fresh hides the note
                // again.
                cachedLabel.Visible = response.AnyDataCached;
                roots = response.ApiTreeNodes;
                return null;
            }, null, _ => false);

            // A new model for each reload replaces the tree's content, and the bypass flag is
            // passed on to it.
            model = new MethodTreeModel(roots ?? new List<ApiTreeNode>(), iconService, metadataService, configuration, progress, connectorName)
            {
                RequestNonCachedDataFromMetadataService = bypassCache
            };
            model.CachedDataReceived += (s, e) => cachedLabel.Visible = true;
            tree.Model = model;
            if (!LoadNodesOnDemand)
            {
                // Expanding and collapsing each top node makes the tree ask the model for its
                // children now, so they are read up front while the tree looks untouched.
                Action readTopNodes = () =>
                {
                    foreach (var node in tree.Root.Children.Where(n => !n.IsExpanded))
                    {
                        node.Expand();
                        node.Collapse();
                    }
                };
                // BeginInvoke queues the reads on the form's message loop, so the dialog appears
                // first; without a handle they run at once.
                if (AsyncExpanding && IsHandleCreated)
                {
                    BeginInvoke(readTopNodes);
                }
                else
                {
                    readTopNodes();
                }
            }
        }

        /// <summary>Expands the nodes along the path and selects the last one found; parts may be identifiers of whole paths too.</summary>
        private void SelectPath(string[] identifiers)
        {
            // Walks down one level for each part that matches among the current children.
            var children = tree.Root.Children;
            TreeNodeAdv found = null;
            foreach (var identifier in identifiers ?? new string[0])
            {
                var node = children.FirstOrDefault(n => IdentifierOf(n) == identifier);
                if (node == null)
                {
                    // An unmatched part is skipped and the search stays at the same level: for
                    // Sales, X, Get, Get is looked for among the children of Sales.
                    continue;
                }
                found = node;
                // Operations are leaves and are only selected; expanding an API node loads its
                // children for the next part.
                if (!node.IsLeaf)
                {
                    node.Expand();
                }
                children = node.Children;
            }
            if (found != null)
            {
                // The deepest match is selected even when it is an API node, and in that case OK
                // stays disabled.
                tree.SelectedNode = found;
                tree.EnsureVisible(found);
            }
        }

        private static string IdentifierOf(TreeNodeAdv node)
        {
            var tag = (node.Tag as MethodTreeModel.TagNode)?.Tag;
            // Null for any other tag, so such nodes match no part.
            return (tag as ApiTreeNode)?.Identifier ?? (tag as OperationDescription)?.Identifier;
        }

        private void ApplyFilter()
        {
            var text = filterBox.Text.Trim();
            // Empty text removes the filter; otherwise API nodes always stay, and operations stay
            // when DisplayName, or Identifier if that is null, contains the text ignoring case, so
            // "get" keeps GetOrder.
            tree.NodeFilter = text.Length == 0
                ? null
                : (tag => !((tag as MethodTreeModel.TagNode)?.Tag is OperationDescription operation)
                                              || (operation.DisplayName ?? operation.Identifier ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            // Redraws the tree with the new filter.
            tree.FullUpdate();
        }
    }
}
