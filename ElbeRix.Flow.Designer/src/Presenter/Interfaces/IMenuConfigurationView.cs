/*
 * Contract for a menu configuration view: binds a configuration with its languages, refreshes it
 * with an optional title rebind, binds workflow items, toggles the items control and asks yes/no
 * questions.
 */
#region

using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Designer.Model;
using System.Collections.Generic;

#endregion

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    public interface IMenuConfigurationView
    {
        void BindConfiguration(SharedFlowMenuConfiguration sharedFlowMenuConfiguration, IEnumerable<SharedLanguage> languages);

        void UpdateView(SharedFlowMenuConfiguration sharedFlowMenuConfiguration, bool bindTitle);

        void BindWorkflowItems(MenuContentModel model);

        void DisableItemsControl();

        void EnableItemsControl();

        /// <summary>
        /// Returns the answer as a bool.
        /// </summary>
        bool ShowYesNo(string message, string caption);
    }
}
