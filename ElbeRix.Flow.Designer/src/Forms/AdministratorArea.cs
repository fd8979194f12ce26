/*
 * Lists the entities of the admin section picked in the menu and hands the selected one to the
 * details panel. The menu's NewAdminTask runs ShowTask, which clears the list and the details and
 * fills the list through LoadEntries. LoadEntries also sets the createNew factory, which decides
 * whether New is shown and builds the blank entity it opens. Selecting an item or clicking New
 * goes through ShowDetails, which cancels the token of the previous details load. A save in the
 * details panel reloads the current section, and double-clicking an event configuration raises
 * OpenWorkflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Designer.Controls.Admin;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;

using ElbeRix.Flow.Designer.Presenter.Helpers;
namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// The environment administration: the admin menu on the left, the entities of the chosen
    /// section in the middle (with "New" where new ones can be made) and the details of the
    /// selected entity on the right. Double-clicking a system event opens its workflow.
    /// </summary>
    public class AdministratorArea : UserControl
    {
        private readonly AdminMenu adminMenu = new AdminMenu { Dock = DockStyle.Left, Width = 210 };
        private readonly ListBox contentList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Button newButton = new Button { Text = "New", Dock = DockStyle.Top, Height = 28 };
        private readonly AdminDetails adminDetails = new AdminDetails { Dock = DockStyle.Fill };
        /// <summary>
        /// Kept so that DetailsUpdated can reload the same section after a save.
        /// </summary>
        private AdminMenu.AdminTask currentTask;
        /// <summary>
        /// Set by LoadEntries only for sections whose entities can be created; while it is null,
        /// New is hidden and clicking it does nothing.
        /// </summary>
        private Func<object> createNew;
        /// <summary>
        /// Replaced on every ShowDetails call, so only the most recent HandleDetails call holds an
        /// uncancelled token.
        /// </summary>
        private CancellationTokenSource detailsLoading = new CancellationTokenSource();

        public AdministratorArea()
        {
            var contentPanel = new Panel { Dock = DockStyle.Left, Width = 300 };
            contentPanel.Controls.Add(contentList);
            contentPanel.Controls.Add(newButton);
            // Docking is laid out from the last-added control back to the first. The menu and the
            // content panel therefore claim the left edge first, and the Fill details panel takes
            // what is left; the same order puts the list below the New button.
            Controls.Add(adminDetails);
            Controls.Add(contentPanel);
            Controls.Add(adminMenu);
            adminMenu.NewAdminTask += async (s, e) => await ShowTask(e.Task);
            // No selection, or an item that is not an Entry, passes null, which ShowDetails
            // ignores.
            contentList.SelectedIndexChanged += async (s, e) => await ShowDetails(contentList.SelectedItem is Entry entry ? entry.Value : null);
            contentList.DoubleClick += async (s, e) => await OpenEventWorkflow();
            newButton.Click += async (s, e) => { if (createNew != null) await ShowDetails(createNew()); };
            // Reloads the list so that it reflects what the details panel just saved.
            adminDetails.DetailsUpdated += async (s, e) => await ShowTask(currentTask);
        }

        /// <summary>Raised to open a workflow version in the applications area.</summary>
        public event EventHandler<OpenObjectEventArgs> OpenWorkflow;

        private static IBasicAdminPresenter NewPresenter() => new BasicAdminPresenter(SessionHandler.Current.AdminSession);

        private async Task ShowTask(AdminMenu.AdminTask task)
        {
            // Awaited before Clear, so the details panel still holds the current entity when its
            // changes are checked.
            await adminDetails.CheckChanges();
            currentTask = task;
            adminDetails.Clear();
            contentList.Items.Clear();
            // Reset here because only LoadEntries sets it again. Sections without a case that
            // assigns it, such as Devices or Reports, keep New hidden.
            createNew = null;
            var presenter = NewPresenter();
            IEnumerable<Entry> entries;
            try
            {
                entries = await LoadEntries(task, presenter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unable to load", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Set only after LoadEntries has run, because that is where createNew is assigned.
            newButton.Visible = createNew != null;
            contentList.Items.AddRange(entries.Cast<object>().ToArray());
        }

        private async Task<IEnumerable<Entry>> LoadEntries(AdminMenu.AdminTask task, IBasicAdminPresenter presenter)
        {
            switch (task)
            {
                case AdminMenu.AdminTask.Users:
                    createNew = () => new SharedUserProfile();
                    // The login is shown, with the full name in brackets when there is one. For
                    // example, login "admin" with full name "Main Admin" gives "admin (Main
                    // Admin)", and an empty full name gives just "admin".
                    return (await presenter.GetUserProfilesAsync()).Select(u => new Entry(u.Login + (string.IsNullOrEmpty(u.FullName) ? "" : " (" + u.FullName + ")"), u));
                case AdminMenu.AdminTask.Roles:
                    createNew = () => new SharedRoleTree();
                    return (await presenter.GetRoleTreesAsync()).Select(r => new Entry(r.DisplayName ?? r.Name, r));
                case AdminMenu.AdminTask.Systems:
                    createNew = () => new SharedConnectorConfiguration { Configuration = new Dictionary<string, string>() };
                    return (await presenter.GetConnectorConfigurationsAsync()).Select(c => new Entry(c.Name, c));
                case AdminMenu.AdminTask.Properties:
                    createNew = () => new SharedCustomProperty();
                    return (await presenter.GetCustomPropertiesAsync()).Select(p => new Entry(p.Name, p));
                case AdminMenu.AdminTask.Languages:
                    createNew = () => new SharedLanguage();
                    return (await presenter.GetLanguagesAsync()).Select(l => new Entry(l.Name + " (" + l.Code + ")", l));
                case AdminMenu.AdminTask.Events:
                    createNew = () => new SharedEventConfiguration();
                    return (await presenter.GetEventConfigurations()).Select(c => new Entry(c.EventName, c));
                case AdminMenu.AdminTask.AdSync:
                    // Both configurations are fetched one after the other, and a null result is
                    // dropped. The list can therefore have zero, one or two entries.
                    return new[] { new Entry("Active Directory (LDAP)", await presenter.GetAdLdapConfig()), new Entry("Azure Active Directory", await presenter.GetAdAzureConfig()) }.Where(e => e.Value != null);
                case AdminMenu.AdminTask.Licenses:
                    // The entry holds a new DesignerLicenseCustomer and nothing is fetched here;
                    // the details panel gets that object.
                    return new[] { new Entry("License", new DesignerLicenseCustomer()) };
                case AdminMenu.AdminTask.Devices:
                    // Devices without a name are listed by their device identifier.
                    return (await presenter.GetDevicesAsync()).Select(d => new Entry(d.Name ?? d.DeviceId, d));
                case AdminMenu.AdminTask.ExternalProviders:
                    createNew = () => new SharedExternalProvider();
                    return (await presenter.GetExternalProvidersAsync()).Select(p => new Entry(p.Name, p));
                case AdminMenu.AdminTask.Branding:
                    createNew = () => new SharedTheme();
                    // Themes come from a BrandingPresenter rather than the session presenter
                    // passed in.
                    return (await new BrandingPresenter().GetThemes()).Select(t => new Entry(t.Name, t));
                case AdminMenu.AdminTask.ExternalAuthentication:
                    var openId = await presenter.GetOpenIdConfigurationAsync();
                    // Zero or one entry, depending on whether a configuration exists.
                    return openId == null ? Enumerable.Empty<Entry>() : new[] { new Entry("OpenID Connect", openId) };
                case AdminMenu.AdminTask.Reports:
                    return new[] { new Entry("Connectors", new DesignerConnectorReport("Connectors")), new Entry("Connectors per user", new DesignerConnectorPerUserReport("Connectors per user")) };
                // Sections without a case show an empty list with New hidden.
                default:
                    return Enumerable.Empty<Entry>();
            }
        }

        private async Task ShowDetails(object data)
        {
            // Nothing is selected, so the details panel is left as it is.
            if (data == null)
                return;
            await adminDetails.CheckChanges();
            // The previous load's source is cancelled before a new one is made, so a slower
            // earlier load can see that it has been replaced.
            detailsLoading.Cancel();
            detailsLoading = new CancellationTokenSource();
            await adminDetails.HandleDetails(data, detailsLoading.Token);
        }

        private async Task OpenEventWorkflow()
        {
            // Acts only on an event configuration that has a workflow version attached, meaning
            // its identifier is not Guid.Empty.
            if (!(contentList.SelectedItem is Entry entry) || !(entry.Value is SharedEventConfiguration configuration) || configuration.WorkflowVersionIdentifier == Guid.Empty)
                return;
            var session = SessionHandler.Current.AdminSession.WorkflowAdminSession;
            var serverObject = await session.GetServerObjectFromVersionIdentifier(configuration.WorkflowVersionIdentifier, true);
            // When the server returns no object for the version, nothing is opened.
            if (serverObject == null)
                return;
            // The version number is looked up among the object's versions. If it is not found, 0
            // is passed on.
            var version = serverObject.Versions?.FirstOrDefault(v => v.VersionIdentifier == configuration.WorkflowVersionIdentifier);
            // The version data is passed as an unawaited task, so the receiver of OpenWorkflow
            // decides when to wait for it.
            OpenWorkflow?.Invoke(this, new OpenObjectEventArgs(serverObject.Identifier, configuration.WorkflowVersionIdentifier, serverObject.MetaData?.Name,
                version?.VersionNumber ?? 0, NewPresenter().GetVersionDataAsync(configuration.WorkflowVersionIdentifier)));
        }

        /// <summary>A list entry: the text shown and the entity behind it.</summary>
        private class Entry
        {
            public Entry(string text, object value)
            {
                // The ListBox shows ToString, so a null text becomes an empty string rather than a
                // null display value.
                Text = text ?? string.Empty;
                Value = value;
            }

            public string Text { get; }

            public object Value { get; }

            public override string ToString() => Text;
        }
    }
}
