/*
 * Lets the user pick which existing connector configuration should replace a connector named in a
 * flow. Bind must run first: it stores the provider and admin session, fills the labels, finds the
 * source connector, then builds a candidate list of same-species connectors and filters it by
 * connector service version and database server type. Clicking the species label or its button
 * opens a popup of those candidates. Choosing one sets SelectedTargetConnector and raises
 * MappingChanged through SelectedConnectorChanged, and IsAcceptable reports whether any target is
 * set.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;

using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Properties;

#endregion

namespace ElbeRix.Flow.Designer.Controls;

public class ConnectorMappingControl : UserControl
{
    /// <summary>
    /// Candidate list built by Bind and read by SelectSpecies. It is null until Bind runs, so
    /// opening the popup earlier throws inside SelectSpecies' try block.
    /// </summary>
    private List<SharedDesignerConnector> flowConfigurations;
    /// <summary>
    /// Kept from Bind to look up connector service versions and to bind each popup row.
    /// </summary>
    private IBasicAdminSession basicAdminSession;
    private IContainer components;
    private Label label1;
    private Label label2;
    protected Label connectorNameLabel;
    private Label label5;
    protected Label connectorTypeLabel;
    private Panel panelConnectorSelection;
    private Label labelSpecies;
    private Button buttonSelectSpecies;

    public ConnectorMappingControl()
    {
        InitializeComponent();
    }

    protected IConnectorProvider ConnectorProvider { get; set; }

    public string FromConnectorInstanceName => connectorNameLabel.Text;
    public SharedDesignerConnector SelectedTargetConnector { get; set; }
    public virtual bool IsAcceptable => SelectedTargetConnector != null;
    public event EventHandler MappingChanged;

    /// <summary>
    /// Keeps only configurations whose Species equals the given species exactly; the instance name
    /// is not used here.
    /// </summary>
    protected virtual List<SharedDesignerConnector> GetConnectorsBySpecies(
        string fromConnectorInstanceName,
        string fromConnectorSpecies)
    {
        return ConnectorProvider.Configurations.ToList()
            .Where(c => c.Species == fromConnectorSpecies).ToList();
    }

    /// <summary>
    /// Bind uses this overload; Configurations is copied with ToList before filtering.
    /// </summary>
    private List<SharedDesignerConnector> GetConnectorsBySpecies(string fromConnectorSpecies)
    {
        return ConnectorProvider.Configurations.ToList()
            .Where(c => c.Species == fromConnectorSpecies).ToList();
    }

    public async Task Bind(
        Guid? connectorIdOrNull,
        string fromConnectorInstanceName,
        string fromConnectorSpecies,
        string fromConnectorServiceVersion,
        IConnectorProvider connectorProvider,
        IBasicAdminSession basicAdminSession)
    {
        ConnectorProvider = connectorProvider;
        this.basicAdminSession = basicAdminSession;
        connectorNameLabel.Text = fromConnectorInstanceName;
        connectorTypeLabel.Text = fromConnectorSpecies;

        // An id wins over the name when both are given; the result is null when nothing matches.
        var fromConnector = connectorIdOrNull.HasValue
            ? ConnectorProvider.Configurations.FirstOrDefault(c =>
                c.ConnectorId == connectorIdOrNull)
            : ConnectorProvider.Configurations.FirstOrDefault(c =>
                c.Name == fromConnectorInstanceName);

        // Ordering by a bool descending puts the source connector first, since true sorts after
        // false. The rest follow by name, e.g. source "B" with "C" and "A" gives B, A, C.
        flowConfigurations =
            GetConnectorsBySpecies(fromConnectorSpecies).OrderByDescending(connector =>
                    connector == fromConnector)
                .ThenBy(connector => connector.Name).ToList();

        // Connectors of each extra database species are appended after the sorted block, in
        // provider order.
        if (fromConnectorSpecies == "database")
        {
            foreach (var fromConSpecies in ConnectorConstants.ConnectorServiceDatabaseSpecies)
            {
                flowConfigurations.AddRange(GetConnectorsBySpecies(fromConSpecies));
            }
        }

        //remove all connector from list without a connector service or which connector service version is lower than the required
        if (connectorIdOrNull != null && !string.IsNullOrWhiteSpace(fromConnectorServiceVersion))
        {
            // Runs only when an id and a version are given; a malformed version string throws out
            // of Bind.
            var csVersion = Version.Parse(fromConnectorServiceVersion);
            // The list is changed on a pool thread, one awaited GetConnectorService call per
            // candidate with a service, in sequence.
            await Task.Run(async () =>
            {
                for (var i = flowConfigurations.Count - 1; i >= 0; i--)
                {
                    var flowConfiguration = flowConfigurations[i];
                    // Candidates without a connector service are dropped; others are dropped when
                    // their service version is lower, e.g. required "2.1" drops "2.0.5" and keeps
                    // "2.3".
                    if (!flowConfiguration.ConnectorService.HasValue
                        || (flowConfiguration.ConnectorService.HasValue && Version.Parse(
                                (await basicAdminSession.GetConnectorService(flowConfiguration
                                    .ConnectorService.Value))
                                .Version) < csVersion))
                    {
                        // Walking the index backwards keeps the loop valid while items are
                        // removed.
                        flowConfigurations.Remove(flowConfiguration);
                    }
                }
            });
        }

        // Only for a found "database" source without its own connector service. A service-backed
        // candidate is removed unless its species matches the source's serverType; candidates
        // without a service always stay. A null or unlisted serverType leaves the list unchanged;
        // e.g. "MySql" keeps service-less candidates and service-backed "mysql" ones.
        if (fromConnector?.ConnectorService == null
            && fromConnectorSpecies == "database"
            && fromConnector != null)
        {
            var serverType = fromConnector.Configuration["serverType"]?.ToString();
            switch (serverType)
            {
                case "MicrosoftSqlServer":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "sqlserver");
                    break;
                case "IFSApplications":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "ifs9db");
                    break;
                case "IFSApplications10":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "ifs10db");
                    break;
                case "OracleDatabaseManaged":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "oracle");
                    break;
                case "MySql":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "mysql");
                    break;
                case "IBMDB2":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "db2");
                    break;
                case "IBMDB2i":
                    flowConfigurations.RemoveAll(c =>
                        c.ConnectorService.HasValue
                        && c.Species != "db2iseries");
                    break;
            }
        }


        // The source is preselected even if the filters above removed it from the list.
        // MappingChanged fires here only when a source was found.
        if (fromConnector != null)
        {
            SelectedTargetConnector = fromConnector;
            // NewConnectorName is shown when set; otherwise the plain name.
            labelSpecies.Text = !string.IsNullOrWhiteSpace(fromConnector.NewConnectorName)
                ? fromConnector.NewConnectorName
                : fromConnector.Name;

            MappingChanged?.Invoke(this, EventArgs.Empty);
        }

        // With no candidates the selection panel is disabled, so the popup cannot be opened.
        if (!flowConfigurations.Any())
        {
            panelConnectorSelection.Enabled = false;
        }
    }

    /// <summary>
    /// Subclasses can react to a popup choice; the base only raises MappingChanged.
    /// </summary>
    protected virtual void SelectedConnectorChanged(
        SharedDesignerConnector selectedConnector)
    {
        MappingChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handler for both the species label and the button; any exception is only written to the
    /// console.
    /// </summary>
    private async void SelectSpecies(object sender, EventArgs e)
    {
        try
        {
            var selectSpeciesForm = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedSingle,
                Width = labelSpecies.Width + 120,
                ControlBox = false,
                ShowInTaskbar = false,
                Height = Math.Max(350, Math.Min(500, flowConfigurations.Count * 50 + 50)),
                StartPosition = FormStartPosition.Manual
            };

            var connectorsPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                AutoScroll = true
            };

            selectSpeciesForm.Controls.Add(connectorsPanel);

            // Width is read before the form is shown; 15 px more is taken off when there are more
            // than six rows.
            var suitableWidth = connectorsPanel.Width - (flowConfigurations.Count > 6 ? 25 : 10);
            var divider = new Panel { Width = suitableWidth, Height = 1, BackColor = Color.Gray };
            connectorsPanel.Controls.Add(divider);
            connectorsPanel.SetFlowBreak(divider, true);

            for (var i = 0; i < flowConfigurations.Count; i++)
            {
                var connector = flowConfigurations[i];
                // Rows alternate light gray and white, and each row is bound and awaited before
                // the popup appears.
                var item = new ConnectorSelectionControl
                {
                    BackColor = i % 2 == 0 ? Color.LightGray : Color.White
                };
                await item.Bind(connector, basicAdminSession);
                item.Width = suitableWidth;
                connectorsPanel.Controls.Add(item);
                connectorsPanel.SetFlowBreak(item, true);
                var dividerItem = new Panel
                { Width = suitableWidth, Height = 1, BackColor = Color.LightSlateGray };
                connectorsPanel.Controls.Add(dividerItem);
                connectorsPanel.SetFlowBreak(dividerItem, true);

                // A choice shows the connector's Name, not NewConnectorName as Bind does, then
                // closes the popup and notifies.
                item.ItemSelected += (o, args) =>
                {
                    SelectedTargetConnector = args.Connector;
                    labelSpecies.Text = args.Connector.Name;
                    selectSpeciesForm.Close();
                    SelectedConnectorChanged(SelectedTargetConnector);
                };
            }

            var btnPanel = new Panel
            {
                Height = 29, Dock = DockStyle.Bottom, BackColor = Color.White, Padding = new Padding(3)
            };
            var btnCancel = new Button
            {
                Text = "Cancel", Enabled = true, Dock = DockStyle.Right, Width = 75
            };
            btnCancel.Click += (o, args) => { selectSpeciesForm.Close(); };
            btnPanel.Controls.Add(btnCancel);

            selectSpeciesForm.Controls.Add(btnPanel);
            btnPanel.BorderStyle = BorderStyle.FixedSingle;

            // Places the popup just below the selection panel, shifted 100 px left of the label.
            var local = labelSpecies.PointToScreen(labelSpecies.Location);
            local.Y += labelSpecies.Parent.Height - labelSpecies.Parent.Padding.Bottom;
            local.X -= 100;
            selectSpeciesForm.Location = local;
            // Modal, so this handler resumes only after a row is chosen or Cancel closes the form.
            selectSpeciesForm.ShowDialog(Form.ActiveForm);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Disposes designer-owned components only when called from Dispose rather than a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: a name column, a type column and a bordered selection panel whose label and
    /// button both open the popup.
    /// </summary>
    private void InitializeComponent()
    {
        label1 = new Label();
        label2 = new Label();
        connectorNameLabel = new Label();
        label5 = new Label();
        connectorTypeLabel = new Label();
        panelConnectorSelection = new Panel();
        buttonSelectSpecies = new Button();
        labelSpecies = new Label();
        panelConnectorSelection.SuspendLayout();
        SuspendLayout();
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        label1.Location = new Point(4, 4);
        label1.Name = "label1";
        label1.Size = new Size(95, 13);
        label1.TabIndex = 1;
        label1.Text = "Connector Name";
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        label2.Location = new Point(232, 4);
        label2.Name = "label2";
        label2.Size = new Size(146, 13);
        label2.TabIndex = 2;
        label2.Text = "Use this Connector instead";
        connectorNameLabel.AutoSize = true;
        connectorNameLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        connectorNameLabel.Location = new Point(4, 23);
        connectorNameLabel.Name = "connectorNameLabel";
        connectorNameLabel.Size = new Size(115, 13);
        connectorNameLabel.TabIndex = 5;
        connectorNameLabel.Text = "connectorNameLabel";
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        label5.Location = new Point(144, 4);
        label5.Name = "label5";
        label5.Size = new Size(32, 13);
        label5.TabIndex = 6;
        label5.Text = "Type";
        connectorTypeLabel.AutoSize = true;
        connectorTypeLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        connectorTypeLabel.Location = new Point(144, 23);
        connectorTypeLabel.Name = "connectorTypeLabel";
        connectorTypeLabel.Size = new Size(38, 13);
        connectorTypeLabel.TabIndex = 7;
        connectorTypeLabel.Text = "label6";
        panelConnectorSelection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        panelConnectorSelection.BorderStyle = BorderStyle.FixedSingle;
        panelConnectorSelection.Controls.Add(labelSpecies);
        panelConnectorSelection.Controls.Add(buttonSelectSpecies);
        panelConnectorSelection.Location = new Point(235, 20);
        panelConnectorSelection.Name = "panelConnectorSelection";
        panelConnectorSelection.Size = new Size(215, 21);
        panelConnectorSelection.TabIndex = 9;
        buttonSelectSpecies.BackColor = Color.White;
        buttonSelectSpecies.Dock = DockStyle.Right;
        buttonSelectSpecies.FlatAppearance.BorderColor = Color.Black;
        buttonSelectSpecies.FlatAppearance.BorderSize = 0;
        buttonSelectSpecies.FlatAppearance.MouseDownBackColor = SystemColors.Highlight;
        buttonSelectSpecies.FlatAppearance.MouseOverBackColor = SystemColors.Highlight;
        buttonSelectSpecies.FlatStyle = FlatStyle.Flat;
        buttonSelectSpecies.Image = Resources.open_menu;
        buttonSelectSpecies.Location = new Point(190, 0);
        buttonSelectSpecies.Name = "buttonSelectSpecies";
        buttonSelectSpecies.Size = new Size(23, 19);
        buttonSelectSpecies.TabIndex = 0;
        buttonSelectSpecies.UseVisualStyleBackColor = false;
        buttonSelectSpecies.Click += SelectSpecies;
        labelSpecies.BackColor = Color.White;
        labelSpecies.Dock = DockStyle.Fill;
        labelSpecies.Location = new Point(0, 0);
        labelSpecies.Name = "labelSpecies";
        labelSpecies.Padding = new Padding(1, 0, 0, 0);
        labelSpecies.Size = new Size(190, 19);
        labelSpecies.TabIndex = 1;
        labelSpecies.Text = "<Map to connector>";
        labelSpecies.TextAlign = ContentAlignment.MiddleLeft;
        labelSpecies.Click += SelectSpecies;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Transparent;
        Controls.Add(panelConnectorSelection);
        Controls.Add(connectorTypeLabel);
        Controls.Add(label5);
        Controls.Add(connectorNameLabel);
        Controls.Add(label2);
        Controls.Add(label1);
        Name = "ConnectorMappingControl";
        Size = new Size(453, 45);
        panelConnectorSelection.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
