using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    /// <summary>A borderless text box editing a string (masked when IsPassword).</summary>
    public class StringControl : TextBox
    {
        public bool IsPassword
        {
            get { return UseSystemPasswordChar; }
            set { UseSystemPasswordChar = value; }
        }
    }

    /// <summary>A text box for numbers of one type; text the type cannot parse is shown red and not taken.</summary>
    public class NumberControl : TextBox
    {
        public NumberControl(Type numberType, bool allowLeadingZero)
        {
            NumberType = numberType;
            AllowLeadingZero = allowLeadingZero;
        }

        public Type NumberType { get; }

        public bool AllowLeadingZero { get; }

        public bool TryGetValue(out object value)
        {
            value = null;
            var text = Text.Trim();
            if (text.Length == 0)
            {
                return false;
            }
            // Without AllowLeadingZero "007" is not taken as 7.
            if (!AllowLeadingZero && text.Length > 1 && text[0] == '0' && char.IsDigit(text[1]))
            {
                return false;
            }
            try
            {
                value = Convert.ChangeType(text, NumberType, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>A drop-down list choosing one of given values, each shown by its text.</summary>
    public class EnumControl : ComboBox
    {
        public EnumControl()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void SetItems(IDictionary<object, string> items)
        {
            Items.Clear();
            Items.AddRange(items.Select(p => (object)new Entry(p.Key, p.Value)).ToArray());
        }

        public object SelectedKey => (SelectedItem as Entry)?.Key;

        /// <summary>Selects the item whose key (or, failing that, whose text) is <paramref name="key"/>; none when there is no such item.</summary>
        public void SelectKey(object key)
        {
            var entries = Items.Cast<Entry>().ToList();
            var index = entries.FindIndex(e => Equals(e.Key, key) || (e.Key != null && key != null && e.Key.ToString() == key.ToString()));
            if (index < 0)
            {
                index = entries.FindIndex(e => e.Text == key?.ToString());
            }
            SelectedIndex = index;
        }

        private class Entry
        {
            public Entry(object key, string text)
            {
                Key = key;
                Text = text;
            }

            public object Key { get; }

            public string Text { get; }

            public override string ToString() => Text;
        }
    }
}
