/*
 * Combo box for choosing one attribute of a CRM entity, listing attribute keys with display names.
 * Bind loads the entity's attributes, adds a "not set" placeholder and orders the entries by
 * display text. Once the user picks a real attribute, the selection handler drops the placeholder
 * and reloads, so it cannot be chosen again. SelectedAttribute reads and writes the selection by
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Dynamics.CRM;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo
{
	public partial class CrmAttributeComboBox : ComboBox
	{
		public CrmAttributeComboBox()
		{
			InitializeComponent();
			SelectedIndexChanged += CrmAttributeComboBox_SelectedIndexChanged;
		}

		public const string NOT_SET_ATTRIBUTE = "not set";

		public string SelectedAttribute
		{
			get
			{
				// With nothing selected, the placeholder key is returned, so callers see "not set"
				// rather than null.
				if (SelectedItem == null)
					return NOT_SET_ATTRIBUTE;
				return ((KeyValuePair<string, string>)SelectedItem).Key;
			}
			set
			{
				// A default KeyValuePair has a null Key, so this tests whether the key exists;
				// unknown keys leave the selection unchanged.
				if (Items.Cast<KeyValuePair<string, string>>().FirstOrDefault(p => p.Key == value).Key != null)
				{
					SelectedItem = Items.Cast<KeyValuePair<string, string>>().First(p => p.Key == value);
				}
			}
		}

		public void Bind(string entityName)
		{
			var attributeMapping = CrmUtil.GetAttributesDictionary(entityName);
			attributeMapping.Add(NOT_SET_ATTRIBUTE, "<Select attribute>");
			source = attributeMapping.OrderBy(e => e.Value).ToDictionary(e => e.Key, e => e.Value);
			Reload();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		private void CrmAttributeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reloading resets the data source and fires this handler again; the ContainsKey check
			// makes that second call return at once.
			if (SelectedAttribute == NOT_SET_ATTRIBUTE || !source.ContainsKey(NOT_SET_ATTRIBUTE))
				return;

			var item = SelectedItem;
			source.Remove(NOT_SET_ATTRIBUTE);
			Reload();
			// The item is captured before the reload because replacing DataSource changes
			// SelectedItem.
			SelectedItem = item;
		}

		private void Reload()
		{
			DataSource = new BindingSource(source, null);
			ValueMember = "Key";
			DisplayMember = "Value";
			DropDownWidth = GetDropDownWidth();
		}

		private int GetDropDownWidth()
		{
			// The appended 0 keeps Max from throwing on an empty list; the scrollbar width leaves
			// room for long lists.
			var stringList = Items.Cast<object>().Select(obj => TextRenderer.MeasureText(GetItemText(obj), Font).Width).Concat(new[] { 0 });
			return stringList.Max() + SystemInformation.VerticalScrollBarWidth;
		}

		private System.Collections.Generic.Dictionary<string, string> source = new System.Collections.Generic.Dictionary<string, string>();
	}
}
