/*
 * Lets a user edit a wrapped OPC UA client application configuration in a property grid, load one
 * from an XML file, save it, and validate it before closing. When the form is shown, InitGrid
 * builds a reflecting adapter over ApplicationConfiguration and hooks BeforeDisplayProperty so
 * nested sections get their own sub-adapters and collections get an ADD row plus a collection
 * adapter. The static helpers build those sub-adapters; their buttons edit the same wrapper
 * objects the grid shows, so changes land in ApplicationConfiguration. Loading replaces the
 * configuration and rebuilds the grid, while saving and OK convert it back with ToOPC.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using OpcTypes = Opc.Ua;
using System.Threading.Tasks;
using System.ComponentModel;
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public partial class ApplicationConfigurationEditor : Form
    {
        public ApplicationConfigurationEditor()
        {
            InitializeComponent();
        }
        /// <summary>
        /// InitGrid reads this when the form is shown, so it needs a value by then;
        /// buttonLoadFromFile_Click replaces the instance with a newly loaded one and rebuilds the
        /// grid over it.
        /// </summary>
        public ApplicationConfigurationWrapper ApplicationConfiguration { get; set; }

        /// <summary>
        /// Shown fires after Load, so by the time the grid is built the icon from
        /// ApplicationConfigurationEditor_Load, if it was found, is already set and is the one the
        /// adapters pass to their edit dialogs.
        /// </summary>
        private void ApplicationConfigurationEditor_Shown(object sender, EventArgs e)
        {
            InitGrid();
        }

        /// <summary>
        /// Builds a fresh top-level adapter over the current ApplicationConfiguration and attaches
        /// it to the grid. It is called again after loading a file, and each handler reads
        /// ApplicationConfiguration when it runs, so they act on whichever instance is current. The
        /// handler switches on the property name and sets e2.SubAdapter for nested sections so the
        /// grid shows that object as its own group; properties not listed are left as the adapter
        /// presents them.
        /// </summary>
        private void InitGrid()
        {
            var propertyGridAdapter = new ReflectingPropertyGridAdapter(ApplicationConfiguration);
            propertyGridAdapter.BeforeDisplayProperty += (s, e2) =>
            {
                switch (e2.PropertyInfo.Name)
                {
                    // Security configuration gets a sub-adapter with its own handler, because
                    // several members need custom rows: the application certificate gets a label
                    // and edit button, the trust lists get trust-list adapters, and the rejected
                    // store gets its own adapter.
                    case nameof(ApplicationConfigurationWrapper.SecurityConfiguration):
                        //Wir wollen als Untergruppe das Child-Objekt selbst in einem eigenen Adapter anzeigen, von Grund auf wie in dieser Klse
                        var subAdapter = new ReflectingPropertyGridAdapter(ApplicationConfiguration.SecurityConfiguration);
                        e2.SubAdapter = subAdapter;

                        //Der Unteradapter muss eine spezielle Behandlung für die Properties vorsehen, die Collections bzw bestimmte selbstdefinierte Objekte enthalten
                        subAdapter.BeforeDisplayProperty += (o, args) =>
                        {
                            //ApplicationCertificate braucht einen Editor (paar Zeilen Code der für die Reference-Colletions auch zum Einsatz kommt)
                            if (args.PropertyInfo.Name == nameof(SecurityConfigurationWrapper.ApplicationCertificate))
                            {
                                // The row shows the certificate's ToString text next to an edit
                                // button; the label re-reads ApplicationCertificate only when the
                                // dialog returns true, so a cancelled edit leaves the text
                                // unchanged.
                                var panel = UISupport.GetRowPanel();
                                var label = UISupport.GetLeftLabel(panel);
                                label.Text = ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.ToString();
                                var editButton = UISupport.GetEditButton();
                                editButton.Click += (sender, eventArgs) =>
                                {
                                    // An empty list is passed as the collection argument, so the
                                    // dialog sees no sibling items for this single certificate.
                                    var edited = UISupport.ShowEditItemForm(ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate,
                                        new List<CertificateIdentifierWrapper>(), "Edit application certificate",
                                        CertificateIdentifierWrapper.ValidateEdit,
                                        UISupport.GetPropertyGridForCertificateIdentifierWrapper(ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate),
                                        Icon, isNewItem: true);
                                    if (edited)
                                    {
                                        label.Text = ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.ToString();
                                    }
                                };
                                panel.Controls.Add(label);
                                panel.Controls.Add(editButton);
                                // Hands the panel to the adapter as the control for this
                                // property's row.
                                args.Control = panel;
                            }

                            //Die folgenden Properties brauchen einen eigenen Adapter, bzw. CertificateTrustListWrapper,
                            //da wir nur dort die entsprechende Collection antreffen die bearbeitet werden muss
                            switch (args.PropertyInfo.Name)
                            {
                                // Each of the six trust lists gets the same kind of adapter, built
                                // over that specific list so its ADD button and validation-options
                                // editor act on the right object.
                                case nameof(SecurityConfigurationWrapper.TrustedUserCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.TrustedUserCertificates, Icon);
                                    break;
                                case nameof(SecurityConfigurationWrapper.UserIssuerCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.UserIssuerCertificates, Icon);
                                    break;
                                case nameof(SecurityConfigurationWrapper.HttpsIssuerCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.HttpsIssuerCertificates, Icon);
                                    break;
                                case nameof(SecurityConfigurationWrapper.TrustedPeerCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates, Icon);
                                    break;
                                case nameof(SecurityConfigurationWrapper.TrustedIssuerCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.TrustedIssuerCertificates, Icon);
                                    break;
                                case nameof(SecurityConfigurationWrapper.TrustedHttpsCertificates):
                                    args.SubAdapter = GetCertificateTrustListWrapperAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.TrustedHttpsCertificates, Icon);
                                    break;
                                //Der RejectedCertficiateStore ist etwas komplexer und braucht einen eigenen Adapter
                                case nameof(SecurityConfigurationWrapper.RejectedCertificateStore):
                                    // The rejected store's adapter customises only
                                    // ValidationOptions and has no ADD row.
                                    args.SubAdapter = GetRejectedCertificateStoreAdapter(
                                        ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore);
                                    break;
                            }
                        };
                        break;
                    // Client, trace and quota sections need no custom rows, so plain reflecting
                    // adapters over their wrappers are enough.
                    case nameof(ApplicationConfigurationWrapper.ClientConfiguration):
                        e2.SubAdapter = new ReflectingPropertyGridAdapter(ApplicationConfiguration.ClientConfiguration);
                        break;
                    case nameof(ApplicationConfigurationWrapper.TransportConfigurations):
                        // Transport configurations are a collection, so they get a collection
                        // adapter with per-item edit and remove plus an ADD row.
                        ManageTransportConfigurations(e2);
                        break;
                    case nameof(ApplicationConfigurationWrapper.TraceConfiguration):
                        e2.SubAdapter = new ReflectingPropertyGridAdapter(ApplicationConfiguration.TraceConfiguration);
                        break;
                    case nameof(ApplicationConfigurationWrapper.TransportQuotas):
                        e2.SubAdapter = new ReflectingPropertyGridAdapter(ApplicationConfiguration.TransportQuotas);
                        break;
                }
            };

            // Once assigned, the grid uses this adapter, and the handlers above run whenever it
            // raises BeforeDisplayProperty for a property.
            amazingPropertyGrid1.PropertyGridAdapter = propertyGridAdapter;
        }

        /// <summary>
        /// Nur Hilfsfunktion die einen Adapter für die RejectedCertificateStore property zurück gibt
        /// </summary>
        private static ReflectingPropertyGridAdapter GetRejectedCertificateStoreAdapter(CertificateStoreIdentifierWrapper item)
        {
            // Replaces the ValidationOptions row with a label and edit button; other store
            // properties go through the reflecting adapter unchanged.
            var adapter = new ReflectingPropertyGridAdapter(item);
            adapter.BeforeDisplayProperty += (sender, eventArgs) =>
            {
                if (eventArgs.PropertyInfo.Name == nameof(CertificateStoreIdentifierWrapper.ValidationOptions))
                {
                    var panel = UISupport.GetRowPanel();
                    var label = UISupport.GetLeftLabel();
                    label.Text = item.ValidationOptions.ToString();

                    var editButton = UISupport.GetEditButton();

                    editButton.Click += (o22, args222) =>
                    {
                        // The editor starts from the current options; on OK the result is written
                        // back to the store item and the label recomputed, while Cancel leaves
                        // both untouched.
                        var editor = new ValidationOptionsEditor
                        {
                            Options = item.ValidationOptions
                        };
                        if (editor.ShowDialog() == DialogResult.OK)
                        {
                            item.ValidationOptions = editor.Options;
                            label.Text = item.ValidationOptions.ToString();
                        }
                    };
                    panel.Controls.Add(label);
                    panel.Controls.Add(editButton);

                    eventArgs.Control = panel;
                }
            };
            return adapter;
        }

        /// <summary>
        /// Hilfsfunktion die das Interface IAmazingPropertyGridAdapter für eine CertificateTrustListWrapper retourniert
        /// </summary>
        private static IAmazingPropertyGridAdapter GetCertificateTrustListWrapperAdapter(CertificateTrustListWrapper certificateTrustListWrapper, Icon icon)
        {
            // Two trust-list properties are customised: TrustedCertificates becomes a collection
            // with an ADD row via ManageCertificateTrustListWrapper, and ValidationOptions gets
            // the same label-and-editor row as the rejected store. The icon is passed through to
            // the item edit dialogs.
            var adapter = new ReflectingPropertyGridAdapter(certificateTrustListWrapper);
            adapter.BeforeDisplayProperty += (sender, args) =>
            {
                if (args.PropertyInfo.Name == nameof(CertificateTrustListWrapper.TrustedCertificates))
                {
                    ManageCertificateTrustListWrapper(certificateTrustListWrapper, args, icon);
                }
                if (args.PropertyInfo.Name == nameof(CertificateTrustListWrapper.ValidationOptions))
                {
                    var panel = UISupport.GetRowPanel();
                    var label = UISupport.GetLeftLabel();
                    label.Text = certificateTrustListWrapper.ValidationOptions.ToString();

                    var editButton = UISupport.GetEditButton();

                    editButton.Click += (o, args2) =>
                    {
                        var editor = new ValidationOptionsEditor
                        {
                            Options = certificateTrustListWrapper.ValidationOptions
                        };
                        if (editor.ShowDialog() == DialogResult.OK)
                        {
                            certificateTrustListWrapper.ValidationOptions = editor.Options;
                            label.Text = certificateTrustListWrapper.ValidationOptions.ToString();
                        }
                    };
                    panel.Controls.Add(label);
                    panel.Controls.Add(editButton);

                    args.Control = panel;
                }
            };
            return adapter;
        }

        /// <summary>
        /// Hilfsfunktion die einen Adapter vom Typ OPCCollectionAdapter für die CertificateTrustListWrapper
        /// samt ADD-Button erzeugt
        /// </summary>
        private static void ManageCertificateTrustListWrapper(CertificateTrustListWrapper certificateTrustListWrapper,
            ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e2, Icon icon)
        {
            // The collection adapter gets two callbacks: one opens the edit dialog for an existing
            // item with the whole TrustedCertificates collection and ValidateEdit, the other
            // removes the wrapper from that collection.
            var trustedCertificatesCollectionAdapter =
                new OPCCollectionAdapter<CertificateIdentifierCollectionWrapper, CertificateIdentifierWrapper, OpcTypes.CertificateIdentifier>(
                    certificateTrustListWrapper.TrustedCertificates,
                    (item) => UISupport.ShowEditItemForm(item, certificateTrustListWrapper.TrustedCertificates,
                        "Edit trusted certificate", CertificateIdentifierWrapper.ValidateEdit,
                        UISupport.GetPropertyGridForCertificateIdentifierWrapper(item), icon),
                    wrapper => certificateTrustListWrapper.TrustedCertificates.Remove(wrapper));

            var panel = UISupport.GetRowPanel();
            var editButton = UISupport.GetEditButton();
            editButton.Text = "ADD";

            editButton.Click += (o, args) =>
            {
                // A new item wraps a blank CertificateIdentifier and is checked with ValidateNew;
                // it joins the collection only if the dialog reports success, and Refresh follows
                // the Add so the adapter redisplays the list with it. A cancelled item is simply
                // dropped.
                var item = new CertificateIdentifierWrapper(new OpcTypes.CertificateIdentifier());
                var edited = UISupport.ShowEditItemForm(item, certificateTrustListWrapper.TrustedCertificates,
                    "New trusted certificate", CertificateIdentifierWrapper.ValidateNew,
                    UISupport.GetPropertyGridForCertificateIdentifierWrapper(item), icon, isNewItem: true);
                if (edited)
                {
                    certificateTrustListWrapper.TrustedCertificates.Add(item);
                    trustedCertificatesCollectionAdapter.Refresh();
                }
            };

            panel.Controls.Add(editButton);

            // SubAdapter supplies the rows for the existing items, and Control supplies the row
            // holding the ADD button.
            e2.SubAdapter = trustedCertificatesCollectionAdapter;
            e2.Control = panel;
        }

        /// <summary>
        /// Hilfsmethode die den TransportConfigurations-Adapter verwaltet
        /// </summary>
        private void ManageTransportConfigurations(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e2)
        {
            // Same pattern as ManageCertificateTrustListWrapper but over
            // ApplicationConfiguration.TransportConfigurations; null is passed instead of a
            // prepared property grid, and Icon is read from the form when a dialog opens.
            var transportConfigurationsCollectionAdapter =
                new OPCCollectionAdapter<TransportConfigurationCollectionWrapper, TransportConfigurationWrapper, OpcTypes.TransportConfiguration>(
                    ApplicationConfiguration.TransportConfigurations,
                    (item) => UISupport.ShowEditItemForm(item, ApplicationConfiguration.TransportConfigurations,
                        "Edit transport configuration", TransportConfigurationWrapper.ValidateEdit,
                        null, Icon),
                    wrapper => ApplicationConfiguration.TransportConfigurations.Remove(wrapper));

            var panel = UISupport.GetRowPanel();
            var editButton = UISupport.GetEditButton();
            editButton.Text = "ADD";

            editButton.Click += (o, args) =>
            {
                // New entries start with empty TypeName and UriScheme, and the item is added only
                // when the dialog reports success with ValidateNew.
                var item = new TransportConfigurationWrapper(new OpcTypes.TransportConfiguration())
                { TypeName = string.Empty, UriScheme = string.Empty };
                var edited = UISupport.ShowEditItemForm(item, ApplicationConfiguration.TransportConfigurations,
                    "New transport configuration", TransportConfigurationWrapper.ValidateNew,
                    null, Icon, isNewItem: true);
                if (edited)
                {
                    ApplicationConfiguration.TransportConfigurations.Add(item);
                    transportConfigurationsCollectionAdapter.Refresh();
                }
            };

            panel.Controls.Add(editButton);

            e2.SubAdapter = transportConfigurationsCollectionAdapter;
            e2.Control = panel;
        }

        /// <summary>
        /// Load - Button beim Dialog
        /// </summary>
        private void buttonLoadFromFile_Click(object sender, EventArgs e)
        {
            try
            {
                var dlg = new OpenFileDialog
                {
                    Filter = "xml files (*.xml)|*.xml"
                };
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    var fileInfo = new FileInfo(dlg.FileName);
                    // Load returns a task; running it through Task.Run and blocking for the result
                    // means its continuations do not need the blocked UI thread. The file is read
                    // as a client configuration, wrapped, and the grid rebuilt so the adapters
                    // point at the new instance.
                    ApplicationConfiguration = new ApplicationConfigurationWrapper(
                        Task.Run(() => OpcTypes.ApplicationConfiguration.Load(fileInfo, OpcTypes.ApplicationType.Client, null)).GetAwaiter().GetResult());
                    InitGrid();
                }
            }
            catch (Exception ex)
            {
                // If the dialog, the file read or the wrapper constructor throws,
                // ApplicationConfiguration has not yet been replaced and the previous
                // configuration stays in the grid.
                MessageBox.Show(ex.Message, "Failed to load configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save - Button beim Dialog
        /// </summary>
        private void buttonSaveToFile_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "xml files (*.xml)|*.xml",
                OverwritePrompt = true,
                AddExtension = true,
                DefaultExt = ".xml"
            };

            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // ToOPC rebuilds the OPC transport list from the wrappers before saving, so
                // entries added or removed in the grid reach the file.
                ApplicationConfiguration.ToOPC().SaveToFile(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Ok-Button des Dialogs
        /// </summary>
        private async void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog closes with OK only if validation of the converted client
                // configuration completes; otherwise the message is shown and the form stays open
                // for correction.
                await ApplicationConfiguration.ToOPC().Validate(OpcTypes.ApplicationType.Client);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Validation failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ApplicationConfigurationEditor_Load(object sender, EventArgs e)
        {
            // Nothing is loaded at design time.
            if (!DesignMode)
            {
                // The resource name is built from the namespace parts plus Flow.ico and looked up
                // in the assembly that defines Opc.Ua.ApplicationConfiguration; if it is missing,
                // the designer's ShowIcon false stays in effect.
                var iconStream = typeof(Opc.Ua.ApplicationConfiguration).Assembly.GetManifestResourceStream($"{nameof(ElbeRix)}.{nameof(Flow)}.{nameof(Connector)}.{nameof(OPCUA)}.Flow.ico");

                if (iconStream != null)
                {
                    Icon = new Icon(iconStream);
                    ShowIcon = true;
                }
            }
        }
    }
}
