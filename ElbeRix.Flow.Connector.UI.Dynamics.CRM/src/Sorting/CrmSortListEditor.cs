/*
 * Editor for the list of sort conditions on a CRM query, one condition row per order expression.
 * Reload records the entity name, then builds a row per saved expression, or a single blank row
 * when there are none. The add button and row removal also create blank rows, so the list never
 * stays empty. Up and down clicks on a row move its container one place in Controls and lay the
 * list out again. OperationOrders reads the expressions back, skipping rows without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.ListEditor;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Sorting
{
	public partial class CrmSortListEditor : ListEditorControl
	{
		private string entityName;

		public List<CrmOrderExpression> OperationOrders
		{
			get
			{
				// Rows whose OrderExpression is null, such as a blank row, are left out, so an
				// untouched editor yields an empty list.
				return RowContentControls.Cast<CrmSortConditionControl>().Where(c => c.OrderExpression != null).Select(c => c.OrderExpression).ToList();
			}
		}

		public void Reload(CrmTaskConfig taskConfig)
		{
			BackColor = DefaultBackColor;
			Controls.Clear();
			// Must be set before any row is created, because CreateNewConditionEditor binds each
			// row to this entity.
			entityName = taskConfig.EntityName;

			foreach (var orderExpression in taskConfig.OperationOrders)
				Controls.Add(CreateNewConditionEditor(orderExpression));

			if (Controls.Count == 0)
				Controls.Add(CreateNewConditionEditor(null));
		}

		public CrmSortListEditor()
		{
			InitializeComponent();

			AddButtonClick += CrmSortListEditor_AddButtonClick;
			RemoveButtonClick += CrmSortListEditor_RemoveButtonClick;
			RowRemoved += CrmSortListEditor_RowRemoved;
			RulesChanged += (a, c) => OnRulesChanged(this, null);
		}

		private void CrmSortListEditor_AddButtonClick(object sender, AddButtonClickEventArgs e)
		{
			e.ControlToAdd = CreateNewConditionEditor(null);
		}

		private static void CrmSortListEditor_RemoveButtonClick(object sender, RemoveButtonClickEventArgs e)
		{
			// Leaving Cancel false lets every removal go ahead; the RowRemoved handler then
			// refills an emptied list.
			e.Cancel = false;
		}

		private void CrmSortListEditor_RowRemoved()
		{
			if (Controls.Count == 0)
				Controls.Add(CreateNewConditionEditor(null));
		}

		protected void OnRulesChanged(object sender, EventArgs args)
		{
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		private CrmSortConditionControl CreateNewConditionEditor(CrmOrderExpression orderExpression)
		{
			var conditionEditor = new CrmSortConditionControl();
			// The row's up and down events are handled here, since moving a row changes its
			// position among this control's children.
			conditionEditor.Bind(entityName, orderExpression);
			conditionEditor.DownButtonClick += RowControl_DownButtonClick;
			conditionEditor.UpButtonClick += RowControl_UpButtonClick;
			return conditionEditor;
		}

		void RowControl_UpButtonClick(object sender, EventArgs eventArgs)
		{
			// Rows in Controls are ListEditorRowControl containers; the sender is the condition
			// editor inside one, so the matching container is looked up first.
			var container = Controls.Cast<ListEditorRowControl>().FirstOrDefault(row => row.ContentControl == sender);
			if (container == null)
				return;

			int userControlIndex = Controls.IndexOf(container);
			// The first row (index 0) cannot move up, and a missing container gives -1, which is
			// also stopped here.
			if (userControlIndex < 1)
				return;

			// For example, moving index 2 up sets it to index 1, and DoLayout then repositions the
			// rows to match the new order.
			Controls.SetChildIndex(Controls[userControlIndex], userControlIndex - 1);
			DoLayout();
		}

		void RowControl_DownButtonClick(object sender, EventArgs eventArgs)
		{
			var container = Controls.Cast<ListEditorRowControl>().FirstOrDefault(row => row.ContentControl == sender);
			if (container == null)
				return;

			int userControlIndex = Controls.IndexOf(container);
			// The last row, at index Count - 1, cannot move further down.
			if (userControlIndex == -1 || userControlIndex >= Controls.Count - 1)
				return;

			Controls.SetChildIndex(Controls[userControlIndex], userControlIndex + 1);
			DoLayout();
		}
	}
}
