// Stand-in for ScintillaNET 2.x: the Scintilla editor control and its helper objects (lines,
// ranges, caret, find/replace, auto-complete, indicators, margins, configuration, lexing), built
// over a RichTextBox. As in Scintilla, every position is a UTF-8 byte offset into the text.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum SmartIndent { None, CPP, CPP2, Simple }
    public enum IndicatorStyle { Plain, Squiggle, TT, Diagonal, Strike, Hidden, Box, RoundBox }
    public enum MarginType { Symbol, Number, Back, Fore }
    public enum StylesCommon { Default = 32 }

    /// <summary>The low-level calls the code uses through a cast.</summary>
    public interface INativeScintilla
    {
        void IndicatorClearRange(int start, int length);
        void AutoCSetChooseSingle(bool chooseSingle);
    }

    public class Scintilla : RichTextBox, INativeScintilla, ISupportInitialize
    {
        private readonly Dictionary<int, Indicator> indicators = new Dictionary<int, Indicator>();
        private readonly Dictionary<int, Margin> margins = new Dictionary<int, Margin>();
        private readonly Dictionary<int, Style> styles = new Dictionary<int, Style>();

        public Scintilla()
        {
            AcceptsTab = true;
            WordWrap = false;
            DetectUrls = false;
            HideSelection = false;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            ConfigurationManager = new ConfigurationManager(this);
            Lexing = new Lexing(this);
            Indentation = new Indentation();
            AutoComplete = new AutoComplete(this);
            Caret = new CaretInfo(this);
            GoTo = new GoTo(this);
            Lines = new LineCollection(this);
            Selection = new Selection(this);
            Clipboard = new ClipboardActions(this);
            UndoRedo = new UndoRedo(this);
            FindReplace = new FindReplace(this);
        }

        public ConfigurationManager ConfigurationManager { get; }
        public Lexing Lexing { get; }
        public Indentation Indentation { get; }
        public AutoComplete AutoComplete { get; }
        public CaretInfo Caret { get; }
        public GoTo GoTo { get; }
        public LineCollection Lines { get; }
        public Selection Selection { get; }
        public new ClipboardActions Clipboard { get; }
        public UndoRedo UndoRedo { get; }
        public FindReplace FindReplace { get; }

        public IndexedItems<Indicator> Indicators => new IndexedItems<Indicator>(i => Get(indicators, i, () => new Indicator()));
        public IndexedItems<Margin> Margins => new IndexedItems<Margin>(i => Get(margins, i, () => new Margin()));
        public IndexedItems<Style> Styles => new IndexedItems<Style>(i => Get(styles, i, () => new Style(this, i)));

        private static T Get<T>(Dictionary<int, T> map, int index, Func<T> create)
        {
            if (!map.TryGetValue(index, out var item)) map[index] = item = create();
            return item;
        }

        public bool IsReadOnly
        {
            get => ReadOnly;
            set => ReadOnly = value;
        }

        /// <summary>Length of the text in bytes.</summary>
        public new int TextLength => Encoding.UTF8.GetByteCount(Text);

        /// <summary>Caret position in bytes.</summary>
        public int CurrentPos
        {
            get => ToBytePos(SelectionStart + SelectionLength);
            set => SelectionStart = ToCharPos(value);
        }

        public Range GetRange(int startPosition, int endPosition) => new Range(startPosition, endPosition, this);

        /// <summary>Column of a position, with tabs expanded to the tab width.</summary>
        public int GetColumn(int position)
        {
            var text = Text;
            var index = Math.Min(ToCharPos(position), text.Length);
            var lineStart = index == 0 ? 0 : text.LastIndexOf('\n', index - 1) + 1;
            var column = 0;
            for (var i = lineStart; i < index; i++)
            {
                column = text[i] == '\t' ? (column / Indentation.TabWidth + 1) * Indentation.TabWidth : column + 1;
            }
            return column;
        }

        internal int ToBytePos(int charPos)
        {
            var text = Text;
            charPos = Math.Max(0, Math.Min(charPos, text.Length));
            return Encoding.UTF8.GetByteCount(text.ToCharArray(), 0, charPos);
        }

        internal int ToCharPos(int bytePos)
        {
            var bytes = Encoding.UTF8.GetBytes(Text);
            bytePos = Math.Max(0, Math.Min(bytePos, bytes.Length));
            return Encoding.UTF8.GetCharCount(bytes, 0, bytePos);
        }

        public void BeginInit() { }

        public void EndInit() => Lexing.Colorize();

        void INativeScintilla.IndicatorClearRange(int start, int length) => new Range(start, start + length, this).SetIndicator(0, 0);

        void INativeScintilla.AutoCSetChooseSingle(bool chooseSingle) => AutoComplete.ChooseSingle = chooseSingle;

        /// <summary>Set while the control restyles text, so styling raises no text or selection events.</summary>
        internal int Busy { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            if (Busy > 0) return;
            base.OnTextChanged(e);
            Lexing.ColorizeLater();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (Busy == 0) base.OnSelectionChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (AutoComplete.IsActive && AutoComplete.HandleKey(e.KeyCode)) { e.Handled = e.SuppressKeyPress = true; return; }
            base.OnKeyDown(e);
            if (e.Handled || ReadOnly) return;
            // Inserts spaces up to the next multiple of IndentWidth, e.g. column 6 with width 4
            // gives 4 - 6 % 4 = 2 spaces. An IndentWidth of 0 inserts nothing here, whereas
            // Scintilla then uses the tab width. TabIndents is not consulted, and with a selection
            // the RichTextBox handles Tab itself.
            if (e.KeyCode == Keys.Tab && !e.Control && !Indentation.UseTabs && SelectionLength == 0)
            {
                SelectedText = new string(' ', Indentation.IndentWidth - GetColumn(CurrentPos) % Math.Max(1, Indentation.IndentWidth));
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Return && Indentation.SmartIndentType != SmartIndent.None)
            {
                var line = Lines.FromPosition(CurrentPos).Text;
                var indent = new string(line.TakeWhile(c => c == ' ' || c == '\t').ToArray());
                // CPP and CPP2 act alike here, and the extra indent after "{" is spaces even when
                // UseTabs is set.
                if (Indentation.SmartIndentType != SmartIndent.Simple && line.TrimEnd().EndsWith("{")) indent += new string(' ', Indentation.IndentWidth);
                SelectedText = "\n" + indent;
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            AutoComplete.KeyPressStarted();
            try
            {
                base.OnKeyPress(e);
            }
            finally
            {
                AutoComplete.KeyPressEnded(e);
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (!AutoComplete.HasFocus) AutoComplete.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) AutoComplete.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Indexer over numbered items (indicators, margins, styles).</summary>
    public class IndexedItems<T>
    {
        private readonly Func<int, T> get;
        internal IndexedItems(Func<int, T> get) => this.get = get;
        public T this[int index] => get(index);
        public T this[StylesCommon index] => get((int)index);
    }

    public class Indicator
    {
        public IndicatorStyle Style { get; set; } = IndicatorStyle.Squiggle;
        public Color Color { get; set; } = Color.Green;
    }

    /// <summary>Margin settings; this stand-in keeps them but draws no margin.</summary>
    public class Margin
    {
        public MarginType Type { get; set; } = MarginType.Symbol;
        public int Width { get; set; }
    }

    public class Style
    {
        private readonly Scintilla owner;
        private readonly int index;

        internal Style(Scintilla owner, int index)
        {
            this.owner = owner;
            this.index = index;
        }

        /// <summary>
        /// Only the default style (32) changes anything: every other index ignores font and size
        /// and reports the control's own font, whereas Scintilla keeps a font per style.
        /// </summary>
        public Font Font
        {
            get => owner.Font;
            set { if (index == (int)StylesCommon.Default && value != null) owner.Font = value; }
        }

        public float Size
        {
            get => owner.Font.SizeInPoints;
            set { if (index == (int)StylesCommon.Default) owner.Font = new Font(owner.Font.FontFamily, value, owner.Font.Style); }
        }
    }

    public class Indentation
    {
        public bool ShowGuides { get; set; }
        public int IndentWidth { get; set; } = 4;
        public int TabWidth { get; set; } = 8;
        public bool TabIndents { get; set; }
        public bool UseTabs { get; set; } = true;
        public SmartIndent SmartIndentType { get; set; }
    }

    public class ConfigurationManager
    {
        private readonly Scintilla owner;
        private string language;

        internal ConfigurationManager(Scintilla owner) => this.owner = owner;

        /// <summary>Folder of custom style files; this stand-in colours by its own rules.</summary>
        public string CustomLocation { get; set; }

        /// <summary>The lexer language: xml, html, css, cpp, sql, mssql, plsql.</summary>
        public string Language
        {
            get => language;
            set { language = value; owner.Lexing.Colorize(); }
        }
    }

    /// <summary>Syntax colouring by a few regular expressions per language.</summary>
    public class Lexing
    {
        private static readonly string SqlKeywords = @"\b(select|from|where|and|or|not|insert|into|values|update|set|delete|create|alter|drop|table|view|procedure|function|begin|end|declare|as|is|null|join|inner|left|right|outer|on|group|by|order|having|union|all|distinct|case|when|then|else|exec|execute|return|if|in|exists|like|between|top|with|commit|rollback)\b";
        private static readonly string CppKeywords = @"\b(if|else|for|while|do|return|switch|case|break|continue|new|null|true|false|var|int|string|bool|double|void|class|public|private|static)\b";
        private readonly Scintilla owner;
        private Timer timer;

        internal Lexing(Scintilla owner) => this.owner = owner;

        /// <summary>
        /// Colouring waits until 300 ms after the last text change, and each change restarts the
        /// wait, whereas Scintilla styles text as it changes.
        /// </summary>
        internal void ColorizeLater()
        {
            if (owner.ConfigurationManager.Language == null || owner.IsDisposed) return;
            if (timer == null)
            {
                timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) => { timer.Stop(); Colorize(); };
            }
            timer.Stop();
            timer.Start();
        }

        public void Colorize()
        {
            var language = owner.ConfigurationManager.Language?.ToLowerInvariant();
            // Very large texts stay plain: restyling them through the selection is too slow.
            if (language == null || owner.Text.Length > 200000) return;
            var rules = new List<KeyValuePair<Regex, Color>>();
            switch (language)
            {
                case "xml":
                case "html":
                    rules.Add(Rule(@"</?[\w:.-]+|/?>", Color.Blue));
                    rules.Add(Rule(@"\s[\w:.-]+(?==)", Color.Red));
                    rules.Add(Rule("\"[^\"]*\"|'[^']*'", Color.Purple));
                    rules.Add(Rule(@"<!--.*?-->", Color.Green, RegexOptions.Singleline));
                    break;
                case "css":
                    rules.Add(Rule(@"[\w-]+(?=\s*:)", Color.Red));
                    rules.Add(Rule(@"/\*.*?\*/", Color.Green, RegexOptions.Singleline));
                    break;
                case "cpp":
                    rules.Add(Rule(CppKeywords, Color.Blue));
                    rules.Add(Rule("\"[^\"\\n]*\"", Color.Brown));
                    rules.Add(Rule(@"//[^\n]*|/\*.*?\*/", Color.Green, RegexOptions.Singleline));
                    break;
                // Every other language, including mssql, plsql or a name with no rules here, gets
                // the SQL rules.
                default:
                    rules.Add(Rule(SqlKeywords, Color.Blue, RegexOptions.IgnoreCase));
                    rules.Add(Rule(@"'[^']*'", Color.Red));
                    rules.Add(Rule(@"--[^\n]*|/\*.*?\*/", Color.Green, RegexOptions.Singleline));
                    break;
            }
            owner.Busy++;
            var start = owner.SelectionStart;
            var length = owner.SelectionLength;
            try
            {
                var text = owner.Text;
                owner.Select(0, text.Length);
                owner.SelectionColor = owner.ForeColor;
                foreach (var rule in rules)
                {
                    foreach (Match match in rule.Key.Matches(text))
                    {
                        owner.Select(match.Index, match.Length);
                        owner.SelectionColor = rule.Value;
                    }
                }
            }
            finally
            {
                owner.Select(start, length);
                owner.Busy--;
            }
        }

        private static KeyValuePair<Regex, Color> Rule(string pattern, Color color, RegexOptions options = RegexOptions.None) =>
            new KeyValuePair<Regex, Color>(new Regex(pattern, options), color);
    }

    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int number)
        {
            this.owner = owner;
            Number = number;
        }

        public int Number { get; }
        public int StartPosition => owner.ToBytePos(owner.GetFirstCharIndexFromLine(Number));

        public string Text
        {
            get
            {
                var lines = owner.Text.Split('\n');
                return Number < lines.Length ? lines[Number].TrimEnd('\r') : string.Empty;
            }
        }
    }

    public class LineCollection
    {
        private readonly Scintilla owner;
        internal LineCollection(Scintilla owner) => this.owner = owner;

        public int Count => owner.Text.Count(c => c == '\n') + 1;
        public Line this[int index] => new Line(owner, Math.Max(0, Math.Min(index, Count - 1)));
        public Line FromPosition(int position) => new Line(owner, owner.GetLineFromCharIndex(owner.ToCharPos(position)));
    }

    /// <summary>A span of the text between two byte positions.</summary>
    public class Range
    {
        private readonly Scintilla owner;

        public Range(int start, int end, Scintilla scintilla)
        {
            Start = start;
            End = end;
            owner = scintilla;
        }

        public int Start { get; }
        public int End { get; }
        public int Length => End - Start;
        public Line StartingLine => owner.Lines.FromPosition(Start);

        /// <summary>Marks the range with an indicator (value 0 clears the marking).</summary>
        public void SetIndicator(int indicator, int value)
        {
            var style = owner.Indicators[indicator];
            int selStart = owner.SelectionStart, selLength = owner.SelectionLength;
            int from = owner.ToCharPos(Start), to = owner.ToCharPos(End);
            owner.Busy++;
            owner.Select(from, Math.Max(0, to - from));
            // Clearing resets the back colour and font over the whole range for all indicators,
            // not just the given one. Every non-box, non-hidden style shows as a plain underline
            // rather than its own shape.
            if (value == 0)
            {
                owner.SelectionBackColor = owner.BackColor;
                owner.SelectionFont = owner.Font;
            }
            else if (style.Style == IndicatorStyle.Box || style.Style == IndicatorStyle.RoundBox)
            {
                owner.SelectionBackColor = Color.FromArgb(255, ControlPaint.LightLight(style.Color));
            }
            else if (style.Style != IndicatorStyle.Hidden)
            {
                owner.SelectionFont = new Font(owner.Font, owner.Font.Style | FontStyle.Underline);
            }
            owner.Select(selStart, selLength);
            owner.Busy--;
        }
    }

    public class CaretInfo
    {
        private readonly Scintilla owner;
        internal CaretInfo(Scintilla owner) => this.owner = owner;

        public int Position
        {
            get => owner.CurrentPos;
            set => owner.CurrentPos = value;
        }

        public int LineNumber => owner.GetLineFromCharIndex(owner.SelectionStart);
    }

    public class GoTo
    {
        private readonly Scintilla owner;
        internal GoTo(Scintilla owner) => this.owner = owner;

        public void Line(int number)
        {
            var index = owner.GetFirstCharIndexFromLine(Math.Max(0, Math.Min(number, owner.Lines.Count - 1)));
            owner.Select(Math.Max(0, index), 0);
            owner.ScrollToCaret();
        }

        public void Position(int position)
        {
            owner.Select(owner.ToCharPos(position), 0);
            owner.ScrollToCaret();
        }

        public void ShowGoToDialog()
        {
            var value = Prompt.Show(owner, "Go to Line", $"Line number (1 - {owner.Lines.Count}):", (owner.Caret.LineNumber + 1).ToString());
            if (int.TryParse(value, out var line)) Line(line - 1);
        }
    }

    public class Selection
    {
        private readonly Scintilla owner;
        internal Selection(Scintilla owner) => this.owner = owner;

        public void SelectAll() => owner.SelectAll();
    }

    public class ClipboardActions
    {
        private readonly Scintilla owner;
        internal ClipboardActions(Scintilla owner) => this.owner = owner;

        public bool CanCopy => owner.SelectionLength > 0;
        public bool CanCut => owner.SelectionLength > 0 && !owner.ReadOnly;
        public bool CanPaste => !owner.ReadOnly && System.Windows.Forms.Clipboard.ContainsText();
        public void Copy() { if (CanCopy) owner.Copy(); }
        public void Cut() { if (CanCut) owner.Cut(); }
        public void Paste() { if (CanPaste) owner.SelectedText = System.Windows.Forms.Clipboard.GetText(); }
    }

    public class UndoRedo
    {
        private readonly Scintilla owner;
        internal UndoRedo(Scintilla owner) => this.owner = owner;

        public bool CanUndo => owner.CanUndo;
        public bool CanRedo => owner.CanRedo;
        public void Undo() => owner.Undo();
        public void Redo() => owner.Redo();
        public void EmptyUndoBuffer() => owner.ClearUndo();
    }

    public class FindReplace
    {
        private readonly Scintilla owner;
        private string lastFind = string.Empty;
        private string lastReplace = string.Empty;

        internal FindReplace(Scintilla owner) => this.owner = owner;

        /// <summary>The find/replace window while it is open (this stand-in opens none, so null).</summary>
        public System.Windows.Forms.Form Window { get; internal set; }

        /// <summary>Every occurrence of the text inside the range, ignoring case.</summary>
        public List<Range> FindAll(Range searchRange, string searchString)
        {
            var result = new List<Range>();
            if (string.IsNullOrEmpty(searchString)) return result;
            var text = owner.Text;
            int from = owner.ToCharPos(searchRange.Start), to = owner.ToCharPos(searchRange.End);
            for (var i = text.IndexOf(searchString, from, StringComparison.OrdinalIgnoreCase);
                 i >= 0 && i + searchString.Length <= to;
                 i = text.IndexOf(searchString, i + searchString.Length, StringComparison.OrdinalIgnoreCase))
            {
                result.Add(new Range(owner.ToBytePos(i), owner.ToBytePos(i + searchString.Length), owner));
            }
            return result;
        }

        /// <summary>Asks for a text and selects its next occurrence after the caret, wrapping round.</summary>
        public void ShowFind()
        {
            var text = Prompt.Show(owner, "Find", "Find what:", owner.SelectedText.Length > 0 ? owner.SelectedText : lastFind);
            if (string.IsNullOrEmpty(text)) return;
            lastFind = text;
            FindNext(text);
        }

        /// <summary>Asks for a text and its replacement and replaces every occurrence.</summary>
        public void ShowReplace()
        {
            if (owner.ReadOnly) { ShowFind(); return; }
            var find = Prompt.Show(owner, "Replace", "Find what:", owner.SelectedText.Length > 0 ? owner.SelectedText : lastFind);
            if (string.IsNullOrEmpty(find)) return;
            var replace = Prompt.Show(owner, "Replace", "Replace with:", lastReplace);
            if (replace == null) return;
            lastFind = find;
            lastReplace = replace;
            foreach (var range in FindAll(new Range(0, owner.TextLength, owner), find).AsEnumerable().Reverse())
            {
                int from = owner.ToCharPos(range.Start), to = owner.ToCharPos(range.End);
                owner.Select(from, to - from);
                owner.SelectedText = replace;
            }
        }

        private void FindNext(string text)
        {
            var all = owner.Text;
            var start = owner.SelectionStart + owner.SelectionLength;
            var index = all.IndexOf(text, Math.Min(start, all.Length), StringComparison.OrdinalIgnoreCase);
            if (index < 0) index = all.IndexOf(text, StringComparison.OrdinalIgnoreCase);
            if (index < 0) { MessageBox.Show(owner, $"'{text}' was not found.", "Find"); return; }
            owner.Select(index, text.Length);
            owner.ScrollToCaret();
        }
    }

    /// <summary>The completion list shown under the caret.</summary>
    public class AutoComplete : IDisposable
    {
        private readonly Scintilla owner;
        private readonly ListBox list = new ListBox { IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle };
        private readonly ToolStripDropDown popup = new ToolStripDropDown { AutoClose = false, Padding = Padding.Empty, AutoSize = false };
        private List<string> items = new List<string>();
        private int anchor;
        private bool inKeyPress;
        private int keyPressCaret;
        private bool shownInKeyPress;

        internal AutoComplete(Scintilla owner)
        {
            this.owner = owner;
            popup.Items.Add(new ToolStripControlHost(list) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
            list.DoubleClick += (s, e) => Complete();
            list.KeyDown += (s, e) => { if (HandleKey(e.KeyCode)) e.Handled = true; };
        }

        public bool IsCaseSensitive { get; set; } = true;
        public int MaxHeight { get; set; } = 5;
        /// <summary>Characters that close the list when typed.</summary>
        public string StopCharacters { get; set; } = string.Empty;
        public bool DropRestOfWord { get; set; }
        /// <summary>
        /// Never used here, since entries arrive already split as a sequence.
        /// </summary>
        public char ListSeparator { get; set; } = ' ';
        public bool IsActive => popup.Visible;
        internal bool ChooseSingle { get; set; }
        internal bool HasFocus => list.Focused;

        /// <summary>
        /// Shows the list; the last lengthEntered characters before the caret are the typed
        /// prefix that a chosen entry replaces. Called while a key is being typed, the prefix is
        /// the typed character if it reaches the text.
        /// </summary>
        public void Show(int lengthEntered, IEnumerable<string> list)
        {
            items = (list ?? Enumerable.Empty<string>()).ToList();
            var caret = owner.SelectionStart;
            anchor = inKeyPress ? keyPressCaret : Math.Max(0, caret - lengthEntered);
            shownInKeyPress = inKeyPress;
            if (items.Count == 0) return;
            // When the list is shown while a key is being typed, a single entry is not inserted
            // automatically even with ChooseSingle set, unlike Scintilla.
            if (ChooseSingle && items.Count == 1 && !inKeyPress) { Insert(items[0]); return; }
            Filter();
            var height = Math.Max(1, Math.Min(MaxHeight, this.list.Items.Count)) * this.list.ItemHeight + 4;
            var width = Math.Max(120, items.Max(i => TextRenderer.MeasureText(i, owner.Font).Width) + 24);
            popup.Items[0].Size = new Size(width, height);
            popup.Size = new Size(width, height);
            var point = owner.GetPositionFromCharIndex(Math.Min(caret, owner.TextLength == 0 ? 0 : owner.Text.Length));
            popup.Show(owner, new Point(point.X, point.Y + owner.Font.Height + 2));
        }

        public void Cancel() => popup.Close();

        internal void KeyPressStarted()
        {
            inKeyPress = true;
            keyPressCaret = owner.SelectionStart;
        }

        internal void KeyPressEnded(KeyPressEventArgs e)
        {
            inKeyPress = false;
            var shownNow = shownInKeyPress;
            shownInKeyPress = false;
            if (!IsActive) return;
            if (shownNow)
            {
                // The typed character becomes the prefix once the control has inserted it.
                if (!e.Handled) owner.BeginInvoke(new Action(Filter));
                return;
            }
            if (!e.Handled && !char.IsControl(e.KeyChar) && StopCharacters.IndexOf(e.KeyChar) >= 0) { Cancel(); return; }
            owner.BeginInvoke(new Action(Filter));
        }

        internal bool HandleKey(Keys key)
        {
            switch (key)
            {
                case Keys.Escape: Cancel(); return true;
                case Keys.Enter:
                case Keys.Tab: Complete(); return true;
                case Keys.Up:
                case Keys.Down:
                    if (list.Items.Count == 0) return true;
                    list.SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.SelectedIndex + (key == Keys.Down ? 1 : -1)));
                    return true;
                case Keys.Left:
                case Keys.Right:
                    Cancel();
                    return false;
                default:
                    return false;
            }
        }

        private void Filter()
        {
            var caret = owner.SelectionStart;
            if (caret < anchor) { Cancel(); return; }
            var typed = owner.Text.Substring(anchor, caret - anchor);
            var comparison = IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var shown = items.Where(i => i.StartsWith(typed, comparison)).ToArray();
            list.BeginUpdate();
            list.Items.Clear();
            // When no entry starts with the typed prefix, all entries stay listed, whereas
            // Scintilla by default hides the list when nothing matches.
            list.Items.AddRange(shown.Length > 0 ? shown : items.ToArray());
            list.EndUpdate();
            if (list.Items.Count > 0) list.SelectedIndex = 0;
        }

        private void Complete()
        {
            var item = list.SelectedItem as string;
            Cancel();
            if (item != null) Insert(item);
            owner.Focus();
        }

        private void Insert(string item)
        {
            var text = owner.Text;
            var caret = Math.Min(owner.SelectionStart, text.Length);
            var end = caret;
            if (DropRestOfWord)
            {
                while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) end++;
            }
            var start = Math.Min(anchor, caret);
            owner.Select(start, end - start);
            owner.SelectedText = item;
        }

        public void Dispose() => popup.Dispose();
    }

    /// <summary>A small modal input box for the find and go-to dialogs.</summary>
    internal static class Prompt
    {
        public static string Show(IWin32Window owner, string title, string label, string value)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 90), ShowInTaskbar = false })
            {
                var text = new TextBox { Text = value, Location = new Point(10, 30), Width = 280 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 58) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 58) };
                form.Controls.AddRange(new Control[] { new Label { Text = label, Location = new Point(10, 8), AutoSize = true }, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? text.Text : null;
            }
        }
    }
}
