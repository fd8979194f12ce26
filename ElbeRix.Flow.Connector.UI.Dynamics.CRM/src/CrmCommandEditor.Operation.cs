using System.Windows.Forms;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    public partial class CrmCommandEditor
    {
        /// <summary>Query, SingleRecordQuery and PickList are edited in the query panel, the others in the no-query panel.</summary>
        private bool IsQueryOperation => taskConfig.Operation.In(CrmOperation.Query, CrmOperation.SingleRecordQuery, CrmOperation.PickList);

        private bool IsEntitySelected => !string.IsNullOrEmpty(taskConfig.EntityName) && taskConfig.EntityName != "not set";

        /// <summary>Acceptable once an operation and an entity are chosen and the operation panel accepts its settings.</summary>
        public bool IsAcceptable => taskConfig.Operation != CrmOperation.NotSet && IsEntitySelected
            && (IsQueryOperation ? queryControl.IsControlAcceptable(taskConfig) : noQueryControl.IsControlAcceptable(taskConfig));

        /// <summary>Only the reading operations can be undone, as the connector task says.</summary>
        public bool IsReversible => IsQueryOperation;

        /// <summary>Copies the settings of the shown operation panel into the config.</summary>
        private void ReadTaskConfig()
        {
            if (taskConfig.Operation == CrmOperation.NotSet || !IsEntitySelected)
                return;

            if (IsQueryOperation)
                queryControl.ReadOparationAttributes(taskConfig);
            else
                noQueryControl.ReadOparationAttributes(taskConfig);
        }

        /// <summary>Shows the panel of the selected operation, or none while no entity is chosen.</summary>
        private void ShowOperationControl()
        {
            operationPanel.Controls.Clear();
            if (taskConfig.Operation == CrmOperation.NotSet || !IsEntitySelected)
                return;

            Control control = IsQueryOperation ? queryControl : noQueryControl;
            control.Dock = DockStyle.Fill;
            operationPanel.Controls.Add(control);
        }
    }
}
