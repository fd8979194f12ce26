using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.Localization
{
    /// <summary>
    /// Edits a <see cref="DesignerLocalizedString"/>: the text of one language at a time, with a
    /// button to switch the language. Lives in the Studio because the string type is the Studio's.
    /// </summary>
    public class LocalizedStringTextBox : UserControl
    {
        private readonly CodeEditorControl editor = new CodeEditorControl { Dock = DockStyle.Fill, HasBorder = false };
        private readonly Button languageButton = new Button { Dock = DockStyle.Right, Width = 40, FlatStyle = FlatStyle.Flat, Text = "" };
        private readonly ContextMenuStrip languageMenu = new ContextMenuStrip();
        private string currentLanguage;
        private bool updating;

        public LocalizedStringTextBox()
        {
            languageButton.FlatAppearance.BorderSize = 0;
            languageButton.Click += (s, e) => languageMenu.Show(languageButton, new Point(0, languageButton.Height));
            editor.ConfigureStandardBehaviour();
            editor.HasBorder = false;
            editor.TextChanged += (s, e) =>
            {
                if (updating || Value == null || currentLanguage == null)
                    return;
                var entry = Value.GetLanguageStringOrNull(currentLanguage);
                if (entry == null)
                {
                    entry = new DesignerLocalizedStringItem { LanguageCode = currentLanguage };
                    Value.Strings.Add(entry);
                }
                entry.Text = editor.Text;
                OnTextChanged(EventArgs.Empty);
            };
            Controls.Add(editor);
            Controls.Add(languageButton);
            Size = new Size(200, 23);
        }

        /// <summary>The string being edited; every edit is written into it.</summary>
        public DesignerLocalizedString Value { get; private set; }

        /// <summary>
        /// Edits <paramref name="value"/> in the given languages, starting with the default one;
        /// expressions in braces are completed from <paramref name="variableSpace"/>.
        /// </summary>
        /// <summary>Expressions are completed from this space from now on (e.g. after the scope changed).</summary>
        public void UpdateVariableSpace(IVariableSpace variableSpace) => editor.Tokenizer = new TemplateStringTokenizer(variableSpace);

        public void BindTwoWay(IEnumerable<string> languageCodes, DesignerLocalizedString value, IVariableSpace variableSpace, string defaultLanguage, bool showRoundTextBox)
        {
            Value = value ?? new DesignerLocalizedString();
            var codes = (languageCodes ?? Enumerable.Empty<string>()).ToList();
            if (codes.Count == 0)
                codes.AddRange(Value.Strings.Select(s => s.LanguageCode));
            editor.Tokenizer = new TemplateStringTokenizer(variableSpace);
            editor.HasBorder = showRoundTextBox && BorderStyle == BorderStyle.None;
            languageMenu.Items.Clear();
            foreach (var code in codes)
                languageMenu.Items.Add(code.ToUpperInvariant(), null, (s, e) => ShowLanguage(code));
            languageButton.Visible = codes.Count > 1;
            ShowLanguage(codes.Contains(defaultLanguage) ? defaultLanguage : codes.FirstOrDefault() ?? defaultLanguage);
        }

        private void ShowLanguage(string languageCode)
        {
            currentLanguage = languageCode;
            languageButton.Text = languageCode?.ToUpperInvariant() ?? string.Empty;
            updating = true;
            editor.Text = Value?.GetLanguageStringOrNull(languageCode)?.Text ?? string.Empty;
            updating = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                languageMenu.Dispose();
            base.Dispose(disposing);
        }
    }
}
