using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    /// <summary>An admin entity shown in the property grid; edits go to a copy until it is saved.</summary>
    public abstract class AdminDetailsEntity<T> : AdminDetailsGridView where T : class
    {
        protected T Entity { get; private set; }

        public void Reload(T entity)
        {
            Entity = DeepClone.Clone(entity);
            amazingPropertyGrid.PropertyGridAdapter = new ReflectingPropertyGridAdapter(Entity) { ReadOnly = IgnoreChanges };
            IsChanged = false;
        }

        /// <summary>A read-only view: nothing to save.</summary>
        protected void MakeReadOnly()
        {
            IgnoreChanges = true;
            ButtonPanel.Visible = false;
        }
    }

    public class AdminDetailsCustomProperty : AdminDetailsEntity<SharedCustomProperty>
    {
        protected override async Task<bool> Save() => await ProgressService.ExecuteWithProgress(Presenter.SaveCustomPropertyAsync(Entity)) == true;
    }

    public class AdminDetailsDevice : AdminDetailsEntity<SharedDevice>
    {
        protected override async Task<bool> Save() => await ProgressService.ExecuteWithProgress(Presenter.SaveDevice(Entity)) == true;
    }

    public class AdminDetailsLanguage : AdminDetailsEntity<SharedLanguage>
    {
        protected override async Task<bool> Save() => await ProgressService.ExecuteWithProgress(Presenter.SaveLanguageAsync(Entity)) == true;
    }

    public class AdminDetailsOpenIdConfiguration : AdminDetailsEntity<SharedUltimateOpenIdConfiguration>
    {
        protected override Task<bool> Save() => ProgressService.ExecuteWithProgress(Presenter.SaveOpenIdConfigurationAsync(Entity));
    }

    public class AdminDetailsAdConfiguration : AdminDetailsEntity<DesignerAdConfiguration>
    {
        protected override Task<bool> Save() => ProgressService.ExecuteWithProgress(Presenter.SaveAdLdapConfigAsync(Entity));
    }

    public class AdminDetailsAzureAdConfiguration : AdminDetailsEntity<DesignerAzureAdConfiguration>
    {
        protected override Task<bool> Save() => ProgressService.ExecuteWithProgress(Presenter.SaveAdAzureConfigAsync(Entity));
    }

    /// <summary>The license of a demo installation, read-only.</summary>
    public class AdminDetailsLicenseDemo : AdminDetailsEntity<DesignerLicenseDemo>
    {
        public AdminDetailsLicenseDemo() => MakeReadOnly();
    }

    /// <summary>The installation's license, read from the server when shown; read-only.</summary>
    public class AdminDetailsLicenseCustomer : AdminDetailsEntity<SharedLicenseInfo>
    {
        public AdminDetailsLicenseCustomer() => MakeReadOnly();

        protected override async void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            var info = await ProgressService.ExecuteWithProgress(Presenter.ShowBranding());
            if (info != null && !IsDisposed)
                Reload(info);
        }
    }

    /// <summary>A branding theme; saved through the branding presenter, which tells the rest of the Studio.</summary>
    public class BrandingThemeDetails : AdminDetailsEntity<SharedTheme>
    {
        private readonly BrandingPresenter brandingPresenter = new BrandingPresenter();

        protected override async Task<bool> Save() => await ProgressService.ExecuteWithProgress(brandingPresenter.SaveTheme(Entity, Entity.Identifier == System.Guid.Empty)) == true;
    }

    /// <summary>A user's profile with its roles, custom properties and connector settings, loaded together and saved together.</summary>
    public class AdminDetailsUserProfile : AdminDetailsEntity<SharedUserProfile>
    {
        private readonly CancellationToken token;
        private IEnumerable<SharedRole> roles = Enumerable.Empty<SharedRole>();
        private List<SharedCustomUserProperty> properties = new List<SharedCustomUserProperty>();
        private List<SharedConnectorUserSettings> connectorSettings = new List<SharedConnectorUserSettings>();

        public AdminDetailsUserProfile(CancellationToken token)
        {
            this.token = token;
        }

        public new async Task Reload(SharedUserProfile user)
        {
            if (!string.IsNullOrEmpty(user.Login))
            {
                roles = await Presenter.GetUserRolesAsync(user.Login) ?? Enumerable.Empty<SharedRole>();
                token.ThrowIfCancellationRequested();
                properties = await Presenter.GetCustomUserPropertiesAsync(user.Login) ?? new List<SharedCustomUserProperty>();
                connectorSettings = await Presenter.GetConnectorUserSettingsAsync(user.Login) ?? new List<SharedConnectorUserSettings>();
                token.ThrowIfCancellationRequested();
            }
            base.Reload(user);
        }

        protected override Task<bool> Save() =>
            ProgressService.ExecuteWithProgress(Presenter.SaveUserProfileAsync(Entity, roles, properties, connectorSettings, null));
    }

    /// <summary>A report: its filters, each edited in the grid; reports have nothing to save.</summary>
    public class AdminDetailsReport : AdminDetailsGridView
    {
        public AdminDetailsReport()
        {
            IgnoreChanges = true;
            ButtonPanel.Visible = false;
        }

        public Task Reload(DesignerDetailReport report)
        {
            var filters = report.GetFilters() ?? new List<ReportFilter>();
            amazingPropertyGrid.PropertyGridAdapter = new AdapterCollection { new ReflectingPropertyGridAdapter(report) { ReadOnly = true } };
            foreach (var filter in filters)
                ((AdapterCollection)amazingPropertyGrid.PropertyGridAdapter).Add(new ReflectingPropertyGridAdapter(filter));
            amazingPropertyGrid.RebuildRows();
            return Task.CompletedTask;
        }
    }
}
