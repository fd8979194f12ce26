/*
 * Shows a vertical list of admin section buttons and reports which section the user picked. Each
 * click resets every button to its normal icon and shared design, highlights the clicked one with
 * the active design and icon, and raises NewAdminTask with the matching AdminTask. The control
 * registers with the session handler, gets its presenter through ProvideSession, and on Load asks
 * that presenter whether the Devices and Branding buttons should be visible. A notification from
 * the shared license-violation checker toggles a warning marker on the License button.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Controls.Designable;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Services;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    /// <summary>
    /// Container for the popup menu buttons from where different admin sub-menus are activated
    /// </summary>
    public class AdminMenu : UserControl, ISessionDependentObject
    {
        /// <summary>
        /// Assigned only in ProvideSession and used by AdminMenu_Load, so a session must be
        /// provided before the control loads.
        /// </summary>
        private IBasicAdminPresenter _presenter;

        /// <summary>
        /// Carries the chosen section. It is raised only from SetButtonAction, and never while
        /// loading is true.
        /// </summary>
        public event EventHandler<AdminTaskEventArgs> NewAdminTask;

        /// <summary>
        /// Restores every button to its normal icon and the shared design. It is a delegate because
        /// most buttons are locals of the constructor.
        /// </summary>
        private readonly Action Reset;
        /// <summary>
        /// Kept as fields, unlike the other buttons, because AdminMenu_Load and
        /// OnLicenseViolationsChecked change them after construction.
        /// </summary>
        private readonly MenuButton btnDevices;
        private readonly MenuButton btnBranding;
        private readonly MenuButton btnLicenses;
        /// <summary>
        /// Highlight design given to the clicked button.
        /// </summary>
        private readonly ControlDesign activeDesign;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Holds the loading state of the AdminMenu control since the AdminMenu_Load method is run async
        /// and the user can open another task in the right panel while still loading and then the AdminMenu
        /// is unloaded in and another view opened, and the desired result is to leave the opened view in
        /// centre panel, not loading the menu again
        /// </summary>
        internal bool loading;
        
        public AdminMenu()
        {
            SessionHandler.Current.RegisterSessionDependentObject(this);
            
            InitializeComponent();
            
            // Subscribes to a shared singleton, so through this lambda the checker holds a
            // reference to this control.
            LicenseViolationsCheckerService.Instance.LicenseViolationsChecked += (sender, list) => OnLicenseViolationsChecked(list);

            // TopDown stacks the buttons vertically in the order they are added below.
            flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            
            // Normal design shared by all buttons; TransparentColor takes the control's
            // background.
            var design = new ControlDesign {
                Font = new Font("Segoe UI", 10),
                ForeColor = Color.Black,
                TransparentColor = BackColor
            };

            // activeDesign is a separate object, so setting its ForeColor changes only the
            // highlighted button.
            activeDesign = new ControlDesign {
                Font = new Font("Segoe UI", 10),
                ForeColor = Color.Black,
                TransparentColor = BackColor
            };
            activeDesign.ForeColor = Color.FromArgb(0, 170, 229);

            // Width is the control's width at this point; OnResize keeps the buttons matched
            // afterwards.
            var btnUsers = new MenuButton { Text = "Users", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnRoles = new MenuButton { Text = "Roles", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnSystems = new MenuButton { Text = "Connectors", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnProperties = new MenuButton { Text = "Properties", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnLanguages = new MenuButton { Text = "Languages", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnEvents = new MenuButton { Text = "System Events", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnAdSync = new MenuButton { Text = "Active Directory Sync", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            btnLicenses = new MenuButton { Text = "License", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            // The External Providers button starts hidden.
            var btnExternalProviders = new MenuButton { Text = "External Providers", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40, Visible = false };
            // Devices and Branding visibility is decided later in AdminMenu_Load.
            btnDevices = new MenuButton { Text = "Devices", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            btnBranding = new MenuButton { Text = "Branding", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnExternalAuthentication = new MenuButton { Text = "OpenID Connect", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };
            var btnReports = new MenuButton { Text = "Reports", Design = design, Width = Width, Anchor = AnchorStyles.Left, Height = 40 };

            Reset = () =>
            {
                // Each call creates new image objects for every button.
                btnUsers.Image = new MultiScaleImage("icon-users", 16).GetImage();
                btnUsers.Design = design;
                btnRoles.Image = new MultiScaleImage("icon-roles", 16).GetImage();
                btnRoles.Design = design;
                btnSystems.Image = new MultiScaleImage("icon-systems", 16).GetImage();
                btnSystems.Design = design;
                btnProperties.Image = new MultiScaleImage("icon-properties", 16).GetImage();
                btnProperties.Design = design;
                btnLanguages.Image = new MultiScaleImage("icon-languages", 16).GetImage();
                btnLanguages .Design = design;
                btnEvents.Image = new MultiScaleImage("icon-system-events", 16).GetImage();
                btnEvents.Design = design;
                btnAdSync.Image = new MultiScaleImage("icon-import-users", 16).GetImage();
                btnAdSync.Design = design;
                btnLicenses.Image = new MultiScaleImage("icon-license", 16).GetImage();
                btnLicenses.Design = design;
                btnExternalProviders.Image = new MultiScaleImage("icon-license", 16).GetImage();
                btnExternalProviders.Design = design;
                btnBranding.Image = new MultiScaleImage("icon-branding", 16).GetImage();
                btnBranding.Design = design;
                btnDevices.Image = new MultiScaleImage("icon-device", 16).GetImage();
                btnDevices.Design = design;
                btnExternalAuthentication.Image = new MultiScaleImage("icon-openid", 16).GetImage();
                btnExternalAuthentication.Design = design;
                btnReports.Image = new MultiScaleImage("icon-reports", 16).GetImage();
                btnReports.Design = design;
            };
            // Gives every button its normal icon before first display.
            Reset();

            // Every handler passes its button, the name of its active icon and its section to
            // SetButtonAction.
            btnUsers.Click += (s, e) =>
            {
                SetButtonAction(btnUsers, "icon-users-active", AdminTask.Users);
            };
            btnRoles.Click += (s, e) =>
            {
                SetButtonAction(btnRoles, "icon-roles-active", AdminTask.Roles);
            };
            btnSystems.Click += (s, e) =>
            {
                SetButtonAction(btnSystems, "icon-systems-active", AdminTask.Systems);
            };
            btnProperties.Click += (s, e) =>
            {
                SetButtonAction(btnProperties, "icon-properties-active", AdminTask.Properties);
            };
            btnLanguages.Click += (s, e) =>
            {
                SetButtonAction(btnLanguages, "icon-languages-active", AdminTask.Languages);
            };
            btnEvents.Click += (s, e) =>
            {
                SetButtonAction(btnEvents, "icon-system-events-active", AdminTask.Events);
            };
            btnAdSync.Click += (s, e) =>
            {
                SetButtonAction(btnAdSync, "icon-import-users-active", AdminTask.AdSync);
            };
            btnExternalProviders.Click += (s, e) =>
            {
                SetButtonAction(btnExternalProviders, "icon-import-users-active", AdminTask.ExternalProviders);
            };
            btnBranding.Click += (s, e) =>
            {
                SetButtonAction(btnBranding, "icon-branding-active", AdminTask.Branding);
            };
            btnLicenses.Click += (s, e) =>
            {
                SetButtonAction(btnLicenses, "icon-license-active", AdminTask.Licenses);
            };
            btnDevices.Click += (s, e) =>
            {
                SetButtonAction(btnDevices, "icon-device-active", AdminTask.Devices);
            };
            btnExternalAuthentication.Click += (s, e) =>
            {
                SetButtonAction(btnExternalAuthentication, "icon-openid-active", AdminTask.ExternalAuthentication);
            };
            btnReports.Click += (s, e) =>
            {
                SetButtonAction(btnReports, "icon-reports-active", AdminTask.Reports);
            };

            // The add order sets the top-to-bottom order, which differs from the AdminTask member
            // order around Devices, External Providers and Branding.
            flowLayoutPanel.Controls.Add(btnUsers);
            flowLayoutPanel.Controls.Add(btnRoles);
            flowLayoutPanel.Controls.Add(btnSystems);
            flowLayoutPanel.Controls.Add(btnProperties);
            flowLayoutPanel.Controls.Add(btnLanguages);
            flowLayoutPanel.Controls.Add(btnEvents);
            flowLayoutPanel.Controls.Add(btnAdSync);
            flowLayoutPanel.Controls.Add(btnLicenses);
            flowLayoutPanel.Controls.Add(btnExternalProviders);
            flowLayoutPanel.Controls.Add(btnDevices);
            flowLayoutPanel.Controls.Add(btnBranding);
            flowLayoutPanel.Controls.Add(btnExternalAuthentication);
            flowLayoutPanel.Controls.Add(btnReports);
        }

        /// <summary>
        /// Reset runs before highlighting, so only the clicked button looks active. Clicks while
        /// loading is true leave the buttons and listeners untouched.
        /// </summary>
        private void SetButtonAction(MenuButton btn, string icon, AdminTask task)
        {
            if (loading)
                return;

            Reset();
            btn.Design = activeDesign;
            btn.Image = new MultiScaleImage(icon, 16).GetImage();
            NewAdminTask?.Invoke(this, new AdminTaskEventArgs { Task = task });
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The cast holds because the constructor adds only MenuButtons to the panel.
            foreach (MenuButton c in flowLayoutPanel.Controls)
                c.Width = Width;
        }

        public void ProvideSession(IAdminSession adminSession)
        {
            // Creates a new presenter for each session provided.
            _presenter = new BasicAdminPresenter(adminSession);
        }

        public void SessionEnded(bool hard)
        {
            // Un-highlights all buttons; the hard flag makes no difference here.
            Reset();
        }

        public bool TryUnloadSessionDependencies()
        {
            // Never blocks unloading.
            return true;
        }

        /// <summary>
        /// Runs as an async void Load handler. Devices visibility comes straight from the
        /// presenter. Branding shows only when the deserialized license rights allow branding, so
        /// null rights or any exception from that lookup hide the button.
        /// </summary>
        private async void AdminMenu_Load(object sender, EventArgs e)
        {
            if (btnDevices != null)
                    btnDevices.Visible = await _presenter.ShowDeviceManagementAsync();

            if (btnBranding != null) {
                try
                {
                    var licenseInfo = await _presenter.ShowBranding();
                    btnBranding.Visible = AdminContentLicensing.GetServerUsageRights(licenseInfo)?.AllowBranding ?? false;
                }
                catch {
                    btnBranding.Visible = false;
                }
            }
        }

        private void OnLicenseViolationsChecked(System.Collections.Generic.IEnumerable<ElbeRix.Flow.Communication.DC.Environment.SharedLicenseViolation> list)
        {
            // Shows the warning marker while any violation is reported and clears it when the list
            // is empty.
            btnLicenses.ShowWarning = list.Any();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(227, 150);
            this.flowLayoutPanel.TabIndex = 0;
            // 
            // AdminMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "AdminMenu";
            this.Size = new System.Drawing.Size(227, 150);
            this.Load += new System.EventHandler(this.AdminMenu_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Section chosen in the menu; the member order differs from the button order.
        /// </summary>
        public enum AdminTask
        {
            Users,
            Roles,
            Systems,
            Properties,
            Languages,
            Events,
            AdSync,
            Licenses,
            Devices,
            ExternalProviders,
            Branding,
            ExternalAuthentication,
            Reports
        }
    }

    /// <summary>
    /// Payload of NewAdminTask; a plain class that does not derive from EventArgs.
    /// </summary>
    public class AdminTaskEventArgs
    {
        public AdminMenu.AdminTask Task { get; set; }
    }
}
