/*
 * Gives the designer one entry point for menu configurations by passing reload, save and lookup
 * calls straight to the admin session's menu configuration session. That session is read from the
 * admin session once, at construction, and a menu content model is built from the same admin
 * session and exposed alongside it.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Designer.Model
{
    public class MenuConfigurationModel
    {
        private readonly IMenuConfigurationSession _menuSession;

        public MenuContentModel MenuContentModel { get; }

        public MenuConfigurationModel(IAdminSession session)
        {
            _menuSession = session.MenuConfigurationSession;
            MenuContentModel = new MenuContentModel(session);
        }

        public Task<bool> ReloadMenuConfigurations(bool silentFailure)
        {
            return _menuSession.ReloadMenuConfigurations(silentFailure);
        }

        public Task<bool> SaveMenuConfiguration(SharedFlowMenuConfiguration currentMenuConfiguration)
        {
            return _menuSession.SaveConfiguration(currentMenuConfiguration);
        }

        public SharedFlowMenuConfiguration GetMenuConfigurationOrNull(Guid identifier)
        {
            return _menuSession.GetMenuConfigurationOrNull(identifier);
        }
    }
}
