/*
 * Refills a combo box with web service methods from a wrapper and reselects the method stored in
 * the task config, falling back to the placeholder. Each reload also clears the given tree grid's
 * nodes.
 */
using System.Linq;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes
{
    class WsMethodComboBox : WsComboBox
    {
        public WsMethod SelectedMethod => SelectedItem as WsMethod;

        public void Reload(WsTreeGrid wsTreeGrid, WsWrapper wsWrapper, MaximoGenericTaskConfig taskConfig)
        {
            Items.Clear();
            wsTreeGrid.Nodes.Clear();

            wsWrapper?.GetWsMethods().ForEach(p => Items.Add(p));

            if (taskConfig.ServiceMethod == null)
            {
                SetListNotSelected();
                return;
            }

            // Matching is by name, because the stored method object may not be the same instance
            // the wrapper returns.
            var tempMethod = Items.OfType<WsMethod>().FirstOrDefault(p => p.Name == taskConfig.ServiceMethod.Name);
            // With a wrapper loaded but no method of that name, the stored method is removed from
            // the config and the placeholder is shown.
            if (wsWrapper != null && tempMethod == null)
            {
                taskConfig.ServiceMethod = null;
                SetListNotSelected();
                return;
            }

            // Without a wrapper, the stored method is added alone; otherwise it replaces its name
            // match, so the selected item is the config's own instance.
            if (tempMethod == null)
                Items.Add(taskConfig.ServiceMethod);
            else
                Items[Items.IndexOf(tempMethod)] = taskConfig.ServiceMethod;
            SelectedItem = taskConfig.ServiceMethod;
        }
    }
}
