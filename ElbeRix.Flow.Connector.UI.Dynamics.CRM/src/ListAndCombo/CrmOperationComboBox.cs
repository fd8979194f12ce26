/*
 * Combo box for choosing the CRM operation a task performs, from a fixed per-instance table of
 * operations and labels. Reload binds that table, and SelectedOperation reads or sets the choice
 * by enum value. When the user first picks a real operation, the NotSet placeholder is removed
 * from the table and the list rebound. Because the table is a field, the removal lasts for every
 * later Reload on the same control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo
{
	public class CrmOperationComboBox : ComboBox
	{
		private System.ComponentModel.IContainer components;

		private readonly Dictionary<CrmOperation, string> source = new Dictionary<CrmOperation, string>
			{
				{CrmOperation.NotSet,"<select>"},
				{CrmOperation.Query,"Query"},
				{CrmOperation.SingleRecordQuery,"Query (Single Record)"},
				{CrmOperation.PickList,"Query (Pick List/Status List)"},
				{CrmOperation.Create,"Create"},
				{CrmOperation.Update,"Update"},
				{CrmOperation.Delete,"Delete"}
			};

		public CrmOperationComboBox()
		{
			InitializeComponent();
			SelectedIndexChanged += CrmOperationComboBox_SelectedIndexChanged;
		}

		public void Reload()
		{
			DataSource = new BindingSource(source, null);
			ValueMember = "Key";
			DisplayMember = "Value";
		}

		public CrmOperation SelectedOperation
		{
			get
			{
				// SelectedItem is null before binding; the nullable cast turns that into NotSet
				// rather than an exception.
				var operation = (KeyValuePair<CrmOperation, string>?)SelectedItem;
				return operation == null ? CrmOperation.NotSet : operation.Value.Key;
			}
			set
			{
				// Setting an operation that is not in the list, such as NotSet after it was
				// removed, changes nothing.
				var item = Items.Cast<KeyValuePair<CrmOperation, string>>().Where(p => p.Key == value).ToList();
				if (item.Any())
					SelectedItem = item.First();
			}
		}

		private void CrmOperationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The Reload below fires this handler again; by then NotSet is gone, so the check
			// stops the repeat.
			if (SelectedOperation == CrmOperation.NotSet || !source.ContainsKey(CrmOperation.NotSet))
				return;

			var item = SelectedItem;
			source.Remove(CrmOperation.NotSet);
			Reload();
			// The selected pair is restored by value after rebinding, which replaces the
			// selection.
			SelectedItem = item;
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
