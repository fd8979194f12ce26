/*
 * Fills a swimlane's role model from checked role names and server role domains and binds it to
 * the view on load. Afterwards it reads or updates the ticked roles through that same model
 * instance.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Client.Admin;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Should keep track of how roles were ticked and display corresponding data.
    /// </summary>
    public class SwimlaneConfigPresenter : ISwimlaneConfigPresenter
    {
        private readonly ISwimlaneConfigView view;
        private readonly SwimlaneConfigModel model;

        public SwimlaneConfigPresenter(ISwimlaneConfigView view, IAdminSession adminSession)
        {
            this.view = view;
            model = new SwimlaneConfigModel(adminSession);
        }

        public void OnLoad(IEnumerable<string> roles,
            List<SharedRoleDomain> sharedRoleDomains)
        {
            model.ReloadCheckedRoles(roles);
            model.ReloadServerRoles(sharedRoleDomains);
            // Binding comes after both reloads so the view receives a model that already holds the
            // checked names and server roles.
            view.BindModel(model);
        }

        public IEnumerable<string> GetSelectedRoles()
        {
            return model.CheckedNames;
        }

        public void ReloadCheckedRoles(IEnumerable<string> roles)
        {
            model.ReloadCheckedRoles(roles);
        }

        public void SetSelectedRoles(IEnumerable<SharedRole> selectedRoles)
        {
            model.SetSelectedRoles(selectedRoles);
        }
    }
}
