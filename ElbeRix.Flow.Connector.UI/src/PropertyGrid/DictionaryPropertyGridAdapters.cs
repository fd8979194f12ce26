/*
 * Turns key/value configuration into property-grid rows. DictionaryItem is a row that reads and
 * writes through delegates, so edits land directly in the backing dictionary; a non-empty value
 * list makes it a drop-down, otherwise a text box. DictionaryPropertyGridAdapter sets each row's
 * kind by raising question events whose handlers answer in Value2.
 * ConnectorServiceConfigPropertyGridAdapter takes the kind and order from each key's Type and
 * Order instead. Both adapters build fresh rows each time AllItems is enumerated, and every write
 * updates the dictionary, raises ValueChanged, then calls OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Connector.UI.PropertyGrid
{
    /// <summary>A question about one configuration key (Value) and its answer (Value2).</summary>
    public class KeyQuestionEventArgs : EventArgs
    {
        /// <summary>
        /// Value2 starts false, so a question no handler answers counts as no.
        /// </summary>
        public KeyQuestionEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public bool Value2 { get; set; }
    }

    /// <summary>One text row of a string dictionary; a list of values makes it a drop-down (stored value -> text shown).</summary>
    internal class DictionaryItem : PropertyGridItem
    {
        private readonly Func<string> read;
        private readonly Action<string> write;

        /// <summary>
        /// The item keeps no value of its own: read is called when the control is created and write
        /// on every change.
        /// </summary>
        public DictionaryItem(string name, Func<string> read, Action<string> write)
        {
            Name = name;
            this.read = read;
            this.write = write;
        }

        public bool Password { get; set; }

        public bool MultiLine { get; set; }

        public Dictionary<string, string> Values { get; set; }

        public override Control CreateControl()
        {
            if (Values != null && Values.Count > 0)
            {
                // The items are KeyValuePair entries, so DisplayMember shows the text and
                // ValueMember names the stored key.
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value", ValueMember = "Key", Enabled = !ReadOnly };
                combo.Items.AddRange(Values.Cast<object>().ToArray());
                // Selects the pair whose key equals the stored value, read once at creation.
                combo.SelectedItem = Values.FirstOrDefault(v => v.Key == read());
                // The cast holds because every item was added from Values.
                combo.SelectedIndexChanged += (s, e) => write(((KeyValuePair<string, string>)combo.SelectedItem).Key);
                return combo;
            }

            // ReadOnly here is the grid item's flag; a drop-down is disabled instead.
            var textBox = new TextBox { Text = read(), UseSystemPasswordChar = Password, Multiline = MultiLine, ReadOnly = ReadOnly };
            if (MultiLine)
            {
                textBox.Height = 80;
                textBox.ScrollBars = ScrollBars.Vertical;
            }

            // Each keystroke is written through at once, so the dictionary always matches the box.
            textBox.TextChanged += (s, e) => write(textBox.Text);
            return textBox;
        }
    }

    /// <summary>
    /// Shows a connector's configuration (key -> value) as rows. What kind of row a key gets (password,
    /// hidden, multi-line, ...) is asked through the events; a drop-down lists the values the key allows.
    /// </summary>
    public class DictionaryPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly Dictionary<string, string> configuration;
        private readonly Func<string, Dictionary<string, string>> valuesOfKey;

        public DictionaryPropertyGridAdapter(Dictionary<string, string> configuration, Func<string, Dictionary<string, string>> valuesOfKey, IApiConnectorServiceFactory serviceFactory)
        {
            this.configuration = configuration;
            this.valuesOfKey = valuesOfKey;
            ServiceFactory = serviceFactory;
        }

        /// <summary>Reaches the connector's metadata service, for keys whose editors generate clients.</summary>
        public IApiConnectorServiceFactory ServiceFactory { get; }

        /// <summary>The label of each key (the key itself when missing).</summary>
        public Dictionary<string, string> DisplayNames { get; set; } = new Dictionary<string, string>();

        public event EventHandler<KeyValuePair<string, string>> ValueChanged;
        public event EventHandler<KeyQuestionEventArgs> UsePasswordChar;
        public event EventHandler<KeyQuestionEventArgs> IsHidden;
        public event EventHandler<KeyQuestionEventArgs> IsWcfGeneration;
        public event EventHandler<KeyQuestionEventArgs> IsWcfClientCredentials;
        public event EventHandler<KeyQuestionEventArgs> IsMultiLineTextBox;
        public event EventHandler<KeyQuestionEventArgs> IsRestProject;
        public event EventHandler<KeyQuestionEventArgs> IsSubSection;

        /// <summary>Asks for the connector's name (Value), which generated clients and projects are named after.</summary>
        public event EventHandler<KeyQuestionEventArgs> RequestConnectorName;

        public string ConnectorName
        {
            get
            {
                // Value starts null, so without a subscriber ConnectorName is null.
                var args = new KeyQuestionEventArgs(null);
                RequestConnectorName?.Invoke(this, args);
                return args.Value;
            }
        }

        /// <summary>
        /// ToList snapshots the keys, so the lazy query does not walk the live dictionary that the
        /// write delegates assign to. A label falls back to the key when DisplayNames is null,
        /// lacks the key or holds an empty name.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => configuration.Keys.ToList()
            .Where(key => !Ask(IsHidden, key))
            .Select(key => (IPropertyGridItem)new DictionaryItem(DisplayNames != null && DisplayNames.TryGetValue(key, out var name) && !string.IsNullOrEmpty(name) ? name : key,
                () => configuration[key], value => Write(key, value))
            {
                // A sub-section key becomes a category named after itself. Any of the four
                // text-like questions answered yes makes the row multi-line.
                Category = Ask(IsSubSection, key) ? key : null,
                Password = Ask(UsePasswordChar, key),
                MultiLine = Ask(IsMultiLineTextBox, key) || Ask(IsWcfGeneration, key) || Ask(IsWcfClientCredentials, key) || Ask(IsRestProject, key),
                Values = valuesOfKey?.Invoke(key)
            });

        /// <summary>
        /// The dictionary is updated before the events fire, so handlers already read the new
        /// value.
        /// </summary>
        private void Write(string key, string value)
        {
            configuration[key] = value;
            var item = new KeyValuePair<string, string>(key, value);
            ValueChanged?.Invoke(this, item);
            OnPropertyChanged(null, item);
        }

        /// <summary>
        /// With no subscriber the answer is false, so the row gets the plain default.
        /// </summary>
        private bool Ask(EventHandler<KeyQuestionEventArgs> question, string key)
        {
            var args = new KeyQuestionEventArgs(key);
            question?.Invoke(this, args);
            return args.Value2;
        }
    }

    /// <summary>
    /// The configuration of a connector service: one row per key (in key order), the values stored
    /// by the key's id; password keys are masked, hidden keys left out.
    /// </summary>
    public class ConnectorServiceConfigPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly List<SharedConnectorConfigurationKey> keys;
        private readonly Dictionary<string, string> valuesById;

        public ConnectorServiceConfigPropertyGridAdapter(List<SharedConnectorConfigurationKey> keys, Dictionary<string, string> valuesById)
        {
            // Null keys give an empty grid rather than failing on enumeration.
            this.keys = keys ?? new List<SharedConnectorConfigurationKey>();
            this.valuesById = valuesById;
        }

        public event EventHandler<SharedConnectorConfigurationKey> ValueChanged;

        /// <summary>
        /// Type is matched by case-sensitive substring; a null Type is always shown. For example
        /// "Hidden Password" hides the row.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => keys
            .Where(k => k.Type == null || !k.Type.Contains("Hidden"))
            .OrderBy(k => k.Order)
            .Select(k => (IPropertyGridItem)new DictionaryItem(string.IsNullOrEmpty(k.DisplayName) ? k.Key : k.DisplayName,
                () => valuesById.TryGetValue(k.Id.ToString(), out var value) ? value : k.DefaultValue,
                value =>
                {
                    // Values are stored under the key's Id as text, so rows read DefaultValue
                    // until their first write.
                    valuesById[k.Id.ToString()] = value;
                    ValueChanged?.Invoke(this, k);
                    OnPropertyChanged(null, value);
                })
            {
                // The same substring test as for hidden keys, so "Password" anywhere in Type masks
                // the row.
                Password = k.Type != null && k.Type.Contains("Password"),
                Values = k.Values
            });
    }
}
