/*
 * Shows and edits one connector configuration in the admin property grid, replacing the default
 * grid rows with custom controls. The public Reload turns the shared model into a working copy.
 * The private Reload then fetches the species list, finds the matching species and builds a sorted
 * reflecting adapter. Its BeforeDisplayProperty handler swaps in custom editors for Name, Species,
 * the connector service, out-of-process management and Configuration. Picking another species in
 * the popup writes Species and ConnectorService onto the same working copy and calls Reload again
 * to rebuild the grid. Save persists through AdminDetailsSaveService. The MANAGE button downloads
 * or reuses a cached management UI in per-service private storage and opens it in
 * ConnectorMgmtForm, relaying its messages through the presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using ElbeRix.Controls;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Cryptography;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Connector.UI.PropertyGrid;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Properties;
using Elberix.Flow.Studio.Common;
using ElbeRix.Framework.Diagnostic;

using DictionaryPropertyGridAdapter = ElbeRix.Flow.Connector.UI.PropertyGrid.DictionaryPropertyGridAdapter;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    public class AdminDetailsConnectorConfiguration : AdminDetailsGridView
    {
        /// <summary>
        /// Raised after a connector service has been unregistered, so the host can empty this
        /// details view.
        /// </summary>
        public event EventHandler ClearDetails;
        /// <summary>
        /// Token given at construction. It is checked before the adapter is attached, passed to the
        /// blocking service lookup and used for the file writes of the management UI download.
        /// </summary>
        private readonly CancellationToken _cancellationToken;

        /// <summary>
        /// Working copy that the grid edits. It is rebuilt from the shared model on each public
        /// Reload and turned back into a shared model with ToShared when saving, unregistering or
        /// opening the management form.
        /// </summary>
        private DesignerConnectorConfiguration ConnectorConfiguration { get; set; }
        /// <summary>
        /// Connector service details, fetched only while this field is still null. Later grid
        /// rebuilds on this control reuse the same instance.
        /// </summary>
        private SharedConnectorService sharedConnectorService;
        /// <summary>
        /// JSON cache of the management UI metadata, stored next to the downloaded binaries. Its
        /// directory is also the base directory that IsWithinStorage checks file names against.
        /// </summary>
        private const string connectorMgmtSettingsCacheFile = "SharedConnectorMgmtUiCache.json";
        /// <summary>
        /// The management UI is downloaded again unless both this file and the JSON cache already
        /// exist in storage.
        /// </summary>
        private const string connectorServiceTaskUiExeName = "Elberix.Connector.Service.Management.exe";
        /// <summary>
        /// True when the loaded configuration had no species. It enables editing of Name and
        /// Species and causes a reload after the first successful save.
        /// </summary>
        private bool IsNew { get; set; }

        public AdminDetailsConnectorConfiguration(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            amazingPropertyGrid.MinLabelWidth = 120;
        }

        /// <summary>
        /// Replaces the working copy and rebuilds the grid. For example, a configuration with a
        /// null or empty Species is treated as new and gets "database" as its species, so the grid
        /// opens on that species until the user picks another.
        /// </summary>
        public async Task Reload(SharedConnectorConfiguration connectorConfiguration)
        {
            ConnectorConfiguration =
                DesignerConnectorConfiguration.FromShared(connectorConfiguration);
            IsNew = string.IsNullOrEmpty(ConnectorConfiguration.Species);

            if (IsNew)
            {
                ConnectorConfiguration.Species = "database";
            }

            await Reload();
        }

        /// <summary>
        /// The order of the groups matters: callers index Groups[0] for connector services,
        /// Groups[1] for licensed species and Groups[2] for unlicensed ones, which cannot be
        /// chosen.
        /// </summary>
        private static ListView CreateSpeciesListView(string flowServerName)
        {
            var result = new ListView
            {
                Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0),
                FullRowSelect = true,
                Groups =
            {
                new ListViewGroup("Remote connectors", HorizontalAlignment.Left),
                new ListViewGroup(flowServerName, HorizontalAlignment.Left),
                new ListViewGroup("Not licensed", HorizontalAlignment.Left),
            },
                HeaderStyle = ColumnHeaderStyle.None,
                HideSelection = false,
                UseCompatibleStateImageBehavior = false,
                View = View.Details,
                MultiSelect = false,
                Dock = DockStyle.Fill
            };
            var nameColumnHeader = new ColumnHeader
            {
                Text = "Name"
            };
            // The header is hidden by ColumnHeaderStyle.None. The single column's width is set
            // later from the popup width.
            result.Columns.AddRange(new[] { nameColumnHeader });
            return result;
        }

        /// <summary>
        /// Common 26-pixel white container used for every custom row, so the custom rows share one
        /// height.
        /// </summary>
        private Panel GetRowPanel()
        {
            return new Panel() { BackColor = Color.White, Height = 26 };
        }

        /// <summary>
        /// Rebuilds the whole grid from the current working copy. It runs again after every species
        /// change, so the adapter, the status label and all closures are created anew each time.
        /// </summary>
        private async Task Reload()
        {
            // The species list is fetched under the progress UI on every rebuild; nothing here
            // caches it.
            var species = await ProgressService.ExecuteWithProgress<List<SharedConnectorSpecies>>(Presenter.GetConnectorSpecies());

            // The match requires both the species name and the connector service to be equal to
            // the working copy's values.
            var connSpecies = species.FirstOrDefault(s => s.Species == ConnectorConfiguration.Species && s.ConnectorService == ConnectorConfiguration.ConnectorService);

            // With no matching species the method returns before a new adapter is assigned, so the
            // grid keeps whatever it showed before.
            if (connSpecies is null)
            {
                return;
            }

            // One status label per rebuild. The TRY TO CONNECT button writes its result here, and
            // edits in the connector service configuration clear it.
            var labelConnectStatus = new Label()
            {
                Dock = DockStyle.Fill,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(2, 0, 0, 0),
                Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
            };

            ConnectorConfiguration.ConnectorService = connSpecies.ConnectorService;

            // The Save button is disabled for an existing configuration whose species is not
            // licensed. New configurations do not take this branch.
            if (!IsNew && !connSpecies.IsLicensed)
            {
                buttonSave.Enabled = false;
            }

            // The listed names give the sort order of the top-level rows.
            var adapter = new SortedReflectingPropertyGridAdapter(ConnectorConfiguration, new List<string>
            {
                nameof(DesignerConnectorConfiguration.Name),
                "Type",
                "Connector service",
                "Tags",
                nameof(DesignerConnectorConfiguration.Configuration)
            });

            // Row visibility depends on the species. A non-service species hides the service name
            // and the out-of-process flag. A service species with out-of-process management hides
            // Configuration, which is then handled through MANAGE. A service species without it
            // hides the flag.
            if (!ConnectorConfiguration.IsConnectorService)
            {
                adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.ConnectorServiceName)));
                adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.OutOfProcessManagement)));
            }
            else
            {
                if (ConnectorConfiguration.OutOfProcessManagement)
                {
                    adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.Configuration)));
                }
                else
                {
                    adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.OutOfProcessManagement)));
                }
            }
            // These properties are hidden whatever the species is.
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.Id)));
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.ConnectorService)));
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.RequiresAuthentication)));
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.ClientAuthDefinition)));
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.ClientAuthDefinitionType)));
            adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.Version)));

            // Builds the Species row: a label plus a drop-down button, both of which open the
            // picker popup. It captures species and connSpecies from the enclosing Reload call.
            Panel GetSpeciesPanel()
            {
                var speciesLabel = new Label
                {
                    BackColor = Color.White,
                    Dock = DockStyle.Fill,
                    Text = connSpecies.DisplayName,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Padding = new Padding(1, 0, 0, 0)
                };

                Panel result;

                void ShowSelectSpeciesForm(object sender, EventArgs e)
                {
                    // The width is overwritten further down, once the label width is known.
                    var selectSpeciesForm =
                        new Form
                        {
                            FormBorderStyle = FormBorderStyle.None,
                            Width = speciesLabel.Parent.Width,
                            ControlBox = false,
                            ShowInTaskbar = false,
                            Height = 500,
                            StartPosition = FormStartPosition.Manual,
                        };
                    var speciesListView = CreateSpeciesListView(Presenter.AdminSession.FlowSession.FlowServerContact.InstallationName
                        ?? Presenter.AdminSession.FlowSession.FlowServerContact.ServerInfo.ServerAddress);

                    // Licensed species are added first, so within each group they appear before
                    // unlicensed ones.
                    foreach (var sp in species.OrderByDescending(sp => sp.IsLicensed))
                    {
                        var item = new ListViewItem(sp.DisplayName)
                        {
                            Tag = sp,
                        };
                        // Connector services always go to the first group, whatever their licence;
                        // other species go to the second group when licensed and otherwise to the
                        // third. For example, an unlicensed connector service still lands in
                        // Remote connectors and can be selected.
                        if (sp.IsConnectorService)
                        {
                            item.Group = speciesListView.Groups[0];
                        }
                        else if (sp.IsLicensed)
                        {
                            item.Group = speciesListView.Groups[1];
                        }
                        else
                        {
                            item.Group = speciesListView.Groups[2];
                        }

                        speciesListView.Items.Add(item);
                    }
                    selectSpeciesForm.Controls.Add(speciesListView);

                    var bottomPanel = new Panel
                    {
                        Height = 29,
                        Dock = DockStyle.Bottom,
                        BackColor = Color.White,
                        Padding = new Padding(3)
                    };
                    var closeFormButton = new Button
                    {
                        Text = "OK",
                        Enabled = false,
                        Dock = DockStyle.Right,
                        Width = 75,
                    };
                    var cancelButton =
                        new Button
                        {
                            Text = "Cancel",
                            Enabled = true,
                            Dock = DockStyle.Right,
                            Width = 75
                        };

                    // Double-clicking commits the selection directly, except for items in the Not
                    // licensed group.
                    speciesListView.MouseDoubleClick += (s3, args3) =>
                    {
                        if (speciesListView.SelectedItems.Count > 0 && speciesListView.SelectedItems[0].Group != speciesListView.Groups[2])
                        {
                            OkSpeciesForm(s3, args3);
                        }

                    };

                    // The handler closes the popup first and then awaits Reload. Reload rebuilds
                    // every row for the new species and reshapes Configuration to that species'
                    // keys, dropping any keys the new species lacks.
                    async void OkSpeciesForm(object o, EventArgs args)
                    {
                        speciesLabel.Text = speciesListView.SelectedItems[0].Text;
                        var speciesData = speciesListView.SelectedItems[0].Tag as SharedConnectorSpecies;

                        // Set species and type
                        ConnectorConfiguration.Species = speciesData.Species;
                        ConnectorConfiguration.ConnectorService = speciesData.ConnectorService;
                        selectSpeciesForm.Close();
                        await Reload(); // Reset UI
                    }

                    void CancelSpeciesForm(object o, EventArgs args)
                    {
                        selectSpeciesForm.Close();
                    }

                    closeFormButton.Click += OkSpeciesForm;
                    bottomPanel.Controls.Add(closeFormButton);

                    cancelButton.Click += CancelSpeciesForm;
                    bottomPanel.Controls.Add(cancelButton);

                    // OK is enabled only when exactly one item is selected and it is not in the
                    // Not licensed group.
                    speciesListView.SelectedIndexChanged += (o, args) =>
                    {
                        closeFormButton.Enabled =
                            speciesListView.SelectedIndices.Count == 1 &&
                            speciesListView.SelectedItems[0].Group != speciesListView.Groups[2];
                    };

                    selectSpeciesForm.Controls.Add(bottomPanel);
                    bottomPanel.BorderStyle = BorderStyle.FixedSingle;

                    // Places the popup below the species row, 100 pixels to the left, and widens
                    // it by 100. For example, a point at screen (500, 300) with a parent height of
                    // 26 and a bottom padding of 0 gives a popup at (400, 326).
                    var pos = speciesLabel.PointToScreen(speciesLabel.Location);
                    pos.Y = pos.Y + (speciesLabel.Parent.Height - speciesLabel.Parent.Padding.Bottom);
                    pos.X = pos.X - 100;

                    selectSpeciesForm.Location = pos;
                    selectSpeciesForm.Width = speciesLabel.Width + 100;
                    // The column fills the popup minus the scrollbar width and a 10-pixel margin,
                    // so no horizontal scrolling appears.
                    speciesListView.Columns[0].Width = selectSpeciesForm.Width - SystemInformation.VerticalScrollBarWidth - 10;

                    // Modal over the active form; the call returns once OK or Cancel closes the
                    // popup.
                    selectSpeciesForm.ShowDialog(Form.ActiveForm);
                }

                speciesLabel.Click += ShowSelectSpeciesForm;

                // The flat white button with white borders looks like a drop-down arrow inside the
                // row.
                var btnSpeciesDropDown = new Button()
                {
                    Dock = DockStyle.Right,
                    BackColor = Color.White,
                    FlatStyle = FlatStyle.Flat,
                    Image = Resources.open_menu,
                    Size = new Size(23, 23),
                    UseVisualStyleBackColor = false
                };
                btnSpeciesDropDown.FlatAppearance.BorderColor = Color.White;
                btnSpeciesDropDown.FlatAppearance.BorderSize = 0;

                result = GetRowPanel();
                result.Controls.Add(btnSpeciesDropDown);
                result.Controls.Add(speciesLabel);

                btnSpeciesDropDown.Click += ShowSelectSpeciesForm;

                return result;
            }

            // The adapter calls this before showing each property. Setting e.Control replaces the
            // row's editor, and setting e.SubAdapter adds nested rows below it.
            void BeforeDisplayProperty(object s, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
            {
                if (e.PropertyInfo.Name == nameof(DesignerConnectorConfiguration.Name))
                {
                    // Name editor. A null value stores an empty string, and an unchanged value is
                    // ignored so no change is raised. Otherwise the name is set and the parent
                    // adapter is notified. The editor is enabled only for new configurations.
                    var name = new TypeControl();

                    name.Bind(typeof(string), null, (val, script) =>
                    {
                        if (val == null)
                        {
                            ConnectorConfiguration.Name = string.Empty;
                            return;
                        }

                        if (ConnectorConfiguration.Name == val.ToString())
                        {
                            return;
                        }

                        ConnectorConfiguration.Name = val as string;
                        e.Adapter.OnPropertyChanged(null, val);
                    });
                    name.SetValue(ConnectorConfiguration.Name);
                    name.Padding = new Padding(1, 3, 3, 3);
                    name.Enabled = IsNew;
                    e.Control = name;
                }

                if (e.PropertyInfo.Name == nameof(DesignerConnectorConfiguration.Species))
                {
                    var speciesPanel = GetSpeciesPanel();
                    // The species can be changed only while the configuration is new.
                    speciesPanel.Enabled = IsNew;
                    e.Control = speciesPanel;
                }

                // The connector service row shows the service name in grey. Below it sit read-only
                // service details, the ping and credential-test rows, and an Unregister button.
                if (e.PropertyInfo.Name == nameof(DesignerConnectorConfiguration.ConnectorServiceName))
                {
                    var conSvcPanel = GetRowPanel();
                    conSvcPanel.Controls.Add(new Label
                    {
                        Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                        ForeColor = Color.Gray,
                        Dock = DockStyle.Fill,
                        AutoSize = false,
                        TextAlign = ContentAlignment.MiddleLeft,
                        Padding = new Padding(2, 0, 0, 0),
                        Text = ConnectorConfiguration.ConnectorServiceName
                    });

                    e.Control = conSvcPanel;

                    // The lookup runs on a worker thread and is waited on synchronously, so the
                    // row is built only after the details arrive. Cancelling _cancellationToken
                    // ends the wait with a cancellation exception.
                    if (sharedConnectorService == null)
                    {
                        Task.Run(() =>
                        {
                            var serviceTask = Presenter.GetConnectorServiceAsync(ConnectorConfiguration.ConnectorService.Value);
                            serviceTask.Wait(_cancellationToken);
                            sharedConnectorService = serviceTask.Result;
                        }, _cancellationToken).GetAwaiter().GetResult();
                    }

                    // A snapshot of the cached service details used for the nested rows.
                    var serviceDetails = DesignerConnectorService.FromShared(sharedConnectorService);
                    var labelLastContact = new Label
                    {
                        ForeColor = Color.Gray,
                        Dock = DockStyle.Fill,
                        AutoSize = false,
                        TextAlign = ContentAlignment.MiddleLeft,
                        Padding = new Padding(2, 0, 0, 0)
                    };

                    // A null or false ping result shows a failure text. Otherwise the current
                    // local time in round-trip "o" format replaces the last-contact value.
                    async void PingConnectorService(object sender2, EventArgs args2)
                    {
                        var pingResult = await ProgressService.ExecuteWithProgress<bool?>(Presenter.PingConnectorService(ConnectorConfiguration.ConnectorService.Value));
                        if (!pingResult.HasValue || !pingResult.Value)
                        {
                            labelLastContact.Text = "Failed to communicate with connector service";
                        }
                        else
                        {
                            labelLastContact.Text = DateTime.Now.ToString("o");
                        }
                    }

                    // Read-only nested rows, ordered Description, Version, LastContact.
                    var serviceAdapter = new SortedReflectingPropertyGridAdapter(serviceDetails,
                        new List<string>
                        {
                            nameof(DesignerConnectorService.Description),
                            nameof(DesignerConnectorService.Version),
                            nameof(DesignerConnectorService.LastContact)
                        })
                    {
                        ReadOnly = true
                    };

                    serviceAdapter.IgnoreProperties.Add(typeof(DesignerConnectorService).GetProperty(nameof(DesignerConnectorService.Id)));
                    serviceAdapter.IgnoreProperties.Add(typeof(DesignerConnectorService).GetProperty(nameof(DesignerConnectorService.DisplayName)));
                    // The CanTestCredentials row stays only when the service supports testing; it
                    // is then shown as the TRY TO CONNECT row.
                    if (!serviceDetails.CanTestCredentials)
                    {
                        serviceAdapter.IgnoreProperties.Add(typeof(DesignerConnectorService).GetProperty(nameof(DesignerConnectorService.CanTestCredentials)));
                    }

                    serviceAdapter.BeforeDisplayProperty += (o, args) =>
                    {
                        if (args.PropertyInfo.Name == nameof(DesignerConnectorService.CanTestCredentials))
                        {
                            var conTestPanel = GetRowPanel();
                            var conTestButton = new TextOnlyButton
                            {
                                ActiveForeColor = Color.FromArgb(0, 0, 64),
                                DisabledForeColor = Color.LightGray,
                                DrawLines = false,
                                ForeColor = Color.Gray,
                                HoverForeColor = Color.FromArgb(0, 192, 192),
                                SelectedTab = false,
                                Size = new Size(80, 23),
                                Text = "TRY TO CONNECT",
                                Dock = DockStyle.Right,
                                Font = new Font("Segoe UI", 6.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                            };

                            // Tests against the configuration Id, or the connector service Id when
                            // Id is null. The configuration keys are parsed with Guid.Parse, which
                            // matches the Guid-string keys written by the Configuration handler
                            // below; any other key makes Guid.Parse throw FormatException.
                            async void TestConnection(object doesnt, EventArgs needs)
                            {
                                var credentialsTest =
                                    await ProgressService.ExecuteWithProgress<SharedConnectorTestCredentialsResult>(
                                            Presenter.TestCredentials(ConnectorConfiguration.Id ?? ConnectorConfiguration.ConnectorService.Value, ConnectorConfiguration.Configuration.ToDictionary(k => Guid.Parse(k.Key), k => k.Value)));

                                // A non-empty message is always shown, coloured by ResultType.
                                // Without a message, the Success flag picks a default text. For
                                // example, ConnectFailure with the message "timeout" shows
                                // "timeout" in red, and a null result shows "Could not connect to
                                // remote system" in dark red.
                                if (credentialsTest != null && !string.IsNullOrEmpty(credentialsTest.Message))
                                {
                                    labelConnectStatus.Text = credentialsTest.Message; // Always use the message here
                                    switch (credentialsTest.ResultType)
                                    {
                                        case SharedConnectorTestResultType.AuthenticationFailed:
                                            labelConnectStatus.ForeColor = Color.OrangeRed;
                                            break;
                                        case SharedConnectorTestResultType.ConnectFailure:
                                            labelConnectStatus.ForeColor = Color.Red;
                                            break;
                                        case SharedConnectorTestResultType.ConnectSuccessAuthenticationSuccess:
                                            labelConnectStatus.ForeColor = Color.DarkGreen;
                                            break;
                                        case SharedConnectorTestResultType.ConnectSuccessAuthenticationUnknown:
                                            labelConnectStatus.ForeColor = Color.DarkOrange;
                                            break;
                                        case SharedConnectorTestResultType.ConnectSuccessAuthenticationNotChecked:
                                            labelConnectStatus.ForeColor = Color.DarkGreen;
                                            break;
                                        case SharedConnectorTestResultType.PartialSettings:
                                            labelConnectStatus.ForeColor = Color.Red;
                                            break;
                                        default:
                                            labelConnectStatus.ForeColor = Color.Red;
                                            break;
                                    }
                                }
                                else if (credentialsTest != null && credentialsTest.Success) // Success test
                                {
                                    labelConnectStatus.Text = String.IsNullOrEmpty(credentialsTest.Message) ? "Successfully connected to remote system" : credentialsTest.Message;
                                    labelConnectStatus.ForeColor = Color.DarkGreen;
                                }
                                else
                                {
                                    labelConnectStatus.Text = String.IsNullOrEmpty(credentialsTest?.Message) ? "Could not connect to remote system" : credentialsTest.Message;
                                    labelConnectStatus.ForeColor = Color.DarkRed;
                                }
                            }

                            conTestButton.Click += TestConnection;
                            conTestPanel.Controls.Add(labelConnectStatus);
                            conTestPanel.Controls.Add(conTestButton);
                            args.Control = conTestPanel;
                        }

                        // LastContact becomes a row with the stored timestamp and a PING button
                        // that overwrites it.
                        if (args.PropertyInfo.Name == nameof(DesignerConnectorService.LastContact))
                        {
                            var lastContPanel = GetRowPanel();

                            var lastContButton = new TextOnlyButton
                            {
                                ActiveForeColor = Color.FromArgb(0, 0, 64),
                                DisabledForeColor = Color.LightGray,
                                DrawLines = false,
                                ForeColor = Color.Gray,
                                HoverForeColor = Color.FromArgb(0, 192, 192),
                                SelectedTab = false,
                                Size = new Size(40, 23),
                                Text = "PING",
                                Dock = DockStyle.Right,
                                Font = new Font("Segoe UI", 6.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                            };
                            lastContButton.Click += PingConnectorService;
                            // The starting text comes from the service snapshot in round-trip
                            // format.
                            labelLastContact.Text = serviceDetails.LastContact.ToString("o");
                            lastContPanel.Controls.Add(labelLastContact);
                            lastContPanel.Controls.Add(lastContButton);
                            args.Control = lastContPanel;
                            return;
                        }
                    };

                    // A full-width Unregister row placed under the service details.
                    var unregisterButton = new TextOnlyButton { Text = "Unregister", Height = 23 };
                    unregisterButton.Click += async (sender, args) =>
                    {
                        await this.UnregisterConnectorService(ConnectorConfiguration.ToShared());
                    };

                    // The chained adapter shows the service rows first and the Unregister row
                    // last. The return skips the remaining property checks.
                    e.SubAdapter = new ChainedAdapter(
                        serviceAdapter,
                        new ContentAdapter(unregisterButton)
                        {
                            CanExpand = false,
                            FullWidth = true,
                            Height = 26,
                            IsExpanded = true
                        });
                    return;
                }

                // With out-of-process management on, the row offers MANAGE. With it off, Tags is
                // added to the ignored properties.
                if (e.PropertyInfo.Name == nameof(DesignerConnectorConfiguration.OutOfProcessManagement))
                {
                    if (ConnectorConfiguration.OutOfProcessManagement)
                    {
                        var outofprocessPanel = GetRowPanel();

                        var manageButton = new TextOnlyButton
                        {
                            ActiveForeColor = Color.FromArgb(0, 0, 64),
                            DisabledForeColor = Color.LightGray,
                            DrawLines = false,
                            ForeColor = Color.Gray,
                            HoverForeColor = Color.FromArgb(0, 192, 192),
                            SelectedTab = false,
                            Size = new Size(80, 23),
                            Text = "MANAGE",
                            Dock = DockStyle.Right,
                            Font = new Font("Segoe UI", 6.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                        };
                        outofprocessPanel.Controls.Add(manageButton);

                        e.Control = outofprocessPanel;
                        manageButton.Click += ManageOutOfProcessConnector;
                    }
                    else
                    {
                        adapter.IgnoreProperties.Add(typeof(DesignerConnectorConfiguration).GetProperty(nameof(ConnectorConfiguration.Tags)));
                    }
                }

                // Builds nested configuration rows. Connector service species key values by each
                // configuration key's Guid Id string; other species key them by the key name.
                if (e.PropertyInfo.Name == nameof(DesignerConnectorConfiguration.Configuration))
                {
                    if (ConnectorConfiguration.IsConnectorService)
                    {
                        // A null property value falls back to an empty dictionary.
                        var dic = e.PropertyInfo.GetValue(e.Owner) as Dictionary<string, string> ?? new Dictionary<string, string>();

                        // Normalises the values to exactly the species' keys, in Order. Stored
                        // values are kept; missing keys get DefaultValue, or "" when the default
                        // is blank; unknown keys are dropped. Example: key A (order 2, default
                        // "x") and key B (order 1) with stored {A:"y", C:"z"} give {B:"", A:"y"}.
                        // Duplicate Ids make ToDictionary throw.
                        var connKeys = connSpecies.ConfigurationKeys.OrderBy(c => c.Order).ToDictionary(k => k.Id, v =>
                        {
                            if (!dic.ContainsKey(v.Id.ToString()))
                            {
                                if (string.IsNullOrWhiteSpace(v.DefaultValue))
                                {
                                    return "";
                                }

                                return v.DefaultValue;
                            }
                            else
                            {
                                return dic[v.Id.ToString()];
                            }
                        });

                        // The dictionary is cleared and refilled in place, so the same instance
                        // holds the normalised values in key order.
                        dic.Clear();

                        foreach (var kv in connKeys)
                        {
                            dic.Add(kv.Key.ToString(), kv.Value);
                        }

                        var ia = new ConnectorServiceConfigPropertyGridAdapter(connSpecies.ConfigurationKeys, dic);
                        ia.IsExpanded = true;

                        // Forwards nested changes to the parent adapter.
                        ia.PropertyChanged += (i, o) => { e.Adapter.OnPropertyChanged(i as IPropertyGridItem, o); };
                        // Any edit clears the test status. For a key whose type contains
                        // "Password", a non-empty stored value is replaced by its AES encryption
                        // under the shared Credentials secret; empty passwords stay empty.
                        ia.ValueChanged += (o, kv) =>
                                {
                                    labelConnectStatus.Text = String.Empty; 

                                    if (connSpecies.ConfigurationKeys.Any(k => k.Id == kv.Id && k.Type.Contains("Password")))
                                    {
                                        if (!string.IsNullOrEmpty(ConnectorConfiguration.Configuration[kv.Id.ToString()]))
                                        {
                                            ConnectorConfiguration.Configuration[kv.Id.ToString()] = Crypto.EncryptStringAES(ConnectorConfiguration.Configuration[kv.Id.ToString()], Crypto.GetSharedSecret(Crypto.SharedSecret.Credentials));
                                        }
                                    }
                                };

                        e.SubAdapter = ia;
                        return;
                    }

                    // Same normalisation as above, keyed by the configuration key name.
                    var config = e.PropertyInfo.GetValue(e.Owner) as Dictionary<string, string> ?? new Dictionary<string, string>();

                    var connKeys2 = connSpecies.ConfigurationKeys.OrderBy(c => c.Order).ToDictionary(k => k.Key, v =>
                    {
                        if (!config.ContainsKey(v.Key))
                        {
                            if (string.IsNullOrWhiteSpace(v.DefaultValue))
                            {
                                return "";
                            }

                            return v.DefaultValue;
                        }
                        else
                        {
                            return config[v.Key];
                        }
                    });

                    config.Clear();

                    foreach (var kv in connKeys2)
                    {
                        config.Add(kv.Key, kv.Value);
                    }

                    var connectorServiceFactory = new ApiConnectorServiceFactory(Presenter.AdminSession.FlowSession);

                    // Returns the allowed Values for a key from the first species with the current
                    // Species name, or null when that species has no such key.
                    var adapter2 = new DictionaryPropertyGridAdapter(config, key =>
                            {
                                return species.Find(sp => sp.Species == ConnectorConfiguration.Species)
                                    .ConfigurationKeys.Find(ck => ck.Key == key)?.Values;
                            }, connectorServiceFactory);

                    adapter2.IsExpanded = true;
                    // Display names per key; duplicate keys make ToDictionary throw.
                    adapter2.DisplayNames = connSpecies.ConfigurationKeys.ToDictionary(k => k.Key, k => k.DisplayName);

                    adapter2.PropertyChanged += (i, o) =>
                            {
                                e.Adapter.OnPropertyChanged(i as IPropertyGridItem, o);
                            };

                    // The adapter asks per key through these events: o.Value carries the key and
                    // o.Value2 receives the answer. Masking needs the type to be exactly
                    // "Password", while encryption below accepts any type containing it.
                    adapter2.UsePasswordChar += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "Password");
                    adapter2.IsHidden += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type.Contains("Hidden"));
                    adapter2.IsWcfGeneration += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "WebServiceGeneration");
                    // Supplies the connector name the adapter asks for.
                    adapter2.RequestConnectorName += (i, o) => o.Value = ConnectorConfiguration.Name;
                    adapter2.IsWcfClientCredentials += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "WcfClientCredentials");
                    adapter2.IsMultiLineTextBox += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "MultiLineText");
                    adapter2.IsRestProject += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "RestProject");
                    adapter2.IsSubSection += (i, o) => o.Value2 = connSpecies.ConfigurationKeys.Any(k => k.Key == o.Value && k.Type == "SubSection");

                    // Encrypts non-empty password values after each edit, as in the connector
                    // service branch but keyed by name.
                    adapter2.ValueChanged += (o, kv) =>
                            {
                                if (connSpecies.ConfigurationKeys.Any(k => k.Key == kv.Key && k.Type.Contains("Password")))
                                {
                                    if (!string.IsNullOrEmpty(ConnectorConfiguration.Configuration[kv.Key]))
                                    {
                                        ConnectorConfiguration.Configuration[kv.Key] = Crypto.EncryptStringAES(ConnectorConfiguration.Configuration[kv.Key], Crypto.GetSharedSecret(Crypto.SharedSecret.Credentials));
                                    }
                                }
                            };

                    e.SubAdapter = adapter2;
                }
            }

            // The handler is attached before the adapter is assigned to the grid, so the first
            // render already uses the custom rows.
            adapter.BeforeDisplayProperty += BeforeDisplayProperty;

            // Once the token is cancelled, the rebuilt adapter is discarded and the grid keeps its
            // previous content.
            if (_cancellationToken.IsCancellationRequested)
            {
                return;
            }

            amazingPropertyGrid.PropertyGridAdapter = adapter;
            // The label column width is restored under the type name, and resize-end events are
            // attached under the same key.
            amazingPropertyGrid.SetLabelColumnWidth(AmazingGridColumnWidthHelper.GetLabelColumnWidth(nameof(DesignerConnectorConfiguration)));
            AmazingGridColumnWidthHelper.AttachResizeEndedEvents(nameof(DesignerConnectorConfiguration), amazingPropertyGrid);
        }

        /// <summary>
        /// Acts only when the user answers Yes. It then unregisters through the presenter and
        /// raises ClearDetails.
        /// </summary>
        private async Task UnregisterConnectorService(SharedConnectorConfiguration connectorConfiguration)
        {
            var dr = MessageBox.Show("This will remove ALL connector configurations connected to this connector service. Do you want to continue?",
                    "Unregister connector service", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dr == DialogResult.Yes)
            {
                await ProgressService.ExecuteWithProgress(Presenter.UnregisterConnectorService(connectorConfiguration));
                ClearDetails?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Returns false when the save service reports failure. After saving a new configuration it
        /// reloads from the saved model; since Species is now set, IsNew becomes false and Name and
        /// Species are locked.
        /// </summary>
        protected override async Task<bool> Save()
        {
            var saveService = new AdminDetailsSaveService(ProgressService, this.Presenter);
            if (!await saveService.SaveConnectorConfiguration(ConnectorConfiguration.ToShared(), IsNew))
            {
                return false;
            }

            if (IsNew)
            {
                await Reload(ConnectorConfiguration.ToShared());
            }
            return true;
        }

        /// <summary>
        /// MANAGE handler. A null management UI ends silently without opening a form.
        /// </summary>
        private async void ManageOutOfProcessConnector(object sender, EventArgs e)
        {
            var taskMgmtUi = await GetManagementUI(this.ConnectorConfiguration);
            if (taskMgmtUi == null) { return; }

            var form = new ConnectorMgmtForm(this.ConnectorConfiguration.ToShared(), taskMgmtUi, this.RelayFunc);
            form.ShowDialog();
        }

        /// <summary>
        /// Fetches the UI inside a progress form, waiting at most 32 000 ms. It checks that every
        /// file name resolves inside storage, clears storage, writes the binaries and the JSON
        /// cache, and returns the UI with an absolute FileName.
        /// </summary>
        private async Task<SharedConnectorTaskUI> DownloadConnectorManagementUIBinaries(DesignerConnectorConfiguration connectorInfo, FlowConnectorPrivateStorage storage)
        {
            SharedConnectorTaskUI taskMgmtUi = null;

            var progressForm = new OperationProgressInfoForm { Icon = Form.ActiveForm?.Icon };
            // A timeout throws inside the operation; its outcome is then read through
            // HasOperationFailed.
            progressForm.Run(() =>
            {
                progressForm.AutoIncreaseProgress(100, 300, max: 1, noShortcut: false);
                progressForm.AddLog(OperationProgressSourceLevels.Informational, "Loading connector management");

                // It cant be async
                var tsk = Task.Run(async () =>
                {
                    taskMgmtUi =
                        await Presenter.AdminSession.BasicAdminSession.GetConnectorManagementUI(connectorInfo.ConnectorService.Value);
                });
                if (!tsk.Wait(32 * 1000))
                    throw new Exception("Failed to load UI for connector");
                return null;
            }, statusCallback: null, exceptionsCallback: exception => false, silent: true, useTimer: true);

            if (progressForm.HasOperationFailed)
            {
                return null;
            }

            if (taskMgmtUi == null) return null;

            // Containment is checked before anything is deleted or written. A rejected name
            // returns null and leaves the existing files untouched.
            if (!IsWithinStorage(storage, taskMgmtUi.FileName) ||
                (taskMgmtUi.AdditionalFiles != null && taskMgmtUi.AdditionalFiles.Any(f => !IsWithinStorage(storage, f.FileName))))
            {
                return null;
            }

            // Removes files from an earlier download; a failure here is ignored.
            try
            {
                storage.DeleteAllFiles();
            }
            catch
            {
                // ignoring, not needed and wont cover stuff that might've changed
            }

            // Write files to disk
            if (taskMgmtUi.IsCompressed)
            {
                // The archive gets a random temporary name, is extracted into the storage
                // directory and is then deleted. ExtractToDirectory with two arguments does not
                // overwrite, so it depends on the directory having been emptied above.
                var tempFile = Guid.NewGuid().ToString("N");
                using (var sw = storage.OpenWrite(tempFile))
                {
                    await sw.WriteAsync(taskMgmtUi.Assembly, 0, taskMgmtUi.Assembly.Length, _cancellationToken);
                }

                var path = storage.GetAbsolutPath(tempFile);
                ZipFile.ExtractToDirectory(path, Path.GetDirectoryName(path));

                storage.Delete(tempFile);
            }
            else
            {
                using var sw = storage.OpenWrite(taskMgmtUi.FileName);
                await sw.WriteAsync(taskMgmtUi.Assembly, 0, taskMgmtUi.Assembly.Length, _cancellationToken);
            }

            // Additional files are written only when a file of that name is not already present.
            foreach (var additionalFile in taskMgmtUi.AdditionalFiles ?? Array.Empty<SharedConnectorTaskUI>())
            {
                if (!storage.Exists(additionalFile.FileName))
                {
                    using var sw = storage.OpenWrite(additionalFile.FileName);
                    await sw.WriteAsync(additionalFile.Assembly, 0, additionalFile.Assembly.Length, _cancellationToken);
                }
            }

            // Write json settings to disk
            if (storage.Exists(connectorMgmtSettingsCacheFile))
            {
                storage.Delete(connectorMgmtSettingsCacheFile);
            }
            using var stream = storage.OpenWrite(connectorMgmtSettingsCacheFile);
            using var sr = new StreamWriter(stream);
            var serializer = JsonSerializer.Create();
            serializer.Serialize(sr, SharedConnectorUiCache.FromSharedConnectorTaskUI(taskMgmtUi));
            // The absolute path is set only after serialization, so the cached JSON is unaffected.
            taskMgmtUi.FileName =
                storage.GetAbsolutPath(taskMgmtUi.FileName);
            // Flushes the writer before the stream is disposed at the end of the method.
            await sr.FlushAsync();

            return taskMgmtUi;
        }

        /// <summary>
        /// Compares full paths against the cache file's directory, with a trailing separator added.
        /// Without it, a base "...\TaskMgmtUI_1" would also match "...\TaskMgmtUI_10\x.exe". The
        /// comparison ignores case, and any path exception yields false.
        /// </summary>
        private static bool IsWithinStorage(FlowConnectorPrivateStorage storage, string fileName)
        {
            try
            {
                var baseDir = Path.GetFullPath(Path.GetDirectoryName(storage.GetAbsolutPath(connectorMgmtSettingsCacheFile)));
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
                var fullPath = Path.GetFullPath(storage.GetAbsolutPath(fileName));
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Each connector service gets its own storage, with a subpath per configuration Version,
        /// so every version keeps a separate cache. A download happens when the executable or the
        /// cache file is missing; otherwise the cache is read.
        /// </summary>
        private async Task<SharedConnectorTaskUI> GetManagementUI(DesignerConnectorConfiguration connectorInfo)
        {
            var storage = new FlowConnectorPrivateStorage(connectorInfo.ConnectorService.ToString());
            SharedConnectorTaskUI result = null;
            var subpath = "TaskMgmtUI_" + connectorInfo.Version;
            storage.SetSubPath(subpath);

            if (!storage.Exists(connectorServiceTaskUiExeName) || !storage.Exists(connectorMgmtSettingsCacheFile))
            {
                //Download
                result = await DownloadConnectorManagementUIBinaries(connectorInfo, storage);
            }
            else
            {
                using var sr = storage.OpenRead(connectorMgmtSettingsCacheFile);
                var serializer = JsonSerializer.Create();
                // The cached file name is validated again and then made absolute, as after a
                // download.
                result = serializer.Deserialize<SharedConnectorUiCache>(new JsonTextReader(new StreamReader(sr)))
                    .ToSharedConnectorTaskUI();
                if (!IsWithinStorage(storage, result.FileName))
                {
                    return null;
                }
                result.FileName =
                    storage.GetAbsolutPath(
                        result.FileName);
            }

            return result;
        }

        /// <summary>
        /// Relays messages from the management form to the connector service for this
        /// configuration. Id.Value throws InvalidOperationException when Id is null.
        /// </summary>
        private Task<string> RelayFunc(string msg, Guid csId)
        {
            return Presenter.AdminSession.BasicAdminSession.SendConnectorServiceRelayMessage(csId,
                ConnectorConfiguration.Id.Value, msg);
        }
    }
}
