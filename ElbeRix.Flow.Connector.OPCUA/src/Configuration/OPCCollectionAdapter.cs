/*
 * Presents a wrapped collection of OPC configuration objects as a collapsible property-grid node
 * with one row per element, each row offering an edit button and a delete button. Both row actions
 * go to callbacks passed to the constructor, which wraps each one so that Refresh runs right after
 * the caller's handler. Rows are built anew each time AllItems is enumerated, so a row holds
 * nothing beyond the element it points at and its two callbacks.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    class OPCCollectionAdapter<TCollection, TWrappedType, TOPCType> : PropertyGridAdapter where TCollection : WrappedCollection<TWrappedType, TOPCType> where TWrappedType : WrappedOPCType<TOPCType>
    {
        private readonly TCollection configs;
        private readonly Action<TWrappedType> itemEditRequested;
        private readonly Action<TWrappedType> itemDeleted;

        public OPCCollectionAdapter(TCollection configs, Action<TWrappedType> itemEditRequested, Action<TWrappedType> itemDeleted)
        {
            this.configs = configs;
            // The caller's callback runs first, so it must already have removed or changed the
            // element before Refresh runs.
            this.itemDeleted = (item) =>
            {
                itemDeleted(item);
                Refresh();
            };
            this.itemEditRequested = (item) =>
            {
                itemEditRequested(item);
                Refresh();
            };
            this.IsExpanded = false;
        }

        /// <summary>
        /// Projected lazily, so each enumeration builds fresh rows from whatever the collection
        /// holds at that moment.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => configs.Select(p => new AdapterItem(p, itemEditRequested, itemDeleted));

        public void Refresh()
        {
            // Setting false and then true makes CanExpand change even though it ends up true;
            // assigning true alone would leave its value unchanged.
            this.CanExpand = false;
            this.CanExpand = true;
        }

        public class AdapterItem : PropertyGridItem
        {
            private readonly TWrappedType wrapped;
            private readonly Action<TWrappedType> editItemRequested;
            private readonly Action<TWrappedType> itemDeleted;

            public AdapterItem(TWrappedType transportConfigurationWrapper, Action<TWrappedType> editItemRequested, Action<TWrappedType> itemDeleted)
            {
                this.wrapped = transportConfigurationWrapper;
                this.editItemRequested = editItemRequested;
                this.itemDeleted = itemDeleted;
            }

            public override string Name => wrapped.ToString();
            
            public override Control CreateControl()
            {
                var rowPanel = UISupport.GetRowPanel();
                var editButton = UISupport.GetEditButton();
                editButton.Text = "DELETE";
                var label = UISupport.GetLeftLabel(editButton);
                // The control named editButton carries the DELETE text and performs the deletion,
                // while the button created below it requests editing. The dialog's default button
                // is No, so pressing Enter cancels; only an explicit Yes reaches the delete
                // callback.
                editButton.Click += (sender, args) =>
                {
                    if (DialogResult.No == MessageBox.Show($"Are you sure you want to delete '{wrapped.ToString()}'?", "Confirm deletion", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                        return;
                    itemDeleted(wrapped);
                };

                var button = UISupport.GetEditButton();
                button.Click += (sender, args) =>
                {
                    editItemRequested(wrapped);
                };
                rowPanel.Controls.Add(label);
                rowPanel.Controls.Add(button);
                rowPanel.Controls.Add(editButton);
                return rowPanel;
            }
        }
    }
}
