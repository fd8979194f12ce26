/*
 * Combo box listing CRM entities as "DisplayName (Name)" keyed by entity name, with a "not set"
 * placeholder at the top of the sorted list. Reload builds that list on first use from
 * CrmUtil.GetMetaEntities and reuses it on later calls. SelectedEntity reads and writes the
 * selection by key. Unlike the attribute and operation boxes, it keeps the placeholder after a
 * real entity is chosen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo
{
	public class CrmEntityComboBox : ComboBox
	{
		public CrmEntityComboBox()
		{
			InitializeComponent();
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		public const string NOT_SET_ENTITY = "not set";

		public string SelectedEntity
		{
			get
			{
				// An empty selection reads as the placeholder key rather than null.
				if (SelectedItem == null)
					return NOT_SET_ENTITY;
				return ((KeyValuePair<string, string>)this.SelectedItem).Key;
			}
			set
			{
				var entry = Items.Cast<KeyValuePair<string, string>>().FirstOrDefault(p => p.Key == value);
				// FirstOrDefault yields a pair with a null Key when nothing matches, so unknown
				// names leave the selection as it was.
				if (entry.Key != null)
					SelectedItem = entry;
			}
		}

		private Dictionary<string, string> source;
		private System.ComponentModel.IContainer components;

		public void Reload()
		{
			// Metadata is fetched only once per control; later reloads only rebind the cached
			// dictionary.
			if (source == null)
				InitSource();

			DataSource = new BindingSource(source, null);
			ValueMember = "Key";
			DisplayMember = "Value";
			DropDownWidth = GetDropDownWidth();
		}

		private void InitSource()
		{
			var metaEntities = CrmUtil.GetMetaEntities();
			// ToDictionary throws if two entities share a name, and the Add below throws if one is
			// already named "not set".
			var entityMapping = metaEntities.ToDictionary(e1 => e1.Name, GetDisplayMember);
			entityMapping.Add(NOT_SET_ENTITY, "<Select Entity>");
			source = entityMapping.OrderBy(e => e.Value).ToDictionary(e => e.Key, e => e.Value);
		}

		private static string GetDisplayMember(CrmMetaEntity entity)
		{
			// For example, display name "Account" and name "account" give "Account (account)".
			return entity.DisplayName + " (" + entity.Name + ")";
		}

		private int GetDropDownWidth()
		{
			// The 0 lets Max run on an empty list, and the scrollbar width is added so the widest
			// text is not clipped.
			var stringList = this.Items.Cast<object>().Select(obj => TextRenderer.MeasureText(GetItemText(obj), Font).Width).Concat(new[] { 0 });
			return stringList.Max() + SystemInformation.VerticalScrollBarWidth;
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
