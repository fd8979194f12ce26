/*
 * Builds one editor control for the bound type and routes its change events through Changed, which
 * stores Value and calls the bound callback unless a silent SetValue is in progress. Until Bind
 * has run there is no editor: SetValue then only stores Value, and SetFocus does nothing.
 * EmptyOrDefaultControl offers the same ITypeControl surface for an unset value and reports an
 * EmptyOrDefaultValue carrying the type's default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls.SimpleTypes;

namespace ElbeRix.Controls.TypeControls
{
    /// <summary>
    /// Edits a constant of a given .NET type with a fitting editor: a text box for strings, a
    /// checked box for booleans, a number box, a date picker, or a drop-down for an enum or a given
    /// list of values (Bind with typeof(Enum) and the values). Each change calls the bound callback
    /// with the new value and false (a constant, not a script).
    /// </summary>
    public class TypeControl : UserControl, ITypeControl
    {
        private Action<object, bool> valueChanged;
        private Type type;
        private Control editor;
        private bool silent;

        public TypeControl()
        {
            BackColor = Color.White;
            Height = 22;
        }

        public Control Instance => this;

        public object Value { get; private set; }

        public void Bind(Type valueType, IDictionary<object, string> allowedValues, Action<object, bool> valueChanged, bool allowLeadingZero = false)
        {
            this.valueChanged = valueChanged;
            type = valueType;
            // Clears the editor from any earlier Bind, so binding again swaps in an editor for the
            // new type.
            Controls.Clear();
            editor = CreateEditor(valueType, allowedValues, allowLeadingZero);
            editor.Dock = DockStyle.Fill;
            editor.Font = new Font("Segoe UI", 8.25f);
            Controls.Add(editor);
        }

        private Control CreateEditor(Type valueType, IDictionary<object, string> allowedValues, bool allowLeadingZero)
        {
            // The choice list is tested first, so any type given allowed values, even bool or int,
            // is edited with a drop-down.
            if (valueType == typeof(Enum) || valueType.IsEnum || allowedValues?.Count > 0)
            {
                // Keys come from the allowed values when there are any, otherwise from the enum's
                // member names, each name being both key and text; typeof(Enum) without values
                // gives an empty list.
                var items = allowedValues?.Count > 0 ? allowedValues
                    : valueType.IsEnum ? Enum.GetNames(valueType).ToDictionary(n => (object)n, n => n)
                    : new Dictionary<object, string>();
                var combo = new EnumControl { FlatStyle = FlatStyle.Flat };
                combo.SetItems(items);
                // For a real enum the selected name is parsed back, so key "Friday" on DayOfWeek
                // reports DayOfWeek.Friday; other lists report the key itself, and no selection
                // reports null.
                combo.SelectedValueChanged += (s, e) => Changed(valueType.IsEnum && combo.SelectedKey != null ? Enum.Parse(valueType, combo.SelectedKey.ToString()) : combo.SelectedKey);
                return combo;
            }
            if (valueType == typeof(bool))
            {
                var check = new CheckBox();
                check.CheckedChanged += (s, e) => Changed(check.Checked);
                return check;
            }
            if (valueType == typeof(DateTime))
            {
                // The format joins the current culture's short date and long time patterns, so
                // both date and time can be edited.
                var picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern };
                picker.ValueChanged += (s, e) => Changed(picker.Value);
                return picker;
            }
            // bool is primitive too, but the check box above has already taken it.
            if (valueType.IsPrimitive || valueType == typeof(decimal))
            {
                var number = new NumberControl(valueType, allowLeadingZero) { BorderStyle = BorderStyle.None };
                // A parseable text reports its value, an empty one reports null, and any other
                // text turns red and reports nothing. Value therefore keeps the last number that
                // parsed: typing "12a" into an int box leaves Value at 12.
                number.TextChanged += (s, e) =>
                {
                    var ok = number.TryGetValue(out var value);
                    number.ForeColor = ok || number.TextLength == 0 ? SystemColors.WindowText : Color.Red;
                    if (ok)
                    {
                        Changed(value);
                    }
                    else if (number.TextLength == 0)
                    {
                        Changed(null);
                    }
                };
                return number;
            }
            // Every other type gets a plain text box whose text is converted to the bound type
            // where possible.
            var text = new StringControl { BorderStyle = BorderStyle.None };
            text.TextChanged += (s, e) => Changed(ConvertText(text.Text));
            return text;
        }

        private object ConvertText(string text)
        {
            // String, object and an unbound type take the text as it is.
            if (type == null || type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            // A type converter that reads strings converts the text. When there is no such
            // converter, or it throws, the raw string is reported instead: "abc" typed for a Guid
            // arrives as the string "abc".
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
            try
            {
                return converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromString(text) : text;
            }
            catch (Exception)
            {
                return text;
            }
        }

        private void Changed(object value)
        {
            // Only the callback depends on the silent flag; Value is stored in both cases.
            Value = value;
            if (!silent)
            {
                valueChanged?.Invoke(value, false);
            }
        }

        public void SetValue(object currentValue, bool silent = false)
        {
            // The flag goes up before the editor is touched because each setter below raises its
            // change event synchronously into Changed; finally clears it even if a setter throws.
            this.silent = silent;
            try
            {
                // Case order matters: NumberControl is itself a TextBox, so it must be matched
                // before the general TextBox case, which takes the StringControl.
                switch (editor)
                {
                    case EnumControl combo:
                        combo.SelectKey(currentValue);
                        break;
                    case CheckBox check:
                        // A bool is used directly, otherwise text that parses as a boolean
                        // ("True", "false"); anything else, null included, unchecks the box.
                        check.Checked = currentValue is bool b ? b : bool.TryParse(currentValue?.ToString(), out var parsed) && parsed;
                        break;
                    case DateTimePicker picker:
                        // A value that is neither a DateTime nor parsable text leaves the picker's
                        // date unchanged.
                        if (currentValue is DateTime date || DateTime.TryParse(currentValue?.ToString(), out date))
                        {
                            picker.Value = date;
                        }
                        break;
                    case NumberControl number:
                        // Formattable values are written with the current culture, the same one
                        // TryGetValue parses with. Under a comma-decimal culture 1.5 shows as
                        // "1,5" and reads back as 1.5.
                        number.Text = currentValue is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : currentValue?.ToString() ?? string.Empty;
                        break;
                    case TextBox text:
                        text.Text = currentValue?.ToString() ?? string.Empty;
                        break;
                }
                // Setting Value after the editor's echo makes it hold what the caller passed
                // rather than the editor's reading of it, and sets it even when no editor exists.
                Value = currentValue;
            }
            finally
            {
                this.silent = false;
            }
        }

        public void SetFocus()
        {
            editor?.Focus();
        }
    }

    /// <summary>The value the EmptyOrDefaultControl reports: no value given, the type's default applies.</summary>
    public sealed class EmptyOrDefaultValue
    {
        public EmptyOrDefaultValue(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; }

        /// <summary>
        /// A missing default shows as empty text.
        /// </summary>
        public override string ToString() => DefaultValue?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Stands for "no value": shows the type's default (or "Not set"). When given a value to show
    /// (SetValue, not silent) it reports an EmptyOrDefaultValue to the bound callback.
    /// </summary>
    public class EmptyOrDefaultControl : UserControl, ITypeControl
    {
        private readonly Label label;
        private Action<object, bool> valueChanged;
        private object defaultValue;

        public EmptyOrDefaultControl()
        {
            label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 8.25f, FontStyle.Italic),
                Text = "Not set"
            };
            Controls.Add(label);
            BackColor = Color.White;
            Height = 22;
        }

        public Control Instance => this;

        public void Bind(Type valueType, IEnumerable<string> allowedValues, Action<object, bool> valueChanged)
        {
            this.valueChanged = valueChanged;
            // Only a non-nullable value type gets a default other than null, created with its
            // parameterless constructor. int gives 0 and the label "Not set (default: 0)", while
            // string or int? give "Not set".
            defaultValue = valueType != null && valueType.IsValueType && Nullable.GetUnderlyingType(valueType) == null ? Activator.CreateInstance(valueType) : null;
            label.Text = defaultValue == null ? "Not set" : $"Not set (default: {defaultValue})";
        }

        public void SetValue(object currentValue, bool silent)
        {
            // The given value is ignored; a non-silent call reports a new EmptyOrDefaultValue
            // holding the stored default, marked as a constant.
            if (!silent)
            {
                valueChanged?.Invoke(new EmptyOrDefaultValue(defaultValue), false);
            }
        }

        public void SetFocus()
        {
            // Focuses the control itself, since its only child is a label.
            Focus();
        }
    }
}
