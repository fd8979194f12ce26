/*
 * Shows a caller's list as rows of localized text boxes and writes adds, removes and text edits
 * back into that same list. The generic base owns the rows, and each subclass only says how to
 * make an empty entry and which texts an entry has, with a caption for each. Call Bind first to
 * hand over the list, the languages and the default language. Every change rebuilds the rows from
 * the list and raises TextChanged, so a host only needs that one event to learn of any change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.Localization;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Localization;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// Edits a list in place: one row per entry with a localized text box per text of the entry, a
    /// remove button per row and an add button below. Every edit goes straight into the list.
    /// </summary>
    public abstract class LocalizedStringListEditor<T> : UserControl where T : class
    {
        /// <summary>
        /// Height of each row; the constructor also uses it to size the control for three rows.
        /// </summary>
        private const int RowHeight = 27;
        private readonly FlowLayoutPanel rowsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly Button addButton = new Button { Text = "+", Dock = DockStyle.Bottom, Height = 24 };
        /// <summary>
        /// Starts as a private empty list so the add button works before Bind. After Bind it is the
        /// caller's list itself, so adds and removes change the caller's data.
        /// </summary>
        private List<T> items = new List<T>();
        private string defaultLanguage;
        private IEnumerable<string> languageCodes = Enumerable.Empty<string>();
        private IVariableSpace variableSpace;

        protected LocalizedStringListEditor()
        {
            Controls.Add(rowsPanel);
            Controls.Add(addButton);
            // Room for three rows plus the add button: 3 * 27 + 24 = 105.
            Height = RowHeight * 3 + addButton.Height;
            addButton.Click += (s, e) =>
            {
                // The new entry gets the current language codes. The rows are rebuilt and
                // TextChanged is raised, because adding an entry changes the list even though no
                // text has changed yet.
                items.Add(NewItem(languageCodes));
                Rebuild();
                OnTextChanged(EventArgs.Empty);
            };
        }

        public void Bind(List<T> list, string defaultLanguage, IVariableSpace variableSpace, IEnumerable<Language> languages)
        {
            // A null list becomes a fresh empty list that the caller does not hold, so entries
            // added after that are not seen by the caller.
            items = list ?? new List<T>();
            this.defaultLanguage = defaultLanguage;
            this.variableSpace = variableSpace;
            // Held as a list because it is read once for each box and each new entry.
            languageCodes = (languages ?? Enumerable.Empty<Language>()).Select(l => l.Code).ToList();
            Rebuild();
        }

        /// <summary>The variables the texts' expressions can use.</summary>
        public void SetVariableSpace(IVariableSpace variableSpace)
        {
            this.variableSpace = variableSpace;
            // Rebuilds so the boxes that already exist get bound to the new variable space.
            Rebuild();
        }

        /// <summary>A new, empty entry.</summary>
        protected abstract T NewItem(IEnumerable<string> languageCodes);

        /// <summary>The texts of an entry, each with its caption.</summary>
        protected abstract IEnumerable<(string Caption, DesignerLocalizedString Text)> Texts(T item);

        private void Rebuild()
        {
            rowsPanel.SuspendLayout();
            // Each row is disposed before the panel is cleared; the list is copied first so the
            // loop does not walk a collection that is changing.
            foreach (Control control in rowsPanel.Controls.Cast<Control>().ToList())
                control.Dispose();
            rowsPanel.Controls.Clear();
            // At least 100 px wide, leaving room for the vertical scroll bar.
            var width = Math.Max(100, rowsPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
            foreach (var item in items)
            {
                var row = new FlowLayoutPanel { Height = RowHeight, Width = width, WrapContents = false, Margin = Padding.Empty };
                var texts = Texts(item).ToList();
                // 30 px are kept for the remove button. Example: width 400 with two texts gives
                // (400 - 30) / 2 = 185, so each box is 181 wide. Max(1, ...) avoids dividing by
                // zero when an entry has no texts.
                var boxWidth = (width - 30) / Math.Max(1, texts.Count);
                foreach (var (caption, text) in texts)
                {
                    var box = new LocalizedStringTextBox { Width = boxWidth - 4, BorderStyle = BorderStyle.FixedSingle };
                    new ToolTip().SetToolTip(box, caption);
                    box.BindTwoWay(languageCodes, text, variableSpace, defaultLanguage, false);
                    box.TextChanged += (s, e) => OnTextChanged(EventArgs.Empty);
                    row.Controls.Add(box);
                }
                var remove = new Button { Text = "-", Width = 24, Height = 23 };
                // Captures this row's entry for the remove handler; List.Remove drops the first
                // entry that equals it.
                var current = item;
                remove.Click += (s, e) =>
                {
                    items.Remove(current);
                    // The rebuild is deferred because it disposes the button whose Click handler
                    // is still running; BeginInvoke lets the handler finish first.
                    BeginInvoke(new MethodInvoker(Rebuild));
                    OnTextChanged(EventArgs.Empty);
                };
                row.Controls.Add(remove);
                rowsPanel.Controls.Add(row);
            }
            rowsPanel.ResumeLayout();
        }
    }

    /// <summary>A list of localized texts.</summary>
    public class ExpandableMultiLanguageStringEditorControl : LocalizedStringListEditor<DesignerLocalizedString>
    {
        protected override DesignerLocalizedString NewItem(IEnumerable<string> languageCodes) => new DesignerLocalizedString(languageCodes);

        protected override IEnumerable<(string Caption, DesignerLocalizedString Text)> Texts(DesignerLocalizedString item)
        {
            // The entry itself is its only text.
            yield return ("Text", item);
        }
    }

    /// <summary>A list of title and value pairs (key-value list).</summary>
    public class KvlEditorControl : LocalizedStringListEditor<TitleValueLocalizedString>
    {
        protected override TitleValueLocalizedString NewItem(IEnumerable<string> languageCodes) =>
            new TitleValueLocalizedString { Title = new DesignerLocalizedString(languageCodes), Value = new DesignerLocalizedString(languageCodes) };

        protected override IEnumerable<(string Caption, DesignerLocalizedString Text)> Texts(TitleValueLocalizedString item)
        {
            // Texts runs only when Rebuild enumerates it, and a missing Title or Value is then
            // created in the entry itself, so entries stored without them still get boxes and keep
            // what is typed.
            item.Title ??= new DesignerLocalizedString();
            item.Value ??= new DesignerLocalizedString();
            yield return ("Title", item.Title);
            yield return ("Value", item.Value);
        }
    }

    /// <summary>The blurbs (title and value) shown with a sub-task.</summary>
    public class BlurbsEditorControl : LocalizedStringListEditor<SubTaskItemBlurb>
    {
        /// <summary>
        /// A new blurb gets the current language codes for both texts, as in KvlEditorControl.
        /// </summary>
        protected override SubTaskItemBlurb NewItem(IEnumerable<string> languageCodes) =>
            new SubTaskItemBlurb { Title = new DesignerLocalizedString(languageCodes), Value = new DesignerLocalizedString(languageCodes) };

        protected override IEnumerable<(string Caption, DesignerLocalizedString Text)> Texts(SubTaskItemBlurb item)
        {
            item.Title ??= new DesignerLocalizedString();
            item.Value ??= new DesignerLocalizedString();
            yield return ("Title", item.Title);
            yield return ("Value", item.Value);
        }
    }
}
