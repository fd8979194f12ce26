/*
 * Provides a dialog that edits an IdentityConfiguration through a property grid and shows only the
 * fields that fit the selected identity mode. The grid is built when the form is shown, so
 * IdentityConfiguration must be assigned before then. A reflecting adapter drives the grid. Its
 * BeforeDisplayProperty hook swaps in custom rows for the certificate and the issued token. A
 * mode-change callback updates the adapter's ignored properties, reloads the adapter and attaches
 * it to the grid again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public partial class IdentityConfigurationEditor : Form
    {
        public IdentityConfigurationEditor()
        {
            InitializeComponent();
        }


        private void InitGrid()
        {
            Type type = typeof(IdentityConfiguration);
            // The second argument names the mode and username rows by their display names, read
            // from the DisplayName attributes so the list stays in step if a label changes; the ??
            // throw turns a missing property into an immediate error.
            SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(IdentityConfiguration, new List<string>()
            {
                (type.GetProperty(nameof(IdentityConfiguration.IdentityMode)) ?? throw new InvalidOperationException()).GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                (type.GetProperty(nameof(IdentityConfiguration.Username)) ?? throw new InvalidOperationException()).GetCustomAttribute<DisplayNameAttribute>().DisplayName
            });

            gridAdapter.BeforeDisplayProperty += (sender, e) =>
            {
                // The certificate row shows the identifier's text summary and an edit button in
                // place of the default editor.
                if (e.PropertyInfo.Name == nameof(IdentityConfiguration.CertificateWrapper))
                {
                    Panel panel = UISupport.GetRowPanel();
                    Label labelT = UISupport.GetLeftLabel(panel);

                    labelT.Text = IdentityConfiguration.CertificateWrapper.ToString();
                    TextOnlyButton buttonT = UISupport.GetEditButton();

                    buttonT.Click += (buttonSender, eventArgs) =>
                    {
                        // Validates with ValidateEdit against an empty list, since a single
                        // certificate is being edited; the row label is refreshed only when the
                        // dialog returns true.
                        if (UISupport.ShowEditItemForm(IdentityConfiguration.CertificateWrapper, new List<CertificateIdentifierWrapper>(), "Edit certificate", CertificateIdentifierWrapper.ValidateEdit, UISupport.GetPropertyGridForCertificateIdentifierWrapper(IdentityConfiguration.CertificateWrapper), Icon, true))
                        {
                            labelT.Text = IdentityConfiguration.CertificateWrapper.ToString();
                        }
                    };

                    panel.Controls.Add(labelT);
                    panel.Controls.Add(buttonT);
                    e.Control = panel;
                }
                if (e.PropertyInfo.Name == nameof(IdentityConfiguration.IssuedIdentityTokenWrapper))
                {
                    // The token gets its own sub-adapter so its fields appear as a nested grid,
                    // with TokenData replaced by the custom row built below.
                    SortedReflectingPropertyGridAdapter subGridAdapter = new SortedReflectingPropertyGridAdapter(IdentityConfiguration.IssuedIdentityTokenWrapper);

                    subGridAdapter.BeforeDisplayProperty += (o, args) =>
                    {
                        if (args.PropertyInfo.Name == nameof(IdentityConfiguration.IssuedIdentityTokenWrapper.TokenData))
                        {
                            IssuedIdentityTokenWrapper item = IdentityConfiguration.IssuedIdentityTokenWrapper;
                            Panel panelT = UISupport.GetRowPanel();
                            Label labelT = UISupport.GetLeftLabel(panelT);

                            TextOnlyButton loadButton = UISupport.GetEditButton();
                            TextOnlyButton clearButton = UISupport.GetEditButton();
                            TextOnlyButton exportButton = UISupport.GetEditButton();

                            // Clear and export start enabled only when token bytes are present;
                            // the load and clear handlers keep them in step afterwards.
                            clearButton.Enabled = item.TokenData != null && item.TokenData.Length > 0;
                            exportButton.Enabled = item.TokenData != null && item.TokenData.Length > 0;

                            loadButton.Text = "LOAD";
                            loadButton.Click += (sender1, args1) =>
                            {
                                OpenFileDialog OpenFileDialog = new OpenFileDialog();
                                if (OpenFileDialog.ShowDialog() == DialogResult.OK)
                                {
                                    // The whole chosen file becomes the token; cancelling the
                                    // dialog leaves the existing token untouched.
                                    item.TokenData = File.ReadAllBytes(OpenFileDialog.FileName);
                                    SetItemInfo();
                                    clearButton.Enabled = true;
                                    exportButton.Enabled = true;
                                }
                            };
                            exportButton.Text = "EXPORT";
                            exportButton.Click += (sender1, args1) =>
                            {
                                if (item.TokenData != null && item.TokenData.Length > 0)
                                {
                                    SaveFileDialog OpenFileDialog = new SaveFileDialog();
                                    if (DialogResult.OK == OpenFileDialog.ShowDialog())
                                    {
                                        File.WriteAllBytes(OpenFileDialog.FileName, item.TokenData);
                                    }
                                }
                            };
                            clearButton.Text = "CLEAR";
                            clearButton.Click += (sender1, args1) =>
                            {
                                if (item.TokenData != null && item.TokenData.Length > 0)
                                {
                                    // Button2 makes No the default, so pressing Enter does not
                                    // discard the token.
                                    if (DialogResult.Yes == MessageBox.Show("Are you sure you want to remove token data? Operation is not possible to undo, certificate has to be reloaded from file system.", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                                    {
                                        item.TokenData = null;
                                        SetItemInfo();
                                        clearButton.Enabled = false;
                                        exportButton.Enabled = false;
                                    }
                                }
                            };

                            SetItemInfo();
                            panelT.Controls.Add(clearButton);
                            panelT.Controls.Add(loadButton);
                            panelT.Controls.Add(exportButton);
                            panelT.Controls.Add(labelT);
                            args.Control = panelT;
                            // Returns before the local function below, which is only declared
                            // there and called from the handlers and the line above.
                            return;

                            // Null shows "No token loaded"; any array, even a zero-length one,
                            // shows its length, so a 512-byte file gives "Token loaded (512
                            // bytes)".
                            void SetItemInfo()
                            {
                                if (item.TokenData == null)
                                {
                                    labelT.Text = $"No token loaded";
                                }
                                else
                                {
                                    labelT.Text = $"Token loaded ({item.TokenData.Length} bytes)";
                                }
                            }
                        }
                    };

                    e.SubAdapter = subGridAdapter;
                }
            };

            // Each mode hides the other modes' rows by adding them to IgnoreProperties and shows
            // its own rows by removing them. Repeated switches can leave duplicates, so RemoveAll
            // by name is what makes a row visible again. For example, going from Anonymous to
            // Username to Certificate adds CertificateWrapper twice, and the Certificate case
            // removes both copies. A mode value outside these four cases leaves the list unchanged
            // but still reloads.
            void OnModeChange(object o1)
            {
                switch (IdentityConfiguration.IdentityMode)
                {
                    case IdentityMode.Anonymous:
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Username)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Password)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.CertificateWrapper)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.IssuedIdentityTokenWrapper)));
                        break;
                    case IdentityMode.Username:
                        gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == nameof(IdentityConfiguration.Username));
                        gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == nameof(IdentityConfiguration.Password));

                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.CertificateWrapper)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.IssuedIdentityTokenWrapper)));
                        break;
                    case IdentityMode.Certificate:
                        gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == nameof(IdentityConfiguration.CertificateWrapper));

                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Username)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Password)));

                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.IssuedIdentityTokenWrapper)));
                        break;
                    case IdentityMode.IdentityToken:
                        gridAdapter.IgnoreProperties.RemoveAll(m => m.Name == nameof(IdentityConfiguration.IssuedIdentityTokenWrapper));

                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Username)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.Password)));
                        gridAdapter.IgnoreProperties.Add(type.GetProperty(nameof(IdentityConfiguration.CertificateWrapper)));
                        break;
                }

                // Reloading and reassigning the adapter makes the grid redraw with the new set of
                // rows.
                gridAdapter.ReloadItems();
                amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
            }

            // Applied once with the initial mode so the first render already hides unrelated rows;
            // the argument is unused.
            OnModeChange(null);

            // From here on, every change of the mode in the grid reruns the same visibility logic.
            gridAdapter.RegisterForPropertyChangeNotification(nameof(IdentityConfiguration.IdentityMode), OnModeChange);
        }

        /// <summary>
        /// Must be set before the form is shown; if it is null, InitGrid throws once it reads the
        /// mode.
        /// </summary>
        public IdentityConfiguration IdentityConfiguration { get; set; }
        /// <summary>
        /// Building the grid on Shown instead of in the constructor lets it use the configuration
        /// assigned after construction.
        /// </summary>
        private void IdentityConfigurationEditor_Shown(object sender, EventArgs e)
        {
            InitGrid();
        }
    }
}
