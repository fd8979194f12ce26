/*
 * Turns the readable, non-indexed, browsable public instance properties of an owner object into
 * grid rows, built on the first read of AllItems and cached until ReloadItems or Override clears
 * them. Each row raises BeforeDisplayProperty once, with any override control already filled in,
 * to learn its control, image and sub adapter; if neither control nor sub adapter is given, it
 * builds a default editor from the property type. Default editors write through SetValue, which
 * sets the property and then calls NotifyPropertyValueChanged; that reads the value back, runs the
 * handlers registered for the property name and raises PropertyChanged. The sorted subclass
 * reorders the properties by a name list before rows are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// Shows the public properties of an owner object as rows. BeforeDisplayProperty lets the caller
    /// supply the control or a sub adapter of a row; otherwise a default editor writes the value back.
    /// </summary>
    public class ReflectingPropertyGridAdapter : PropertyGridAdapter
    {
        /// <summary>
        /// Called with the property name each time a row's IsValid is read; null makes every row
        /// valid.
        /// </summary>
        private readonly Predicate<string> validator;
        /// <summary>
        /// Keyed by property name, not display name; a name can hold several handlers, run in
        /// registration order.
        /// </summary>
        private readonly Dictionary<string, List<Action<object>>> notifications = new Dictionary<string, List<Action<object>>>();
        private readonly Dictionary<string, Control> overrides = new Dictionary<string, Control>();
        /// <summary>
        /// Null means the rows are not built yet; ReloadItems and Override set it back to null.
        /// </summary>
        private List<IPropertyGridItem> items;

        public ReflectingPropertyGridAdapter(object owner, Predicate<string> validator = null)
        {
            Owner = owner;
            this.validator = validator;
        }

        public object Owner { get; }

        public bool ReadOnly { get; set; }

        public List<PropertyInfo> IgnoreProperties { get; } = new List<PropertyInfo>();

        public event EventHandler<BeforeDisplayPropertyEventArgs> BeforeDisplayProperty;

        /// <summary>
        /// ToList fixes the rows, so the same Item objects, and their cached event results, are
        /// returned on every read until the cache is cleared.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => items ?? (items = LoadItems().ToList());

        /// <summary>Forgets the built rows, so the next read rebuilds them (and asks BeforeDisplayProperty again).</summary>
        public void ReloadItems()
        {
            items = null;
        }

        protected virtual IEnumerable<PropertyInfo> GetProperties()
        {
            // A property without a BrowsableAttribute passes the last filter because null differs
            // from false. An ignore entry matches only when both its name and its declaring type
            // agree with the property, and null entries are skipped.
            return Owner == null
                ? Enumerable.Empty<PropertyInfo>()
                : Owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                    .Where(p => !IgnoreProperties.Any(i => i != null && i.Name == p.Name && i.DeclaringType == p.DeclaringType))
                    .Where(p => p.GetCustomAttribute<BrowsableAttribute>(true)?.Browsable != false);
        }

        protected virtual IEnumerable<IPropertyGridItem> LoadItems()
        {
            return GetProperties().Select(p => (IPropertyGridItem)new Item(this, p));
        }

        public IPropertyGridItem GetItem(PropertyInfo propertyInfo)
        {
            // Reading AllItems builds the rows if needed; rows are matched by property name only,
            // and a null argument finds none and yields null.
            return AllItems.OfType<Item>().FirstOrDefault(i => i.PropertyInfo.Name == propertyInfo?.Name);
        }

        /// <summary>Uses the given control as the editor of the named property.</summary>
        public void Override(string propertyName, Control control)
        {
            overrides[propertyName] = control;
            // Clearing the cache makes the next read rebuild every row, so the new control is used
            // and BeforeDisplayProperty is raised again for each row shown.
            items = null;
        }

        public void RegisterForPropertyChangeNotification(string propertyName, Action<object> handler)
        {
            if (!notifications.TryGetValue(propertyName, out var list))
            {
                // The handler list of a name is created on its first registration.
                notifications[propertyName] = list = new List<Action<object>>();
            }
            list.Add(handler);
        }

        /// <summary>Tells the listeners of the property (and PropertyChanged) that its value changed.</summary>
        public void NotifyPropertyValueChanged(PropertyInfo propertyInfo, object owner)
        {
            // The value is read back from the owner after the write, so handlers see what the
            // property now holds.
            var value = propertyInfo.GetValue(owner, null);
            if (notifications.TryGetValue(propertyInfo.Name, out var list))
            {
                // Handlers run over a copy, so one that registers another handler for the same
                // name does not break the loop.
                foreach (var handler in list.ToList())
                {
                    handler(value);
                }
            }
            // If no row has this property, GetItem yields null and the adapter itself becomes the
            // sender.
            OnPropertyChanged(GetItem(propertyInfo), value);
        }

        internal static string DisplayNameOf(PropertyInfo p)
        {
            // The shown name is the first of: a non-empty DisplayName, the first non-empty public
            // string property (other than TypeId) of the first attribute whose type name starts
            // with FriendlyName, or else the property name.
            var display = p.GetCustomAttribute<DisplayNameAttribute>(true)?.DisplayName;
            if (!string.IsNullOrEmpty(display))
            {
                return display;
            }
            // The friendly name attribute of the framework carries the shown name as its text.
            var friendly = p.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name.StartsWith("FriendlyName"));
            var text = friendly?.GetType().GetProperties().Where(x => x.PropertyType == typeof(string) && x.Name != "TypeId")
                .Select(x => x.GetValue(friendly) as string).FirstOrDefault(s => !string.IsNullOrEmpty(s));
            return text ?? p.Name;
        }

        public class BeforeDisplayPropertyEventArgs : EventArgs
        {
            public BeforeDisplayPropertyEventArgs(ReflectingPropertyGridAdapter adapter, PropertyInfo propertyInfo, object owner)
            {
                Adapter = adapter;
                PropertyInfo = propertyInfo;
                Owner = owner;
            }

            public ReflectingPropertyGridAdapter Adapter { get; }

            public PropertyInfo PropertyInfo { get; }

            public object Owner { get; }

            /// <summary>The editor to show; null keeps the default editor.</summary>
            public Control Control { get; set; }

            public Image Image { get; set; }

            public IAmazingPropertyGridAdapter SubAdapter { get; set; }
        }

        private class Item : IReflectingPropertyGridItem
        {
            private readonly ReflectingPropertyGridAdapter adapter;
            private BeforeDisplayPropertyEventArgs args;

            public Item(ReflectingPropertyGridAdapter adapter, PropertyInfo propertyInfo)
            {
                this.adapter = adapter;
                PropertyInfo = propertyInfo;
                Name = DisplayNameOf(propertyInfo);
                Category = propertyInfo.GetCustomAttribute<CategoryAttribute>(true)?.Category;
                ToolTipText = propertyInfo.GetCustomAttribute<DescriptionAttribute>(true)?.Description;
                // The row is read-only if the adapter is, if there is no setter or it is not
                // public (GetSetMethod returns only public ones), or if ReadOnly(true) is set. It
                // is decided once here, so changing the adapter's ReadOnly later affects only rows
                // built after the next reload.
                ReadOnly = adapter.ReadOnly || !propertyInfo.CanWrite || propertyInfo.GetSetMethod() == null
                    || propertyInfo.GetCustomAttribute<ReadOnlyAttribute>(true)?.IsReadOnly == true;
            }

            public PropertyInfo PropertyInfo { get; }

            public object Owner => adapter.Owner;

            public string Name { get; }

            public string Category { get; }

            public Image Image => Args.Image;

            public bool ShowName => true;

            public bool ReadOnly { get; set; }

            public bool FullWidth => false;

            public bool CanBeEnabled { get; set; } = true;

            public string ToolTipText { get; }

            public bool IsValid => adapter.validator == null || adapter.validator(PropertyInfo.Name);

            /// <summary>
            /// Reading this raises BeforeDisplayProperty if it has not run yet for this row.
            /// </summary>
            public IAmazingPropertyGridAdapter SubAdapter => Args.SubAdapter;

            public IEnumerable<IPropertyGridItem> Children => SubAdapter?.AllItems ?? Enumerable.Empty<IPropertyGridItem>();

            /// <summary>BeforeDisplayProperty runs once, when the row is first shown.</summary>
            private BeforeDisplayPropertyEventArgs Args
            {
                get
                {
                    // The event runs at most once per row object; a rebuilt row runs it again.
                    if (args == null)
                    {
                        args = new BeforeDisplayPropertyEventArgs(adapter, PropertyInfo, adapter.Owner);
                        if (adapter.overrides.TryGetValue(PropertyInfo.Name, out var control))
                        {
                            // The override is filled in before the event is raised, so handlers
                            // see it and may replace or clear it.
                            args.Control = control;
                        }
                        adapter.BeforeDisplayProperty?.Invoke(adapter, args);
                    }
                    return args;
                }
            }

            public Control CreateControl()
            {
                var control = Args.Control;
                // With neither control nor sub adapter, the default editor is built once and
                // stored in the cached args, so later calls return the same control; a row with
                // only a sub adapter returns null.
                if (control == null && SubAdapter == null)
                {
                    control = args.Control = CreateDefaultControl();
                }
                return control;
            }

            private void SetValue(object value)
            {
                PropertyInfo.SetValue(Owner, value, null);
                adapter.NotifyPropertyValueChanged(PropertyInfo, Owner);
            }

            private Control CreateDefaultControl()
            {
                // Nullable types are edited as their underlying type, e.g. int? as int; comparing
                // this with PropertyType later tells the nullable case apart.
                var type = Nullable.GetUnderlyingType(PropertyInfo.PropertyType) ?? PropertyInfo.PropertyType;
                var value = PropertyInfo.GetValue(Owner, null);
                var font = new Font("Segoe UI", 8.25f);
                if (type == typeof(bool))
                {
                    // `value is true` turns a null bool? into unchecked. Initial values here and
                    // below are set before the change handlers are attached, so filling the editor
                    // does not write back.
                    var check = new CheckBox { Checked = value is true, Enabled = !ReadOnly, Font = font, Height = 20 };
                    check.CheckedChanged += (s, e) => SetValue(check.Checked);
                    return check;
                }
                if (type.IsEnum)
                {
                    var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = !ReadOnly, Font = font, FlatStyle = FlatStyle.Flat };
                    combo.Items.AddRange(Enum.GetValues(type).Cast<object>().ToArray());
                    combo.SelectedItem = value;
                    combo.SelectedIndexChanged += (s, e) => SetValue(combo.SelectedItem);
                    return combo;
                }
                var converter = TypeDescriptor.GetConverter(type);
                // Strings, and value types whose converter parses strings (e.g. int or decimal),
                // get a text box that writes on every keystroke.
                if (type == typeof(string) || (converter.CanConvertFrom(typeof(string)) && (type.IsPrimitive || type.IsValueType)))
                {
                    var text = new TextBox
                    {
                        Text = value == null ? string.Empty : converter.ConvertToInvariantString(value),
                        ReadOnly = ReadOnly,
                        BorderStyle = BorderStyle.None,
                        Font = font
                    };
                    text.TextChanged += (s, e) =>
                    {
                        try
                        {
                            // Strings are written as typed, empty text included; for a nullable
                            // property such as int? empty text writes null, while for int the
                            // empty text goes to the converter.
                            object parsed = type == typeof(string) ? text.Text
                                : string.IsNullOrEmpty(text.Text) && type != PropertyInfo.PropertyType ? null
                                : converter.ConvertFromInvariantString(text.Text);
                            // The color is reset before writing; an exception from parsing, from
                            // the setter or from a change handler all land in the catch below.
                            text.ForeColor = SystemColors.WindowText;
                            SetValue(parsed);
                        }
                        catch (Exception)
                        {
                            // A value the type cannot take stays in the box, marked red, and is not written.
                            text.ForeColor = Color.Red;
                        }
                    };
                    return text;
                }
                // Every other type gets a label that is never written back: a collection shows its
                // count, e.g. "(3 items)", anything else its ToString, and null shows nothing.
                return new Label
                {
                    Text = value is ICollection collection ? $"({collection.Count} items)" : value?.ToString() ?? string.Empty,
                    AutoEllipsis = true,
                    Font = font,
                    TextAlign = ContentAlignment.MiddleLeft
                };
            }
        }
    }

    /// <summary>
    /// A reflecting adapter whose rows follow a given order of property or display names; the rest
    /// follow in declaration order.
    /// </summary>
    public class SortedReflectingPropertyGridAdapter : ReflectingPropertyGridAdapter
    {
        private readonly List<string> sortOrder;

        public SortedReflectingPropertyGridAdapter(object owner, List<string> sortOrder = null, Predicate<string> validator = null)
            : base(owner, validator)
        {
            // A null list is treated as empty, which keeps the base order.
            this.sortOrder = sortOrder ?? new List<string>();
        }

        protected override IEnumerable<PropertyInfo> GetProperties()
        {
            // Listed properties come first in list order, unlisted ones after in their base order;
            // e.g. list ["B","A"] over properties A, B, C gives B, A, C.
            return base.GetProperties()
                .Select((p, i) => new { p, i, o = IndexOf(p) })
                .OrderBy(x => x.o < 0 ? int.MaxValue : x.o).ThenBy(x => x.i)
                .Select(x => x.p);
        }

        private int IndexOf(PropertyInfo p)
        {
            // The property name is looked up before the display name; a name listed twice counts
            // at its first position.
            var index = sortOrder.IndexOf(p.Name);
            return index >= 0 ? index : sortOrder.IndexOf(DisplayNameOf(p));
        }
    }
}
