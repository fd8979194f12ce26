// Stand-in for Syncfusion WinForms: SfComboBox (an editable box with a filtered drop-down list),
// SfListView, the DataSource view it shows, and the licence registration call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.DataSource;
using Syncfusion.WinForms.Core;
using Syncfusion.WinForms.Core.Enums;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string registeredKey;

        /// <summary>Keeps the key the application registers; this stand-in runs no licence check of its own.</summary>
        public static void RegisterLicense(string licenseKey) => registeredKey = licenseKey;
    }
}

namespace Syncfusion.DataSource
{
    /// <summary>The items of a <see cref="DataSource"/> that pass its filter, in source order.</summary>
    public class DisplayItems : ReadOnlyCollection<object>
    {
        internal DisplayItems(IList<object> items) : base(items) { }
    }

    /// <summary>A filtered view over a list.</summary>
    public class DataSource
    {
        private readonly List<object> shown = new List<object>();

        public DataSource(IEnumerable source)
        {
            SourceCollection = source ?? new object[0];
            DisplayItems = new DisplayItems(shown);
            RefreshFilter();
        }

        public IEnumerable SourceCollection { get; }
        public Predicate<object> Filter { get; set; }
        public DisplayItems DisplayItems { get; }

        /// <summary>
        /// Filtering is all this view does. Syncfusion's DataSource can also sort and group items
        /// through its sort and group descriptors.
        /// </summary>
        public void RefreshFilter()
        {
            shown.Clear();
            shown.AddRange(SourceCollection.Cast<object>().Where(item => Filter == null || Filter(item)));
        }
    }
}

namespace Syncfusion.WinForms.Core.Enums
{
    public enum PopupRelativeAlignment
    {
        Left,
        Center,
        Right
    }
}

namespace Syncfusion.WinForms.Core
{
    /// <summary>The drop-down window of a combo box.</summary>
    public class ComboBoxPopup : ToolStripDropDown
    {
        public bool IsShowing() => Visible;
    }
}

namespace Syncfusion.WinForms.ListView
{
    /// <summary>A list showing the display items of its <see cref="View"/>.</summary>
    public class SfListView : ListBox
    {
        private DataSource.DataSource view;

        public SfListView()
        {
            IntegralHeight = false;
            BorderStyle = BorderStyle.None;
        }

        public DataSource.DataSource View
        {
            get => view;
            internal set { view = value; RefreshItems(); }
        }

        internal new void RefreshItems()
        {
            BeginUpdate();
            Items.Clear();
            if (view != null) Items.AddRange(view.DisplayItems.ToArray());
            EndUpdate();
        }
    }

    public class EditorStyleInfo
    {
        public Font Font { get; set; }
    }

    public class TokenStyleInfo
    {
        public Font Font { get; set; }
        public Color CloseButtonBackColor { get; set; }
    }

    public class ComboBoxStyleInfo
    {
        public EditorStyleInfo EditorStyle { get; } = new EditorStyleInfo();
        public EditorStyleInfo ReadOnlyEditorStyle { get; } = new EditorStyleInfo();
        public TokenStyleInfo TokenStyle { get; } = new TokenStyleInfo();
    }

    /// <summary>
    /// An editable combo box: typing filters the drop-down list through <see cref="Filter"/>, and
    /// picking an item (click, or Enter on the highlighted one) sets <see cref="SelectedItem"/>.
    /// </summary>
    public class SfComboBox : UserControl, ISupportInitialize
    {
        /// <summary>
        /// This box supports only single selection, with the drop-down narrowed by Filter.
        /// Syncfusion's SfComboBox also has a multi-selection mode that shows the picked items as
        /// tokens, as well as auto-complete modes.
        /// </summary>
        private readonly TextBox editor = new TextBox { BorderStyle = BorderStyle.None };
        private readonly SfListView listView = new SfListView();
        private readonly ComboBoxPopup popup = new ComboBoxPopup { AutoSize = false, Padding = Padding.Empty };
        private object dataSource;
        private object selectedItem;
        private string displayMember = string.Empty;
        private bool settingText;

        public SfComboBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = SystemColors.Window;
            editor.Dock = DockStyle.Fill;
            Controls.Add(editor);
            var dropButton = new Button { Dock = DockStyle.Right, Width = 18, FlatStyle = FlatStyle.Flat, Text = "\u25BE", TabStop = false };
            dropButton.FlatAppearance.BorderSize = 0;
            dropButton.Click += (s, e) =>
            {
                if (popup.Visible) { popup.Close(); return; }
                RefreshList();
                if (listView.Items.Count > 0) ShowPopup();
            };
            Controls.Add(dropButton);
            Size = new Size(121, 21);
            popup.Items.Add(new ToolStripControlHost(listView) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
            editor.TextChanged += EditorTextChanged;
            editor.KeyDown += EditorKeyDown;
            listView.MouseClick += (s, e) =>
            {
                var index = listView.IndexFromPoint(e.Location);
                if (index >= 0) Pick(listView.Items[index]);
            };
        }

        public event EventHandler SelectedIndexChanged;

        public PopupRelativeAlignment DropDownPosition { get; set; } = PopupRelativeAlignment.Left;
        public ComboBoxStyleInfo Style { get; } = new ComboBoxStyleInfo();
        public Predicate<object> Filter { get; set; }
        [Browsable(false)] public ComboBoxPopup DropDownControl => popup;
        [Browsable(false)] public SfListView DropDownListView => listView;

        public string DisplayMember
        {
            get => displayMember;
            set { displayMember = value ?? string.Empty; listView.DisplayMember = displayMember; }
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                listView.View = new DataSource.DataSource(value as IEnumerable) { Filter = Filter };
                if (selectedItem != null && !listView.View.SourceCollection.Cast<object>().Contains(selectedItem)) SelectedItem = null;
            }
        }

        [Browsable(false)]
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value)) return;
                selectedItem = value;
                if (value != null) SetEditorText(GetItemText(value));
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [Browsable(true)]
        public override string Text
        {
            get => editor.Text;
            set => SetEditorText(value);
        }

        public string GetItemText(object item) => listView.GetItemText(item);

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            if (Style.EditorStyle.Font != null) editor.Font = Style.EditorStyle.Font;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            var font = Enabled ? Style.EditorStyle.Font : Style.ReadOnlyEditorStyle.Font;
            if (font != null) editor.Font = font;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            editor.Focus();
        }

        private void SetEditorText(string text)
        {
            settingText = true;
            try
            {
                editor.Text = text ?? string.Empty;
                editor.SelectionStart = editor.Text.Length;
            }
            finally
            {
                settingText = false;
            }
        }

        private void EditorTextChanged(object sender, EventArgs e)
        {
            base.OnTextChanged(e);
            if (settingText || listView.View == null) return;
            RefreshList();
            if (editor.Focused && listView.Items.Count > 0) ShowPopup();
            else if (listView.Items.Count == 0) popup.Close();
        }

        private void RefreshList()
        {
            listView.View.Filter = Filter;
            listView.View.RefreshFilter();
            listView.RefreshItems();
        }

        private void ShowPopup()
        {
            var height = Math.Min(8, Math.Max(1, listView.Items.Count)) * listView.ItemHeight + 4;
            popup.Items[0].Size = new Size(Width, height);
            popup.Size = new Size(Width, height);
            var x = DropDownPosition == PopupRelativeAlignment.Center ? (Width - popup.Width) / 2
                : DropDownPosition == PopupRelativeAlignment.Right ? Width - popup.Width : 0;
            if (!popup.Visible) popup.Show(this, new Point(x, Height));
            editor.Focus();
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            // The handlers of the control see the keys first and may swallow them.
            OnKeyDown(e);
            if (e.Handled) return;
            switch (e.KeyCode)
            {
                case Keys.Down:
                case Keys.Up:
                    if (!popup.Visible) { RefreshList(); if (listView.Items.Count > 0) ShowPopup(); }
                    else if (listView.Items.Count > 0)
                    {
                        var index = listView.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                        listView.SelectedIndex = Math.Max(0, Math.Min(listView.Items.Count - 1, index));
                    }
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    if (popup.Visible && listView.SelectedItem != null) { Pick(listView.SelectedItem); e.Handled = true; e.SuppressKeyPress = true; }
                    break;
                case Keys.Escape:
                    popup.Close();
                    break;
            }
        }

        private void Pick(object item)
        {
            popup.Close();
            if (Equals(selectedItem, item)) SetEditorText(GetItemText(item));
            else SelectedItem = item;
            editor.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) popup.Dispose();
            base.Dispose(disposing);
        }
    }
}
