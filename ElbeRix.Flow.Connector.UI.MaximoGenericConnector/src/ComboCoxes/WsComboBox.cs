/*
 * Base for combo boxes that can show a placeholder entry when nothing is chosen. Subclasses add
 * and select it, and callers can remove it.
 */
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.ComboCoxes
{
    abstract class WsComboBox : ComboBox
    {
        protected const string ListNotSelected = "<select>";

        public void RemoveListNotSelected()
        {
            if (Items.Contains(ListNotSelected))
                Items.Remove(ListNotSelected);
        }

        /// <summary>
        /// Adds the placeholder only if it is absent, so repeated calls never duplicate it.
        /// </summary>
        protected void SetListNotSelected()
        {
            if (!Items.Contains(ListNotSelected))
                Items.Add(ListNotSelected);
            SelectedItem = ListNotSelected;
        }
    }
}
