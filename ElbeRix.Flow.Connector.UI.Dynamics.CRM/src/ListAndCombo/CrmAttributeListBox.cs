/*
 * Checked list of CRM attributes for an entity, used to choose which attributes an operation works
 * on. Bind fills it from the entity's pick lists when the operation is PickList, and from all
 * attributes otherwise. It then re-checks the attributes already saved in the task config. The
 * ItemCheck handler keeps a running count that drives IsAcceptable and raises ItemChecked.
 * OparationAttributes turns the checked entries back into CrmAttributeInfo objects carrying only
 * the name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo
{
	public class CrmAttributeListBox : CheckedListBox
	{
		public CrmAttributeListBox()
		{
			InitializeComponent();
			checkedItemsCount = 0;
			ItemCheck += CrmAttributeListBox_ItemCheck;
		}

		public event EventHandler ItemChecked;

		public bool IsAcceptable
		{
			get { return checkedItemsCount > 0; }
		}

		public System.Collections.Generic.List<Connector.TaskConfig.CrmAttributeInfo> OparationAttributes
		{
			get
			{
				var list = new System.Collections.Generic.List<Connector.TaskConfig.CrmAttributeInfo>();
				// Each checked entry is a key/value pair; only the key is copied, so Value and the
				// CRM types stay unset.
				foreach (var oparationAttribute in CheckedItems)
				{
					var item = new Connector.TaskConfig.CrmAttributeInfo()
					{
						Name = ((System.Collections.Generic.KeyValuePair<string, string>)oparationAttribute).Key,
					};
					list.Add(item);
				}
				return list;
			}
		}
		public void Bind(CrmTaskConfig taskConfig)
		{
			if (taskConfig.Operation == CrmOperation.PickList)
			{
				SelectionMode = SelectionMode.One;
				DataSource = CrmUtil.GetPickListDictionary(taskConfig.EntityName).ToList();
			}
			else
			{
				DataSource = CrmUtil.GetAttributesDictionary(taskConfig.EntityName).ToList();
			}
			// Reset before re-checking, because each SetItemChecked below raises ItemCheck and
			// rebuilds the count.
			checkedItemsCount = 0;
			ValueMember = "Key";
			DisplayMember = "Value";

			foreach (var oparationAttribute in taskConfig.OparationAttributes)
			{
				// All items are scanned, so a saved name matching several keys checks each of
				// them.
				for (int i = 0; i < Items.Count; i++)
				{
					if (oparationAttribute.Name == ((System.Collections.Generic.KeyValuePair<string, string>)Items[i]).Key)
					{
						SetItemChecked(i, true);
					}
				}
			}
		}

		private void CrmAttributeListBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes, so CheckedItems still holds the old set;
			// adding or subtracting one gives the new count, e.g. 2 checked plus a new check gives
			// 3.
			switch (e.NewValue)
			{
				case CheckState.Unchecked:
					checkedItemsCount = CheckedItems.Count - 1;
					break;
				case CheckState.Checked:
					checkedItemsCount = CheckedItems.Count + 1;
					break;
			}

			if (ItemChecked != null)
				ItemChecked.Invoke(this, EventArgs.Empty);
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
		#region Private Fields

		private int checkedItemsCount;
		private System.ComponentModel.IContainer components;

		#endregion
	}
}
