/*
 * Edits an application package's name, background color, icon and metadata entries in a dialog,
 * writing every change straight into the shared package object and its ApplicationMetaData
 * dictionary. The constructor subscribes the form to a message handler, and closing the form
 * unsubscribes it. Callers must await Init to reload the theme, wire the color and icon sync, and
 * fill the property grid. The grid has rows for name and identifier, then one row per metadata
 * entry, and the business segment drop-down rebuilds the customer process drop-down whenever its
 * selection changes. Save copies color and icon into the metadata, persists through the presenter,
 * publishes an Update message and closes.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.PropertyGrid.Model;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Designer.Attributes;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Services;

using ApplicationMetaDataListValues = ElbeRix.Flow.Designer.Model.ApplicationMetaDataListValues;
namespace ElbeRix.Flow.Designer.Forms
{
    public partial class ApplicationPackageMetaDataForm : Form, IMessageListener<SharedApplicationPackageBasic>
    {
        /// <summary>
        /// Used to subscribe this form for package messages, to publish Update messages after name
        /// edits and saves, and to unsubscribe when the form closes.
        /// </summary>
        private readonly IMessageHandler<SharedApplicationPackageBasic> messageHandler;

        public ApplicationPackageMetaDataForm(SharedApplicationPackageBasic sharedApplicationPackageBasic, ApplicationPackageConfigurationPresenter applicationPackagePresenter, IMessageHandler<SharedApplicationPackageBasic> messageHandler, BrandingPresenter brandingPresenter)
        {
            InitializeComponent();
            SharedApplicationPackageBasic = sharedApplicationPackageBasic;
            ApplicationPackagePresenter = applicationPackagePresenter;
            BrandingPresenter = brandingPresenter;
            this.messageHandler = messageHandler;
            // From here on MessageReceived can run; the FormClosed handler below is the only place
            // that removes the subscription.
            this.messageHandler.Subscribe(this);

            // The async lambda makes the Click handler return at the first await, so the form
            // stays open and responsive while the save runs.
            okButton.Click += async (s, e) => await OnOkButton_Click();
            FormClosed += (s, e) => this.Unsubscribe(s, e);
        }

        public SharedApplicationPackageBasic SharedApplicationPackageBasic { get; }

        public ApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; }

        public BrandingPresenter BrandingPresenter { get; }

        /// <summary>
        /// Filled from the presenter during Init; empty until Init gets past the null check on the
        /// package.
        /// </summary>
        public IEnumerable<string> LanguageCodes { get; private set; }

        /// <summary>
        /// Null until Init builds the CustomerProcess row; UpdateCustomerProcessDropDown rebinds
        /// this same instance, so the grid row keeps showing it.
        /// </summary>
        public TypeControl CustomerProcessControl { get; private set; }

        /// <summary>
        /// The theme is reloaded first because OnBackroundColorIndexChanged looks colors up in the
        /// active theme. With a null package Init stops after the reload and the grid stays empty.
        /// </summary>
        public async Task Init()
        {
            await ReloadActiveTheme();

            if (SharedApplicationPackageBasic == null)
            {
                return;
            }

            // A color index change on the package, from any source, recolors the header and icon
            // and echoes the index to the picker control.
            SharedApplicationPackageBasic.BackroundColorIndexChanged += OnBackroundColorIndexChanged;

            // The picker writes its choice back to the package, which raises the event handled
            // above, closing the loop between control and package.
            iconAndBackgroundControl.BackroundColorIndexChanged += () =>
            {
                SharedApplicationPackageBasic.BackgroundColorIndex = iconAndBackgroundControl.BackgroundColorIndex;
            };
            // WinForms refuses two bindings to the same property, so clearing first lets Init run
            // more than once without throwing.
            workflowIcon.DataBindings.Clear();
            workflowIcon.DataBindings.Add("ImageString", SharedApplicationPackageBasic, "ImageString");

            iconAndBackgroundControl.DataBindings.Clear();
            // The binding carries the package's ImageString into the picker; the IconChanged
            // handler below carries the user's choice back.
            iconAndBackgroundControl.DataBindings.Add("IconStringName", SharedApplicationPackageBasic, "ImageString");
            iconAndBackgroundControl.IconChanged += (object sender, EventArgs args) =>
            {
                SharedApplicationPackageBasic.ImageString = iconAndBackgroundControl.IconStringName;
            };
            applicationPackageNameLabel.Text = SharedApplicationPackageBasic?.Name;
            LanguageCodes = ApplicationPackagePresenter.GetLanguageCodes();
            // Row order in the grid follows insertion: name, identifier, then the metadata entries
            // in the order the dictionary enumerates them.
            var adapterCollection = new AdapterCollection();
            adapterCollection.Add(new PropertyGridModel(new PropertyGridModelItem
            {
                Name = FriendlyNameHelper.GetFriendlyName(typeof(SharedApplicationPackageBasic).GetProperty(nameof(SharedApplicationPackageBasic.Name))),
                Control = CreateNameTextBoxEditor(SharedApplicationPackageBasic.Name),
                Category = SharedFriendlyCategoryAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageBasic).GetProperty(nameof(SharedApplicationPackageBasic.Name)))
            }));
            // The identifier is shown read-only whether or not the package is locked.
            adapterCollection.Add(new PropertyGridModel(new PropertyGridModelItem
            {
                Name = FriendlyNameHelper.GetFriendlyName(typeof(SharedApplicationPackageBasic).GetProperty(nameof(SharedApplicationPackageBasic.Identifier))),
                Control = new TextBoxContainer { Text = SharedApplicationPackageBasic.Identifier.ToString(), ReadOnly = true },
                Category = SharedFriendlyCategoryAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageBasic).GetProperty(nameof(SharedApplicationPackageBasic.Identifier)))
            }));
            // Enumerating a copy means writes into the live dictionary, which the editors built
            // here perform, cannot disturb this loop. A null MetaData or dictionary yields no
            // metadata rows.
            foreach (var item in new Dictionary<string, string>(SharedApplicationPackageBasic?.MetaData?.ApplicationMetaData ?? new Dictionary<string, string>()))
            {
                // Keys pick the editor: "ProcessBusinessSegment" gets the business segment
                // drop-down, "CustomerProcess" the dependent customer process drop-down, and any
                // other key a text box. For example, a key "Description" lands in the first
                // branch.
                var isSemanticVersion = item.Key == "ProcessBusinessSegment";
                var isCustomerProcess = item.Key == "CustomerProcess";
                var isReadOnly = false;
                // Multi-line and category settings come from attributes on the same-named property
                // of SharedApplicationPackageMetaDataConsts, looked up by the dictionary key.
                var isMultiLine = SharedMultilineAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key));
                var isIconString = item.Key == "ImageString";
                // Color and icon are edited through iconAndBackgroundControl instead and copied
                // back into the dictionary by SaveColorAndIconToMetaData on save.
                if (item.Key == "BackgroundColorIndex" || isIconString)
                {
                    continue;
                }

                if (!isSemanticVersion && !isCustomerProcess)
                {
                    adapterCollection.Add(new PropertyGridModel(new PropertyGridModelItem
                    {
                        Name = FriendlyNameHelper.GetFriendlyName(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key)),
                        Control = CreateTextBoxEditorForDictItem(item.Key, item.Value, isReadOnly, isMultiLine, SharedApplicationPackageBasic.Locked),
                        Category = SharedFriendlyCategoryAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key))
                    }));
                }
                else if (isCustomerProcess && !isSemanticVersion)
                {
                    adapterCollection.Add(new PropertyGridModel(new PropertyGridModelItem
                    {
                        Name = FriendlyNameHelper.GetFriendlyName(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key)),
                        Control = CreateCustomerProcessDropDown(SharedApplicationPackageBasic.Locked),
                        Category = SharedFriendlyCategoryAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key))
                    }));
                }
                else
                {
                    adapterCollection.Add(new PropertyGridModel(new PropertyGridModelItem
                    {
                        Name = FriendlyNameHelper.GetFriendlyName(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key)),
                        Control = CreateBusinessProcessDropDown(SharedApplicationPackageBasic.Locked),
                        Category = SharedFriendlyCategoryAttributeHelper.GetPropertyValue(typeof(SharedApplicationPackageMetaDataConsts).GetProperty(item.Key))
                    }));
                }
            }

            // Assigning the adapter is what fills the grid with the rows collected above.
            amazingPropertyGrid1.PropertyGridAdapter = adapterCollection;
            amazingPropertyGrid1.Focus();
        }

        private void OnBackroundColorIndexChanged(object sender)
        {
            if (sender is SharedApplicationPackageBasic package)
            {
                // The color comes from the active theme reloaded in Init, indexed by the package's
                // stored index.
                var color = BrandingPresenter.ActiveTheme.ColorForIndexOrFirstOrEmpty(package.BackgroundColorIndex);
                workflowIcon.BackColor = color;
                headerPanel.BackColor = color;
                iconAndBackgroundControl.BackgroundColorIndex = package.BackgroundColorIndex;
            }
        }

        /// <summary>
        /// Each keystroke writes into the live metadata dictionary under the given key, so edits
        /// reach the shared object at once; nothing in this form reverts them on Cancel.
        /// </summary>
        private Control CreateTextBoxEditorForDictItem(string key, string value, bool isReadOnly, bool isMultiLine, bool isLocked)
        {
            var textBox = new TextBoxContainer
            {
                Text = value
            };
            textBox.TextBox.TextChanged += (a, b) =>
            {
                SharedApplicationPackageBasic.MetaData.ApplicationMetaData[key] = textBox.TextBox.Text;
            };
            textBox.Enabled = !isReadOnly && !isLocked;
            textBox.TextBox.Multiline = isMultiLine;
            return textBox;
        }

        /// <summary>
        /// Typing updates the header label and the package name and publishes an Update on every
        /// keystroke. Leaving the box saves the name through the presenter, where a non-empty
        /// returned string counts as an error and is shown in a message box.
        /// </summary>
        private Control CreateNameTextBoxEditor(string name)
        {
            var textBox = new TextBoxContainer
            {
                Text = name
            };

            if (SharedApplicationPackageBasic.Locked)
            {
                textBox.Enabled = false;
            }
            else
            {
                textBox.Enabled = true;
            }
            textBox.TextBox.TextChanged += (a, b) =>
            {
                applicationPackageNameLabel.Text                    = textBox.TextBox.Text;
                SharedApplicationPackageBasic.Name                  = applicationPackageNameLabel.Text;
                var message = new Message<SharedApplicationPackageBasic>(SharedApplicationPackageBasic, MessageChangeType.Update);
                messageHandler.Publish(message);
            };

            textBox.TextBox.Leave += async (a, b) =>
            {
                var error = await ApplicationPackagePresenter.SaveApplicationPackageName(SharedApplicationPackageBasic, textBox.TextBox.Text);

                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Reached only when the presenter returned null or an empty string.
                this.applicationPackageNameLabel.Text = textBox.TextBox.Text;
            };

            return textBox;
        }

        /// <summary>
        /// With no package there is nothing to save, so the form just closes.
        /// </summary>
        private async Task OnOkButton_Click()
        {
            if (SharedApplicationPackageBasic == null)
            {
                Close();
                return;
            }

            // This runs before the save so the persisted metadata holds the current color and
            // icon, which the grid loop deliberately skipped.
            SaveColorAndIconToMetaData();
            await ApplicationPackagePresenter.SaveApplicationPackageBasicConfiguration(SharedApplicationPackageBasic);
            var message = new Message<SharedApplicationPackageBasic>(SharedApplicationPackageBasic, MessageChangeType.Update);
            messageHandler.Publish(message);
            this.Close();
        }

        private void Unsubscribe(object sender, FormClosedEventArgs e)
        {
            messageHandler.Unsubscribe(this);
        }

        private void SaveColorAndIconToMetaData()
        {
            // The index is stored as text, e.g. index 3 becomes "3".
            SharedApplicationPackageBasic.MetaData.ApplicationMetaData["BackgroundColorIndex"] =
                SharedApplicationPackageBasic.BackgroundColorIndex.ToString();
            SharedApplicationPackageBasic.MetaData.ApplicationMetaData["ImageString"] =
                SharedApplicationPackageBasic.ImageString;
        }

        /// <summary>
        /// Only called while the "ProcessBusinessSegment" key exists; the indexer would throw
        /// KeyNotFoundException otherwise. Dictionary.Add also throws if the segment list holds a
        /// value twice.
        /// </summary>
        private Control CreateBusinessProcessDropDown(bool isLocked)
        {
            var selectedBusinessProcess = SharedApplicationPackageBasic.MetaData.ApplicationMetaData["ProcessBusinessSegment"];
            var businessProcessList = ApplicationMetaDataListValues.ProcessBusinessSegmentList.ProcessBusinessSegment;

            var items = new Dictionary<object, string>();
            foreach (var businessProcessValue in businessProcessList)
            {
                items.Add(businessProcessValue, businessProcessValue);
            }

            var typeControl = new TypeControl();
            typeControl.Bind
            (
                typeof(Enum),
                items,
                (val, script) =>
                {
                    // Choosing "Not selected" stores an empty string instead of the label text.
                    if (val.ToString() == "Not selected")
                    {
                        SharedApplicationPackageBasic.MetaData.ApplicationMetaData["ProcessBusinessSegment"] = string.Empty;
                    }
                    else
                    {
                        SharedApplicationPackageBasic.MetaData.ApplicationMetaData["ProcessBusinessSegment"] = val as string;
                    }
                },
                false
            );
            // An empty stored value, "Not selected", or a value no longer in the list all show as
            // "Not selected". For example, a stored segment that was dropped from the list falls
            // back to it.
            if (string.IsNullOrEmpty(selectedBusinessProcess)
                || selectedBusinessProcess == "Not selected"
                || !businessProcessList.Contains(selectedBusinessProcess))
            {
                typeControl.SetValue("Not selected", false);
            }
            else
            {
                typeControl.SetValue(selectedBusinessProcess, true);
            }

            ((EnumControl)typeControl.Controls[0]).SelectedValueChanged += ApplicationPackageMetaDataForm_SelectedIndexChanged;

            typeControl.Enabled = !isLocked;
            return typeControl;
        }

        /// <summary>
        /// The control is kept in a property so later segment changes can rebind the same instance
        /// already placed in the grid.
        /// </summary>
        private Control CreateCustomerProcessDropDown(bool isLocked)
        {
            CustomerProcessControl = new TypeControl();

            UpdateCustomerProcessDropDown();

            CustomerProcessControl.Enabled = !isLocked;
            return CustomerProcessControl;
        }

        /// <summary>
        /// Relies on CustomerProcessControl having been created by the CustomerProcess row; the
        /// null check only covers a missing package.
        /// </summary>
        private void ApplicationPackageMetaDataForm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SharedApplicationPackageBasic == null)
            {
                return;
            }

            UpdateCustomerProcessDropDown();
        }

        /// <summary>
        /// Needs both "ProcessBusinessSegment" and "CustomerProcess" keys in the live dictionary,
        /// since the indexer throws on a missing key. The options are rebuilt from the currently
        /// stored segment each time.
        /// </summary>
        private void UpdateCustomerProcessDropDown()
        {
            var businessProcessList = MetaDataService.SelectBusinessSegmentList(SharedApplicationPackageBasic.MetaData.ApplicationMetaData["ProcessBusinessSegment"]);

            var selectedCustomerProcess = SharedApplicationPackageBasic.MetaData.ApplicationMetaData["CustomerProcess"];

            // "Not selected" is always the first option. Dictionary.Add throws ArgumentException
            // if the service list repeats a value or itself contains "Not selected".
            var items = new Dictionary<object, string>
            {
                { "Not selected", "Not selected" }
            };
            foreach (var businessProcessValue in businessProcessList)
            {
                items.Add(businessProcessValue, businessProcessValue);
            }

            CustomerProcessControl.Bind
            (
                typeof(Enum),
                items,
                (val, script) =>
                {
                    if (val.ToString() == "Not selected")
                    {
                        SharedApplicationPackageBasic.MetaData.ApplicationMetaData["CustomerProcess"] = string.Empty;
                    }
                    else
                    {
                        SharedApplicationPackageBasic.MetaData.ApplicationMetaData["CustomerProcess"] = val as string;
                    }
                },
                false
            );
            // After a segment change, a stored customer process that is absent from the new
            // segment's list shows as "Not selected". For example, switching to a segment whose
            // list lacks "X" hides a stored "X".
            if (string.IsNullOrEmpty(selectedCustomerProcess)
                || !businessProcessList.Contains(selectedCustomerProcess)
                || selectedCustomerProcess == "Not selected")
            {
                CustomerProcessControl.SetValue("Not selected", false);
            }
            else
            {
                CustomerProcessControl.SetValue(selectedCustomerProcess, false);
            }
        }

        /// <summary>
        /// Runs when the form first loads. The picker receives the package's color index only when
        /// a package exists.
        /// </summary>
        private async void ApplicationPackageMetaDataForm_Load(object sender, EventArgs e)
        {
            Bind();
            if (SharedApplicationPackageBasic != null)
            {
                await this.iconAndBackgroundControl.Bind(SharedApplicationPackageBasic.BackgroundColorIndex);
            }
        }

        /// <summary>
        /// Repeats the icon binding that Init also sets up. Clearing first avoids the
        /// duplicate-binding exception whichever of the two runs later.
        /// </summary>
        private void Bind()
        {
            if (SharedApplicationPackageBasic == null)
            {
                return;
            }

            iconAndBackgroundControl.DataBindings.Clear();
            iconAndBackgroundControl.DataBindings.Add("IconStringName", SharedApplicationPackageBasic, "ImageString");
            iconAndBackgroundControl.IconChanged += (object sender, EventArgs args) =>
            {
                SharedApplicationPackageBasic.ImageString = iconAndBackgroundControl.IconStringName;
            };
        }

        /// <summary>
        /// A failed reload is reported in a message box and swallowed, so Init carries on with
        /// whatever theme BrandingPresenter still holds.
        /// </summary>
        private async Task ReloadActiveTheme()
        {
            try
            {
                await BrandingPresenter.ReloadActiveTheme();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Reload active theme exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Messages about other packages are ignored by comparing identifiers. A match updates both
        /// the header label and the local package name.
        /// </summary>
        public void MessageReceived(SharedApplicationPackageBasic messageObject, MessageChangeType messageChangeType)
        {
            if (SharedApplicationPackageBasic != null && messageObject.Identifier == SharedApplicationPackageBasic.Identifier)
            {
                applicationPackageNameLabel.Text = messageObject.Name;
                SharedApplicationPackageBasic.Name = messageObject.Name;
            }
        }
    }
}
