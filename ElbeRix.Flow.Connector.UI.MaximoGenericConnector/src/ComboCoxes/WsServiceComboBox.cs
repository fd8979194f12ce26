/*
 * Fills a combo box with sorted service names from the shared MaximoCurrent instance. It then
 * selects the name stored in the task config, or the placeholder when none is stored.
 */
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes
{
    class WsServiceComboBox : WsComboBox
    {
        /// <summary>
        /// Yields null for the placeholder or any item that is not a string.
        /// </summary>
        public string SelectedService => SelectedItem is string serviceName && serviceName != ListNotSelected ? serviceName : null;
        
        public void Reload(MaximoGenericTaskConfig taskConfig)
        {
            Items.Clear();

            if (MaximoCurrent.Instance.IsLoad)
            {
                  // Sorts the shared list itself, not a copy.
                  MaximoCurrent.Instance.AllServices .Sort();
                  MaximoCurrent.Instance.AllServices.ForEach(p => Items.Add(p));
            }

            if (taskConfig.ServiceName == null)
            {
                SetListNotSelected();
                return;
            }

            // When services are loaded but the stored name is not among them, nothing is selected
            // and the config is left unchanged.
            if (MaximoCurrent.Instance.IsLoad && !Items.Contains(taskConfig.ServiceName))
            {
                return;
            }


            // If services are not loaded, the stored name is added on its own so it can still be
            // shown.
            if (!Items.Contains(taskConfig.ServiceName))
                Items.Add(taskConfig.ServiceName);
            SelectedItem = taskConfig.ServiceName;
        }
    }
}
