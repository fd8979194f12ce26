/*
 * Edits one sort entry: the attribute combo and the type combo write straight into a held
 * CrmOrderExpression, and the Down and Up clicks are only re-raised for the containing control to
 * act on. Choosing the "not set" placeholder hides the other controls and makes OrderExpression
 * null.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

using CrmOrderType = ElbeRix.Flow.Connector.Dynamics.CRM.CrmService.OrderType;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Sorting
{
    public partial class CrmSortConditionControl : UserControl
    {
        private CrmOrderExpression orderExpression;

        public CrmSortConditionControl()
        {
            InitializeComponent();
            orderExpression = new CrmOrderExpression();

            // The type list holds enum names as strings, so the type handler parses the selected
            // text back with Enum.Parse.
            var types = Enum.GetValues(typeof (CrmOrderType)).Cast<CrmOrderType>().Select(v => v.ToString()).ToList();
            sortTypeComboBox.DataSource = types;
        }

        public CrmOrderExpression OrderExpression => attributesComboBox.SelectedAttribute == "not set" ? null : orderExpression;

        public event EventHandler DownButtonClick;
        public event EventHandler UpButtonClick;

        public void Bind(string entityName, CrmOrderExpression expression)
        {
            // A null expression keeps the control's own blank one; a given expression is edited in
            // place, so changes reach the caller's object.
            orderExpression = expression ?? orderExpression;
            attributesComboBox.Bind(entityName);
            if (expression == null)
                return;
            attributesComboBox.SelectedAttribute = expression.AttributeName;
            sortTypeComboBox.SelectedItem = expression.Type.ToString();
        }

        private void attributesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var showOrderControls = attributesComboBox.SelectedAttribute != "not set";
            sortTypeComboBox.Visible = showOrderControls;
            downButton.Visible = showOrderControls;
            upButton.Visible = showOrderControls;
            // The placeholder leaves the expression's attribute name unchanged.
            if (!showOrderControls)
                return;
            orderExpression.AttributeName = attributesComboBox.SelectedAttribute;
        }

        private void sortTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var orderType = (CrmOrderType) Enum.Parse(typeof (CrmOrderType), sortTypeComboBox.SelectedItem.ToString());
            orderExpression.Type = orderType;
        }

        private void downButton_Click(object sender, EventArgs e)
        {
            DownButtonClick?.Invoke(this, e);
        }

        private void upButton_Click(object sender, EventArgs e)
        {
            UpButtonClick?.Invoke(this, e);
        }
    }
}
