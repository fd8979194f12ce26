/*
 * Edits the query side of a CRM task, with a checked list that chooses attributes and an accordion
 * panel that holds the filter and sort editors. Bind loads the attribute list for Query,
 * SingleRecordQuery and PickList, and for the first two also reloads filters and sort order.
 * ReadOparationAttributes writes the selections back by replacing the config's lists rather than
 * appending to them. Checking list items raises AcceptableChanged, so the host can ask
 * IsControlAcceptable again.
 */
using ElbeRix.Controls;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.Sorting;
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    public partial class CrmOperationQueryControl : UserControl
    {
        /// <summary>
        /// Both editors are created once and reused; each Bind reloads them in place.
        /// </summary>
        private readonly CrmFilterListEditor filterList = new CrmFilterListEditor();
        private readonly CrmSortListEditor sortList = new CrmSortListEditor();

        public CrmOperationQueryControl()
        {
            this.InitializeComponent();
            this.attributeCheckedListBox.ItemChecked += this.attributeCheckedListBox_ItemChecked;
        }

        public event EventHandler AcceptableChanged;

        /// <summary>
        /// Attribute selection is always taken; PickList skips filters and sort order, leaving those
        /// config values unchanged.
        /// </summary>
        public void ReadOparationAttributes(CrmTaskConfig taskConfig)
        {
            taskConfig.OparationAttributes = this.attributeCheckedListBox.OparationAttributes;
            if (taskConfig.Operation == CrmOperation.PickList)
            {
                return;
            }
            taskConfig.OperationConditions = this.filterList.OperationConditions;
            taskConfig.OperationOrders = this.sortList.OperationOrders;
        }

        public void Bind(CrmTaskConfig taskConfig)
        {
            // The sentinel entity name means no entity is chosen, so the current contents and
            // visibility stay as they are.
            if (taskConfig.EntityName == "not set")
            {
                return;
            }
            // The filter and sort panel is only shown for Query and SingleRecordQuery.
            this.crmAccordionView.Visible = taskConfig.Operation != CrmOperation.PickList;

            // Other operations load nothing into the list or the editors.
            switch (taskConfig.Operation)
            {
                case CrmOperation.Query:
                case CrmOperation.SingleRecordQuery:
                    this.LoadAttributeCheckList(taskConfig);
                    this.LoadFilters(taskConfig);
                    this.LoadOrders(taskConfig);
                    break;
                case CrmOperation.PickList:
                    this.LoadAttributeCheckList(taskConfig);
                    break;
            }
        }

        public void Clear()
        {
            // Clearing the data source empties the list, and the filter panel stays hidden until
            // the next Bind shows it.
            this.attributeCheckedListBox.DataSource = null; 
            this.crmAccordionView.Visible = false;
        }

        public void Select()
        {
            this.attributeCheckedListBox.Select();
        }

        public bool IsControlAcceptable(CrmTaskConfig taskConfig)
        {
            // Acceptance depends only on the attribute list; filters and sort order never block
            // it.
            return this.attributeCheckedListBox.IsAcceptable;
        }

        private void LoadAttributeCheckList(CrmTaskConfig taskConfig)
        {
            this.attributeCheckedListBox.Bind(taskConfig);
        }

        private void LoadFilters(CrmTaskConfig taskConfig)
        {
            this.filterList.Reload(taskConfig);

            // The Contains test stops repeated Bind calls from adding a second Filters section;
            // the same holds for Sort by below.
            if (!this.crmAccordionView.Contains(this.filterList))
            {
                this.crmAccordionView.Add("Filters", this.filterList);
            }
        }

        private void LoadOrders(CrmTaskConfig taskConfig)
        {
            this.sortList.Reload(taskConfig);

            if (!this.crmAccordionView.Contains(this.sortList))
            {
                this.crmAccordionView.Add("Sort by", this.sortList);
            }
        }

        private void attributeCheckedListBox_ItemChecked(object sender, EventArgs e)
        {
            this.AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
