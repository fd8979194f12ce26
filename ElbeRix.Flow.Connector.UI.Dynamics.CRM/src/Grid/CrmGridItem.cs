/*
 * Represents one property-grid row for a CRM attribute, pairing its metadata with the current
 * value and a value editor control. For attributes with OptionSaveAsInt, the constructor replaces
 * a stored integer with its option description so the row shows text. CreateCrmAttributeInfo
 * converts it back before packaging the value. The editor is created once and rebound on each
 * CreateControl call; its change event replaces CurrentValue and raises GridItemChange.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Connector.TaskConfig;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Grid
{
	public class CrmGridItem : PropertyGridItem, IDisposable
	{

		public CrmMetaAttribute MetaAttribute { get; private set; }
		public TypeOrScriptValue CurrentValue { get; private set; }

		public override string Name
		{
			get { return MetaAttribute.DisplayName; }
		}

		public override string Category
		{
			get { return ""; }
		}

		public override Image Image
		{
			get
			{
				return ScriptEditorIcons.FlowScriptIcon;
			}
		}

		public override bool ShowName
		{
			get
			{
				return true;
			}
		}
		private readonly CrmGridValueControl valueControl;

		public CrmGridItem(TypeOrScriptValue currentValue, CrmMetaAttribute metaAttribute)
		{
			MetaAttribute = metaAttribute;
			CurrentValue = currentValue;
			// Runs before the editor is created, so the first Bind already sees the description
			// rather than the integer.
			PrepareForDisplay();

			valueControl = new CrmGridValueControl();
			valueControl.ValueChangedAction += valueControl_ValueChangedAction;
		}

		/// <summary>
		/// Конвертирует в обычное значение
		/// </summary>
		private void PrepareForDisplay()
		{
			int intValue;
			// Script values and nulls are left as they are; only literal option values are
			// translated.
			if (!MetaAttribute.OptionSaveAsInt || CurrentValue == null || CurrentValue.IsNull || CurrentValue.IsScriptValue)
				return;

			if (!int.TryParse(CurrentValue.GetValue().ToString(), out intValue))
				return;

			// For example, stored value 2 with an option {2, "Active"} becomes "Active"; with no
			// matching option the description is null.
			var optionDesc = MetaAttribute.AttributeOptions.FirstOrDefault(o => o.OptionValue == intValue)?.Description;
			CurrentValue.Set(optionDesc, false);
		}

		/// <summary>
		/// Конвертирует из обычного значения обратно в целое
		/// </summary>
		private void PrepareForSave()
		{
			// Converts CurrentValue in place, so a second call would look up "2" as a description,
			// find nothing and store -1.
			if (!MetaAttribute.OptionSaveAsInt || CurrentValue == null || CurrentValue.IsNull || CurrentValue.IsScriptValue)
				return;

			var optionDesc = CurrentValue.GetValue().ToString();

			// A description with no matching option is saved as -1.
			var optionValue = MetaAttribute.AttributeOptions.FirstOrDefault(o => o.Description == optionDesc)?.OptionValue ?? -1;
			CurrentValue.Set(optionValue, false);
		}

		public override Control CreateControl()
		{
			valueControl.Bind(CurrentValue, MetaAttribute);

			return valueControl;
		}

		public CrmAttributeInfo CreateCrmAttributeInfo()
		{
			PrepareForSave();

			return new CrmAttributeInfo
			{
				Name = MetaAttribute.Name,
				Value = CurrentValue,
				CrmType = MetaAttribute.CrmType,
				CrmReferenceType = MetaAttribute.CrmReferenceType
			};
		}

		void valueControl_ValueChangedAction(object sender, CrmGridValueControl.TypeOrScriptValueChangedEventArgs typeOrScriptValueChangedEventArgs)
		{
			// Takes the value object carried by the event, so later saves package the edited
			// value, not the one passed to the constructor.
			CurrentValue = typeOrScriptValueChangedEventArgs.ChangedValue;

			if (GridItemChange != null)
				GridItemChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// The control is disposed only on the explicit Dispose path; the handler is removed first
		/// so disposal raises no further changes into this item.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) return;

			valueControl.ValueChangedAction -= valueControl_ValueChangedAction;
			valueControl.Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public event EventHandler GridItemChange;
	}
}
