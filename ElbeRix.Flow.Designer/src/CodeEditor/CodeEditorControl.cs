/*
 * A WinForms user control that wraps a single TextBox and adds word completion, a typing-pause
 * event and a larger pop-up editor. Keystrokes go through three handlers. KeyPress reports each
 * printable character through TextInserted after the text box has applied it. KeyDown catches
 * Ctrl+Space for the completion menu and Ctrl+E for the pop-up. TextChanged restarts a 600 ms
 * timer whose tick raises TypingStopped once. The public properties pass through to the inner text
 * box, and the selection values are clamped into range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>Text that the user typed into a <see cref="CodeEditorControl"/>.</summary>
    public class TextInsertedEventArgs : EventArgs
    {
        public TextInsertedEventArgs(string text) => Text = text;

        public string Text { get; }
    }

    /// <summary>
    /// A one-line (or, with <see cref="Multiline"/>, several-line) editor for expressions and
    /// template strings: a text box with completion of the words its <see cref="Tokenizer"/> offers
    /// (Ctrl+Space), and an event when the user stops typing.
    /// </summary>
    public class CodeEditorControl : UserControl
    {
        private readonly TextBox textBox;
        /// <summary>
        /// One menu is reused for every completion request; its items are cleared and rebuilt each
        /// time it opens.
        /// </summary>
        private readonly ContextMenuStrip completionMenu = new ContextMenuStrip();
        /// <summary>
        /// A debounce: every text change restarts the countdown, so TypingStopped fires only after
        /// 600 ms with no change.
        /// </summary>
        private readonly Timer typingTimer = new Timer { Interval = 600 };
        private bool hasBorder = true;

        public CodeEditorControl()
        {
            // WordWrap only takes effect once Multiline is switched on.
            textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle, Multiline = false, WordWrap = true };
            textBox.TextChanged += (s, e) =>
            {
                // Stop followed by Start resets the countdown; for edits at 0, 300 and 500 ms the
                // tick comes at 1100 ms.
                typingTimer.Stop();
                typingTimer.Start();
                // Raises the control's own TextChanged, which the event declared below forwards
                // to, so subscribers see edits made in the inner box.
                OnTextChanged(e);
            };
            textBox.KeyPress += (s, e) =>
            {
                // Control characters such as Backspace and Enter are not reported through
                // TextInserted.
                if (char.IsControl(e.KeyChar))
                    return;
                var inserted = e.KeyChar.ToString();
                // Raised after the text box has taken the character.
                BeginInvoke(new MethodInvoker(() => TextInserted?.Invoke(this, new TextInsertedEventArgs(inserted))));
            };
            textBox.KeyDown += (s, e) =>
            {
                // SuppressKeyPress stops the space from being typed, so no KeyPress and no
                // TextInserted follow.
                if (e.Control && e.KeyCode == Keys.Space)
                {
                    e.SuppressKeyPress = true;
                    ShowAutocomplete();
                }
                else if (e.Control && e.KeyCode == Keys.E && SupportsFlowScriptPopUp && IsEditable)
                {
                    e.SuppressKeyPress = true;
                    EditInPopUp();
                }
            };
            typingTimer.Tick += (s, e) =>
            {
                // Stopping inside the tick makes TypingStopped fire once per pause instead of
                // every 600 ms.
                typingTimer.Stop();
                TypingStopped?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(textBox);
            Size = new Size(200, 23);
        }

        /// <summary>Raised once the user has not typed for a moment.</summary>
        public event EventHandler TypingStopped;

        /// <summary>Raised for each character the user types.</summary>
        public event EventHandler<TextInsertedEventArgs> TextInserted;

        /// <summary>What completion offers; null offers nothing.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITokenizer Tokenizer { get; set; }

        /// <summary>Ctrl+E opens the text in a larger editor window.</summary>
        [DefaultValue(true)]
        public bool SupportsFlowScriptPopUp { get; set; } = true;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get => textBox.Text;
            // A null value is stored as an empty string.
            set => textBox.Text = value ?? string.Empty;
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public new event EventHandler TextChanged
        {
            add => base.TextChanged += value;
            remove => base.TextChanged -= value;
        }

        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                textBox.Font = value;
            }
        }

        public int TextLength => textBox.TextLength;

        public int SelectionStart
        {
            get => textBox.SelectionStart;
            // Clamped to the range 0 to TextLength; with a 10-character text, -3 becomes 0 and 99
            // becomes 10.
            set => textBox.SelectionStart = Math.Max(0, Math.Min(value, textBox.TextLength));
        }

        public int SelectionLength
        {
            get => textBox.SelectionLength;
            set => textBox.SelectionLength = Math.Max(0, value);
        }

        public int SelectionEnd
        {
            get => textBox.SelectionStart + textBox.SelectionLength;
            // Keeps the start and sets only the length; an end before the start gives a length of
            // 0 (start 4, value 2 gives length 0).
            set => textBox.SelectionLength = Math.Max(0, value - textBox.SelectionStart);
        }

        public bool Multiline
        {
            get => textBox.Multiline;
            set
            {
                textBox.Multiline = value;
                // A vertical scroll bar is shown only in multiline mode.
                textBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
            }
        }

        public bool WrapText
        {
            get => textBox.WordWrap;
            set => textBox.WordWrap = value;
        }

        public bool IsEditable
        {
            get => !textBox.ReadOnly;
            set => textBox.ReadOnly = !value;
        }

        public bool HasBorder
        {
            get => hasBorder;
            set
            {
                hasBorder = value;
                textBox.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
            }
        }

        /// <summary>Puts the text at the caret, replacing the selection, and moves the caret behind it.</summary>
        public void Insert(string text)
        {
            // A read-only editor ignores Insert, and ShowAutocomplete returns early for it too.
            if (!IsEditable)
                return;
            // The start is read before replacing the text because setting SelectedText moves the
            // caret; with start 3 and text "}" the caret ends at 4, just after the inserted text.
            // Null is treated as an empty string.
            var start = textBox.SelectionStart;
            textBox.SelectedText = text ?? string.Empty;
            textBox.SelectionStart = start + (text ?? string.Empty).Length;
            textBox.SelectionLength = 0;
        }

        /// <summary>Shows what the tokenizer offers at the caret; choosing one completes the word.</summary>
        public void ShowAutocomplete()
        {
            if (Tokenizer == null || !IsEditable)
                return;
            var caret = textBox.SelectionStart;
            // The word may contain dots; only the part after the last dot is replaced. For
            // "order.cu" the prefix is "cu", and with no dot LastIndexOf gives -1, so the whole
            // word is the prefix.
            var word = Tokenizers.WordBefore(textBox.Text, caret);
            var prefix = word.Substring(word.LastIndexOf('.') + 1);
            // At most 50 candidates are shown.
            var completions = Tokenizer.GetCompletions(textBox.Text, caret).Take(50).ToList();
            // Cleared before the empty check, so an empty result leaves no stale items from an
            // earlier request.
            completionMenu.Items.Clear();
            if (completions.Count == 0)
                return;
            foreach (var completion in completions)
            {
                // Each item captures the caret and prefix from the moment the menu opened.
                // Choosing one selects the prefix and replaces it: for "order.cu" with the caret
                // at 8, positions 6 to 8 are selected and inserting "customer" gives
                // "order.customer".
                completionMenu.Items.Add(completion, null, (s, e) =>
                {
                    textBox.Focus();
                    textBox.SelectionStart = caret - prefix.Length;
                    textBox.SelectionLength = prefix.Length;
                    Insert(completion);
                });
            }
            // The index is clamped to the last existing character (0 for empty text), and the menu
            // opens one font height plus 2 pixels below that point.
            var position = textBox.GetPositionFromCharIndex(Math.Max(0, Math.Min(caret, textBox.TextLength - 1)));
            completionMenu.Show(textBox, new Point(position.X, position.Y + textBox.Font.Height + 2));
        }

        private void EditInPopUp()
        {
            using (var form = new Form { Text = "Edit", Size = new Size(600, 400), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false })
            {
                // The nested editor copies the tokenizer, font and text. SupportsFlowScriptPopUp
                // is false so that Ctrl+E inside it cannot open yet another pop-up.
                var editor = new CodeEditorControl { Dock = DockStyle.Fill, Multiline = true, Tokenizer = Tokenizer, SupportsFlowScriptPopUp = false, Font = Font, Text = Text };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(editor);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // The edited text is copied back only when the dialog ends with OK; closing it any
                // other way discards the edits.
                if (form.ShowDialog(FindForm()) == DialogResult.OK)
                    Text = editor.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer and the menu are not in Controls, so they are disposed here; the text
                // box is in Controls and goes with base.Dispose.
                typingTimer.Dispose();
                completionMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
