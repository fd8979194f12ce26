/*
 * Hosts one admin detail editor at a time in a bordered panel and swaps it when the selected
 * entity changes. HandleDetails unhooks the previous editor, and GetMainControl picks a new one by
 * the runtime type of the selected object. The new editor is loaded (some loads are awaited and
 * receive the cancellation token) and docked into the panel. Saves in the editor reach the owner
 * through DetailsUpdated, while reverts hide the panel. CheckChanges lets pending edits be saved
 * or reverted before the selection moves on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Designer.Controls.Admin.Details;
using ElbeRix.Flow.Designer.Controls.Branding;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    /// <summary>
    /// Container displaying the detail grid for the selected admin entity.
    /// </summary>
    public class AdminDetails : UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the current editor; HandleDetails clears it before adding, so it contains at most
        /// one AdminDetailsBase.
        /// </summary>
        private System.Windows.Forms.Panel mainPanel;

        public AdminDetails()
        {
            InitializeComponent();
            // The panel stays hidden until HandleDetails receives data.
            Clear();
        }

        /// <summary>
        /// Raised after the hosted editor saves, and when a connector configuration editor asks for
        /// its details to be cleared.
        /// </summary>
        public event EventHandler DetailsUpdated;

        /// <summary>
        /// Prompts only when the editor reports changes and does not ask for them to be ignored.
        /// Yes awaits the save and No reverts in place; with no editor nothing happens.
        /// </summary>
        public async Task CheckChanges()
        {
            var details = mainPanel.Controls.OfType<AdminDetailsBase>().FirstOrDefault();
            if (details != null && details.IsChanged && !details.IgnoreChanges)
            {
                if (MessageBox.Show(this, "Changes have been made, save these?", "Save changes", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    await details.SaveChanges();
                else
                    details.RevertChanges();
            }
        }

        public void Clear()
        {
            mainPanel.Hide();
        }

        public async Task HandleDetails(object data, System.Threading.CancellationToken token)
        {
            // Handlers are removed first so the outgoing editor can no longer hide the panel or
            // raise DetailsUpdated. The outgoing editor is disposed unless the new data is a
            // SharedTheme.
            var oldDetails = mainPanel.Controls.OfType<AdminDetailsBase>().FirstOrDefault();
            if (oldDetails != null)
            {
                oldDetails.ChangesSaved -= ChangedSavedEvent;
                oldDetails.ChangesReverted -= ChangesRevertedEvent;
                if (!(data is SharedTheme))
                    oldDetails.Dispose();
            }
            // Null data loads nothing new and leaves the panel's visibility unchanged.
            if (data != null)
            {
                mainPanel.Visible = true;
                // Emptied before the await, so the old editor is gone while the new one loads.
                mainPanel.Controls.Clear();
                try
                {
                    var control = await GetMainControl(data, token);

                    // If the token was cancelled while loading, the built editor is dropped and
                    // the panel stays empty.
                    if (control != null && !token.IsCancellationRequested)
                    {
                        control.ChangesSaved += ChangedSavedEvent;
                        control.ChangesReverted += ChangesRevertedEvent;
                        control.Dock = DockStyle.Fill;
                        mainPanel.Controls.Add(control);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // Cancellation is swallowed silently by the catch above. Any other load
                    // failure shows its message here, and the panel stays empty.
                    MessageBox.Show(ex.Message, "Unable to load details", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Forwards a save in the hosted editor to listeners of DetailsUpdated.
        /// </summary>
        private void ChangedSavedEvent()
        {
            DetailsUpdated?.Invoke(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// A revert hides the whole panel instead of reloading the editor.
        /// </summary>
        private void ChangesRevertedEvent()
        {
            Clear();
        }
        
        /// <summary>
        /// Chooses the editor by the runtime type of data, loads it and returns it. Unknown types
        /// return null, so HandleDetails shows nothing. Only the user profile and connector editors
        /// receive the token.
        /// </summary>
        private async Task<AdminDetailsBase> GetMainControl(object data, System.Threading.CancellationToken token)
        {
            if (data is SharedTheme brandingTheme)
            {
                var brandingDetails = new BrandingThemeDetails();
                brandingDetails.Reload(brandingTheme);
                return brandingDetails;
            }
            else if (data is SharedRoleTree roleTree)
            {
                var roleGrid = new AdminDetailsRoleTree();
                roleGrid.Reload(roleTree);
                return roleGrid;
            }
            else if (data is SharedUserProfile user)
            {
                var userProfileGrid = new AdminDetailsUserProfile(token);
                await userProfileGrid.Reload(user);
                return userProfileGrid;
            }
            else if (data is SharedCustomProperty customProperty)
            {
                var propertyGrid = new AdminDetailsCustomProperty();
                propertyGrid.Reload(customProperty);
                return propertyGrid;
            }
            else if (data is SharedDevice device)
            {
                var propertyGrid = new AdminDetailsDevice();
                propertyGrid.Reload(device);
                return propertyGrid;
            }
            else if (data is SharedConnectorConfiguration config)
            {
                var connectorGrid = new AdminDetailsConnectorConfiguration(token);
                // Wired before Reload, so the handler is in place even for a request raised while
                // Reload runs. It hides the panel and raises DetailsUpdated with the connector
                // editor as sender.
                connectorGrid.ClearDetails += (sender, args) =>
                {
                    Clear();
                    DetailsUpdated?.Invoke(sender, args);
                };
                await connectorGrid.Reload(config);
                return connectorGrid;
            }
            else if (data is SharedLanguage language)
            {
                var languageGrid = new AdminDetailsLanguage();
                languageGrid.Reload(language);
                return languageGrid;
            }
            else if (data is SharedEventConfiguration eventConfiguration)
            {
                var eventGrid = new AdminDetailsEventConfiguration();
                await eventGrid.Reload(eventConfiguration);
                return eventGrid;
            }
            else if (data is SharedExternalProvider externalProvider)
            {
                var externalProviderGrid = new AdminDetailsExternalProvider();
                externalProviderGrid.Reload(externalProvider);
                return externalProviderGrid;
            }
            else if (data is SharedUltimateOpenIdConfiguration ultimateOpenIdConfiguration)
            {
                var ultimateOpenIdConfigurationGrid = new AdminDetailsOpenIdConfiguration();
                ultimateOpenIdConfigurationGrid.Reload(ultimateOpenIdConfiguration);
                return ultimateOpenIdConfigurationGrid;
            }
            else if (data is DesignerAdConfiguration adConfiguration)
            {
                var adConfigurationGrid = new AdminDetailsAdConfiguration();
                adConfigurationGrid.Reload(adConfiguration);
                return adConfigurationGrid;
            }
            else if (data is DesignerDetailReport designerReport)
            {
                var designerReportGrid = new AdminDetailsReport();
                await designerReportGrid.Reload(designerReport);
                return designerReportGrid;
            }
            else if (data is DesignerAzureAdConfiguration designerAzureAdConfig)
            {
                var azureAdConfigGrid = new AdminDetailsAzureAdConfiguration();
                azureAdConfigGrid.Reload(designerAzureAdConfig);
                return azureAdConfigGrid;
            }
            else if (data is DesignerLicenseCustomer)
            {
                // Built without Reload; the data object only selects this editor.
                return new AdminDetailsLicenseCustomer();
            }
            else if (data is DesignerLicenseDemo licenseDemo)
            {
                var licenseDemoGrid = new AdminDetailsLicenseDemo();
                licenseDemoGrid.Reload(licenseDemo);
                return licenseDemoGrid;
            }
            return null;
        }

        /// <summary>
        /// Disposes the components container when present; the base class disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(429, 422);
            this.mainPanel.TabIndex = 2;
            // 
            // AdminDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AdminDetails";
            this.Size = new System.Drawing.Size(429, 422);
            this.ResumeLayout(false);
        }
    }
}
