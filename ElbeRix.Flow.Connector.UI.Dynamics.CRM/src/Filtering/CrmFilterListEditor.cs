/*
 * Shows one CrmFilterConditionControl per row, all bound to the entity named in a CrmTaskConfig.
 * Reload rebuilds the rows from the config's conditions. The list always keeps at least one row: a
 * blank one is added after a reload with no conditions, or after the last row is removed.
 */
using ElbeRix.Controls.ListEditor;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering
{
	public partial class CrmFilterListEditor : ListEditorControl
	{
		private string entityName;

		public List<CrmConditionExpression> OperationConditions
		{
			// Rows whose attribute is still "not set" return null and are filtered out, so a blank
			// row adds nothing to the result.
			get { return RowContentControls.Cast<CrmFilterConditionControl>().Where(c => c.ConditionExpression != null).Select(c => c.ConditionExpression).ToList(); }
		}

		public CrmFilterListEditor()
		{
			InitializeComponent();

			AddButtonClick += CrmFilterListEditor_AddButtonClick;
			RemoveButtonClick += CrmFilterListEditor_RemoveButtonClick;
			RowRemoved += CrmFilterListEditor_RowRemoved;
			RulesChanged += (a, c) => OnRulesChanged(this, null);
		}

		public void Reload(CrmTaskConfig taskConfig)
		{
			BackColor = DefaultBackColor;
			Controls.Clear();
			// This must be set before the rows below are created, because CreateNewConditionEditor
			// binds each row to this entity.
			entityName = taskConfig.EntityName;

			foreach (var condition in taskConfig.OperationConditions)
			{
				Controls.Add(CreateNewConditionEditor(condition));
			}

			if (Controls.Count == 0)
				Controls.Add(CreateNewConditionEditor(null));
		}

		private void CrmFilterListEditor_AddButtonClick(object sender, AddButtonClickEventArgs e)
		{
			e.ControlToAdd = CreateNewConditionEditor(null);
		}

		private static void CrmFilterListEditor_RemoveButtonClick(object sender, RemoveButtonClickEventArgs e)
		{
			// Every removal is allowed, including the last row; RowRemoved then adds a blank one
			// back.
			e.Cancel = false;
		}

		private void CrmFilterListEditor_RowRemoved()
		{
			if (Controls.Count == 0)
				Controls.Add(CreateNewConditionEditor(null));
		}
		#region Events
		protected void OnRulesChanged(object sender, System.EventArgs args)
		{}
		#endregion
		
		#region Overrides

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		#endregion
		/// <summary>
		/// A null condition produces a blank row for the current entity.
		/// </summary>
		private CrmFilterConditionControl CreateNewConditionEditor(CrmConditionExpression conditionExpression)
		{
			var condControl = new CrmFilterConditionControl();
			condControl.Bind(entityName, conditionExpression);

			return condControl;

		}

	}
}
