/*
 * Hosts a pop-up editor with two Scintilla panes, one for an HTML template and one for its
 * stylesheet, that checks the text while the user types and offers context-sensitive autocomplete
 * for the template's custom tags and variables. Bind loads the task config's texts, snapshots
 * them, fills the variable lists and raises TypingStopped for a first validation pass. After that,
 * the key handlers restart a 750 ms typing timer whose tick validates whichever tab is selected.
 * Validation builds a sorted list of HtmlValidationError entries, hands it to an
 * HtmlValidationErrorHandler that the caret and the next/previous buttons navigate, and paints
 * indicator 0 under each error. The edited texts reach the caller through OutputHtmlText and
 * OutputCssText only after BeforeFormClose(true); otherwise the originals come back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using HtmlAgilityPack;
using ElbeRix.Flow.Connector.Html2Pdf;
using ElbeRix.Flow.Connector.Html2Pdf.Validation;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.DotNet;
using ScintillaNET;
using Range = ScintillaNET.Range;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf.Editors;

public partial class HtmlEditorPopUpForm : Form
{
    #region - VARIABLE DECLARATIONS -
    /// <summary>
    /// Built in Bind from the helpLinkBase app setting plus a fixed path, and null until Bind runs,
    /// so both help handlers depend on Bind having been called.
    /// </summary>
    private string helpLinkUrl;
    /// <summary>
    /// Snapshots taken in Bind. The output properties return them when the user did not confirm,
    /// and the closing handler compares them with the editors to decide whether to warn.
    /// </summary>
    private string originalHtmlText;
    private string originalCssText;
    /// <summary>
    /// Set together by BeforeFormClose. They are true only after the user confirmed, which switches
    /// the output properties to the live editor text and skips the unsaved-changes prompt.
    /// </summary>
    private bool savedHtmlText;
    private bool savedCssText;
    private readonly Html2PdfConnector connector;
    private readonly Scintilla scintillaHtml;
    private readonly Scintilla scintillaCss;
    /// <summary>
    /// Hold the latest HTML and CSS error lists. Each validation resets them to null first and
    /// leaves them null when it finds nothing, so every navigation helper checks for null or an
    /// empty list before using them.
    /// </summary>
    private HtmlValidationErrorHandler htmlValidationErrorHandler;
    private HtmlValidationErrorHandler cssValidationErrorHandler;
    /// <summary>
    /// False while the user is typing, because ToggleTypingTimer clears it, and true once the
    /// typing timer has fired. OnTypingStopped uses it to skip blank text only on timer-driven
    /// runs.
    /// </summary>
    private bool shouldDoValidation;
    /// <summary>
    /// Kept from Bind so the PDF preview can copy the full config; null before Bind.
    /// </summary>
    private Html2PdfTaskConfig taskConfig;
    /// <summary>
    /// Filled by RefreshAutoCompleteList: table variable names for iterate table values, and dotted
    /// flow variable paths offered after '{'.
    /// </summary>
    private readonly List<string> tableVariableAutoCompleteList = new List<string>();
    private readonly List<string> flowVariableAutoCompleteList = new List<string>();
    /// <summary>
    /// Scratch list rebuilt on each Ctrl+Space whose entries depend on the caret context, such as a
    /// tag's absent attributes or example barcode contents.
    /// </summary>
    private readonly List<string> dynamicAutoCompleteList = new List<string>();
    /// <summary>
    /// Values offered inside a barcode type attribute. The entries contain underscores, which is
    /// why this list is shown with '|' as the separator.
    /// </summary>
    private readonly List<string> barcodeTypeAutoCompleteList = new List<string>
    {
        "AZTEC","CODABAR","CODE_39","CODE_128","DATA_MATRIX","EAN_8","EAN_13",
        "ITF","PDF_417","QR_CODE","UPC_A","MSI","PLESSEY",
    };
    /// <summary>
    /// Offered for barcode margin values.
    /// </summary>
    private readonly List<string> smallNumbersAutoCompleteList = new List<string>
    {
        "0", "1", "2", "3", "4"
    };
    /// <summary>
    /// Offered for iterate preview values and designtime repeat values.
    /// </summary>
    private readonly List<string> mediumNumbersAutoCompleteList = new List<string>
    {
        "0", "1","5", "10", "15", "20", "30", "50", "100"
    };
    /// <summary>
    /// Offered for barcode height and width values.
    /// </summary>
    private readonly List<string> largeNumbersAutoCompleteList = new List<string>
    {
        "50", "100", "200", "350", "500"
    };
    /// <summary>
    /// Rotated into the hint label by HintTimer_Tick once a status message has been shown for its
    /// interval.
    /// </summary>
    private readonly List<string> hintList = new List<string>
    {
        "Tip: Ctrl+Space triggers the context-sensitive autocomplete menu",
        "Tip: Type a curly brace: { to show the flow variable autocomplete menu",
        "Tip: Inside iterate tags, type \"@\" or Ctrl+Space to show available table columns",
    };
    /// <summary>
    /// Alternative texts that HintTimer_Tick picks in 4 of every 100 possible draws instead of a
    /// tip.
    /// </summary>
    private readonly List<string> quoteList = new List<string>
    {
        "\"The creative adult is the child who survived.\" -- Ursula Leguin",
        "\"The desire to create is one of the deepest yearnings of the human soul.\" -- Dieter F. Uchtdorf",
        "\"Everything you can imagine is real.\" -- Pablo Picasso",
        "\"You can't use up creativity. The more you use the more you have.\" -- Maya Angelou",
        "\"Creativity is intelligence having fun.\" -- Albert Einstein",
        "\"The chief enemy of creativity is \"good\" sense.\" -- Pablo Picasso",
    };
    /// <summary>
    /// DisplayHint overwrites its interval for each message, and the tick handler stops it, so it
    /// fires once per message.
    /// </summary>
    private readonly Timer hintTimer = new Timer { Interval = 3000 };
    /// <summary>
    /// Debounce timer. Each key restarts it, so validation runs 750 ms after the last key rather
    /// than on every keystroke.
    /// </summary>
    private readonly Timer typingTimer = new Timer { Interval = 750 };
    #endregion
    
    /// <summary>
    /// Builds both Scintilla editors in code and docks them into their designer panels. The
    /// connector is kept for parsing the task during validation and for the PDF preview. No text is
    /// loaded here, so Bind must follow before the form is used.
    /// </summary>
    public HtmlEditorPopUpForm(Html2PdfConnector connector)
    {
        this.connector = connector;
        MinimumSize = new Size(800, 600);
        InitializeComponent();

        // The designer buttons get their arrow images here, from the project resources.
        showPreviousCssMessageButton.Image = Properties.Resources.br_prev;
        showNextCssMessageButton.Image = Properties.Resources.br_next;
        showPreviousHtmlMessageButton.Image = Properties.Resources.br_prev;
        showNextHtmlMessageButton.Image = Properties.Resources.br_next;

        hintTimer.Tick += HintTimer_Tick;
        typingTimer.Tick += TypingTimer_Tick;

        #region - SCINTILLA CODE EDITOR HTML -
        // HTML editor: its key handlers drive autocomplete and the typing timer, and
        // SelectionChanged refreshes the error message for the caret.
        scintillaHtml = new Scintilla();
        ((System.ComponentModel.ISupportInitialize)(scintillaHtml)).BeginInit();
        scintillaHtml.BackColor = System.Drawing.SystemColors.ControlLight;
        // Points Scintilla's configuration manager at a custom Styles location for its language
        // settings.
        scintillaHtml.ConfigurationManager.CustomLocation = "Styles";
        scintillaHtml.Dock = System.Windows.Forms.DockStyle.Fill;
        scintillaHtml.KeyUp += ScintillaHtmlKeyUp;
        scintillaHtml.KeyPress += ScintillaHtmlKeyPress;
        scintillaHtml.KeyDown += ScintillaHtmlKeyDown;
        ((System.ComponentModel.ISupportInitialize)(scintillaHtml)).EndInit();
        scintillaHtml.SelectionChanged += ScintillaHtmlSelectionChanged;
        scintillaHtml.Indentation.ShowGuides = true;
        scintillaHtml.Indentation.IndentWidth = 4;
        scintillaHtml.Indentation.TabIndents = true;
        scintillaHtml.Indentation.UseTabs = false;
        scintillaHtml.Indentation.SmartIndentType = SmartIndent.Simple;
        // Indicator 0 is the one MarkErrors paints red under each error range.
        scintillaHtml.Indicators[0].Style = IndicatorStyle.RoundBox;
        // Margin 0 shows line numbers. Its starting width of 23 px equals what
        // UpdateScintillaLineNumberMarginWidth computes for any file of up to 99 lines (2 digits *
        // 10 + 3).
        scintillaHtml.Margins[0].Type = MarginType.Number;
        scintillaHtml.Margins[0].Width = 23;
        scintillaHtml.Margins[2].Type = MarginType.Symbol;
        scintillaHtml.Margins[2].Width = 20;
        // Case-insensitive matching lets a typed prefix such as qr still filter the list down to
        // QR_CODE.
        scintillaHtml.AutoComplete.IsCaseSensitive = false;
        scintillaHtml.BackColor = Color.FromKnownColor(KnownColor.Window);
        // If setting the language throws, the exception is swallowed so the form still opens.
        try
        {
            scintillaHtml.ConfigurationManager.Language = "html";
        }
        catch { }
        scintillaHtmlPanel.Controls.Add(scintillaHtml);
        #endregion

        #region - SCINTILLA CODE EDITOR CSS -
        // CSS editor, set up like the HTML one. Its key press handler is empty, so this editor
        // gets no autocomplete, only the typing timer and the margin updates.
        scintillaCss = new Scintilla();
        ((System.ComponentModel.ISupportInitialize)(scintillaCss)).BeginInit();
        scintillaCss.BackColor = System.Drawing.SystemColors.ControlLight;
        scintillaCss.ConfigurationManager.CustomLocation = "Styles";
        scintillaCss.Dock = System.Windows.Forms.DockStyle.Fill;
        scintillaCss.KeyUp += ScintillaCssKeyUp;
        scintillaCss.KeyPress += ScintillaCssKeyPress;
        scintillaCss.KeyDown += ScintillaCssKeyDown;
        ((System.ComponentModel.ISupportInitialize)(scintillaCss)).EndInit();
        scintillaCss.SelectionChanged += ScintillaCssSelectionChanged;
        scintillaCss.Indicators[0].Style = IndicatorStyle.RoundBox;
        scintillaCss.Indentation.ShowGuides = true;
        scintillaCss.Indentation.IndentWidth = 4;
        scintillaCss.Indentation.TabIndents = true;
        scintillaCss.Indentation.UseTabs = false;
        scintillaCss.Indentation.SmartIndentType = SmartIndent.Simple;
        scintillaCss.Margins[0].Type = MarginType.Number;
        scintillaCss.Margins[0].Width = 23;
        scintillaCss.Margins[2].Type = MarginType.Symbol;
        scintillaCss.Margins[2].Width = 20;
        scintillaCss.AutoComplete.IsCaseSensitive = false;
        scintillaCss.BackColor = Color.FromKnownColor(KnownColor.Window);
        try
        {
            scintillaCss.ConfigurationManager.Language = "css";
        }
        catch { }
        // A single subscription serves both editors, because OnTypingStopped checks the selected
        // tab to decide which text to validate.
        TypingStopped += OnTypingStopped;
        scintillaCssPanel.Controls.Add(scintillaCss);
        #endregion

        scintillaHtml.Focus();
    }

    /// <summary>
    /// Unhooks the typing event and disposes both timers when the form is finalized.
    /// </summary>
    ~HtmlEditorPopUpForm()
    {
        TypingStopped -= OnTypingStopped;
        hintTimer.Dispose();
        typingTimer.Dispose();
    }

    /// <summary>
    /// Loads the task config into the editors, treating a null Html or Stylesheet as empty, and
    /// records the originals used on close and by the output properties. It also attaches the
    /// closing prompt, so each call adds one more handler and it is meant to run once per form.
    /// Raising TypingStopped at the end runs a first validation while shouldDoValidation is still
    /// false, so even an empty template gets checked and reports its absent html tags.
    /// </summary>
    public void Bind(Html2PdfTaskConfig html2PdfTaskConfig)
    {
        taskConfig = html2PdfTaskConfig;
        // The chained assignment keeps the editor text and the snapshot identical, so an untouched
        // editor compares equal when the form closes.
        scintillaHtml.Text = originalHtmlText = html2PdfTaskConfig.Html ?? string.Empty;
        UpdateScintillaLineNumberMarginWidth(scintillaHtml);
        scintillaCss.Text = originalCssText = html2PdfTaskConfig.Stylesheet ?? string.Empty;
        UpdateScintillaLineNumberMarginWidth(scintillaCss);
        FormClosing += FlowScriptPopUpForm_FormClosing;
        helpLinkUrl = System.Configuration.ConfigurationManager.AppSettings["helpLinkBase"] + "flow-studio/connectors/printing/html-pdf";
        // Html2PdfCurrent.VariableSpace supplies the variables. A null space leaves both lists
        // empty.
        RefreshAutoCompleteList(Html2PdfCurrent.VariableSpace);
        TypingStopped?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Replaces the current status message once its interval ends. rnd.Next(0, 100) returns 0 to 99
    /// and only 0 to 3 fail the test, so 96 of 100 possible draws show a random tip and 4 show a
    /// quote.
    /// </summary>
    private void HintTimer_Tick(object sender, EventArgs e)
    {
        hintTimer.Stop();
        var rnd = new Random();
        var shouldShowHint = rnd.Next(0, 100) > 3;
        hintLabel.Text = shouldShowHint ? hintList[rnd.Next(hintList.Count)] : quoteList[rnd.Next(quoteList.Count)];
    }

    /// <summary>
    /// Marks this run as timer-driven before validating, so OnTypingStopped skips validation when
    /// the current editor is blank.
    /// </summary>
    private void TypingTimer_Tick(object sender, EventArgs e)
    {
        shouldDoValidation = true;
        typingTimer.Stop();
        OnTypingStopped(this, e);
    }

    /// <summary>
    /// Shows a status message for timeMs milliseconds. Stopping first restarts the countdown, so a
    /// tick scheduled for an older message cannot cut the new one short.
    /// </summary>
    private void DisplayHint(string message, int timeMs = 3000)
    {
        hintTimer.Stop();
        hintLabel.Text = message;
        hintTimer.Interval = timeMs;
        hintTimer.Start();
    }

    /// <summary>
    /// Returns the edited text only when BeforeFormClose(true) ran. After a cancel or a plain close
    /// the caller gets back what Bind received, with null turned into an empty string.
    /// </summary>
    internal string OutputHtmlText => savedHtmlText ? scintillaHtml.Text : originalHtmlText;

    internal string OutputCssText => savedCssText ? scintillaCss.Text : originalCssText;

    /// <summary>
    /// Rebuilds the autocomplete sources from scratch. Both lists are cleared before the null
    /// check, so stale names never survive a refresh. Both are sorted ordinally, which puts
    /// upper-case names before lower-case ones.
    /// </summary>
    private void RefreshAutoCompleteList(IVariableSpace variableSpace)
    {
        tableVariableAutoCompleteList.Clear();
        flowVariableAutoCompleteList.Clear();
        if (variableSpace == null) return;

        var variables = variableSpace.ToList();

        flowVariableAutoCompleteList.AddRange(GetAutoCompleteList(variables));
        flowVariableAutoCompleteList.Sort(StringComparer.Ordinal);
        tableVariableAutoCompleteList.AddRange(variableSpace.OfType<TableVariable>().Select(v => v.Name.ToString()));
        tableVariableAutoCompleteList.Sort(StringComparer.Ordinal);
    }

    /// <summary>
    /// Keeps only simple and record variables. A simple variable contributes its ToString() text
    /// and a record contributes its flattened member paths. Every other kind, tables included, is
    /// dropped. The culture-based ordering here is replaced by the ordinal sort in the caller.
    /// </summary>
    private static IOrderedEnumerable<string> GetAutoCompleteList(IEnumerable<WorkflowVariable> variables)
    {
        return variables.Where(v => v is SimpleVariable || v is RecordVariable).SelectMany(v => v is SimpleVariable ? Enumerable.Repeat(v.ToString(), 1) : GetRecordMembers((RecordVariable)v)).OrderBy(s => s);
    }

    /// <summary>
    /// Flattens a record into dotted paths, recursing into nested records. Example: a record Order
    /// with simple member Id and record member Customer holding simple Name yields Order.Id and
    /// Order.Customer.Name, because the nested call returns Customer.Name and this level prefixes
    /// Order. A nested record is not listed itself, and one with no members adds nothing.
    /// </summary>
    private static IEnumerable<string> GetRecordMembers(RecordVariable r)
    {
        var innerList = new List<string>();
        foreach (var member in r.Members)
        {
            if (member.Value is SimpleVariable)
            {
                innerList.Add(r.Name + "." + member.Key);
            }
            var innerRecordVariable = member.Value as RecordVariable;
            if (innerRecordVariable?.Members.Count > 0)
            {
                innerList.AddRange(GetRecordMembers(innerRecordVariable).Select(innerRecord => r.Name + "." + innerRecord));
            }
        }
        return innerList;
    }

    /// <summary>
    /// Shows the error at the caret by asking the handler with the caret's line and column. When
    /// the caret is not on an error, the panel shows the total count instead. Nothing happens while
    /// no handler exists, that is, until a validation has found errors.
    /// </summary>
    private void PrintCurrentHtmlValidationError(bool shouldFocus)
    {
        if (htmlValidationErrorHandler == null) return;

        var currentPosition = scintillaHtml.CurrentPos;

        var col = scintillaHtml.GetColumn(currentPosition);
        var line = scintillaHtml.Caret.LineNumber;
        var currentHtmlValidationError = htmlValidationErrorHandler.GetCurrentFrom(line, col);

        if (currentHtmlValidationError != null)
        {
            PrintHtmlError(currentHtmlValidationError, shouldFocus);
            ToggleNextPrevHtmlMessageButtons();
        }
        else
        {
            ShowTotalHtmlMessages();
        }
    }

    private void PrintCurrentCssValidationError(bool shouldFocus)
    {
        if (cssValidationErrorHandler == null) return;

        var currentPosition = scintillaCss.CurrentPos;

        var col = scintillaCss.GetColumn(currentPosition);
        var line = scintillaCss.Caret.LineNumber;
        var currentHtmlValidationError = cssValidationErrorHandler.GetCurrentFrom(line, col);

        if (currentHtmlValidationError != null)
        {
            PrintCssError(currentHtmlValidationError, shouldFocus);
            ToggleNextPrevCssMessageButtons();
        }
        else
        {
            ShowTotalCssMessages();
        }
    }

    /// <summary>
    /// Steps back from the caret to the previous error and moves the caret there. There is no null
    /// check here because it is reached only from the previous button, which
    /// ToggleNextPrevHtmlMessageButtons enables only when a handler with a previous error exists.
    /// </summary>
    private void PrintPreviousHtmlValidationError()
    {
        var currentPosition = scintillaHtml.CurrentPos;
        var col = scintillaHtml.GetColumn(currentPosition);
        var line = scintillaHtml.Caret.LineNumber;

        var previousHtmlValidationError = htmlValidationErrorHandler.GetPreviousFrom(line, col);
        PrintHtmlError(previousHtmlValidationError, true);
        ToggleNextPrevHtmlMessageButtons();
    }

    /// <summary>
    /// CSS counterpart of the previous-error step. It relies on the same button-enabling rule for a
    /// non-null handler.
    /// </summary>
    private void PrintPreviousCssValidationError()
    {
        var currentPosition = scintillaCss.CurrentPos;
        var col = scintillaCss.GetColumn(currentPosition);
        var line = scintillaCss.Caret.LineNumber;

        var previousCssValidationError = cssValidationErrorHandler.GetPreviousFrom(line, col);
        PrintCssError(previousCssValidationError, true);
        ToggleNextPrevCssMessageButtons();
    }

    /// <summary>
    /// Moves to the next error after the caret. It does nothing when there are no errors or none
    /// lies after the caret, and shouldFocus decides whether the caret jumps to the error.
    /// </summary>
    private void PrintNextHtmlValidationError(bool shouldFocus)
    {
        if (htmlValidationErrorHandler?.HtmlValidationErrors == null || !htmlValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        var currentPosition = scintillaHtml.CurrentPos;
        var col = scintillaHtml.GetColumn(currentPosition);
        var line = scintillaHtml.Caret.LineNumber;

        if (!htmlValidationErrorHandler.CanGetNextFrom(line, col))
        {
            return;
        }

        var nextHtmlValidationError = htmlValidationErrorHandler.GetNextFrom(line, col);
        PrintHtmlError(nextHtmlValidationError, shouldFocus);
        ToggleNextPrevHtmlMessageButtons();
    }

    private void PrintNextCssValidationError(bool shouldFocus)
    {
        if (cssValidationErrorHandler?.HtmlValidationErrors == null || !cssValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        var currentPosition = scintillaCss.CurrentPos;
        var col = scintillaCss.GetColumn(currentPosition);
        var line = scintillaCss.Caret.LineNumber;

        if (!cssValidationErrorHandler.CanGetNextFrom(line, col))
        {
            return;
        }

        var nextCssValidationError = cssValidationErrorHandler.GetNextFrom(line, col);
        PrintCssError(nextCssValidationError, shouldFocus);
        ToggleNextPrevCssMessageButtons();
    }

    /// <summary>
    /// Both buttons start disabled and each is re-enabled only if the handler can move that way
    /// from the caret, so with no errors both stay off.
    /// </summary>
    private void ToggleNextPrevHtmlMessageButtons()
    {
        showNextHtmlMessageButton.Enabled = false;
        showPreviousHtmlMessageButton.Enabled = false;

        if (htmlValidationErrorHandler?.HtmlValidationErrors == null || !htmlValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        var currentPosition = scintillaHtml.CurrentPos;
        var col = scintillaHtml.GetColumn(currentPosition);
        var line = scintillaHtml.Caret.LineNumber;

        if (htmlValidationErrorHandler.CanGetNextFrom(line, col))
        {
            showNextHtmlMessageButton.Enabled = true;
        }

        if (htmlValidationErrorHandler.CanGetPreviousFrom(line, col))
        {
            showPreviousHtmlMessageButton.Enabled = true;
        }
    }

    private void ToggleNextPrevCssMessageButtons()
    {
        showNextCssMessageButton.Enabled = false;
        showPreviousCssMessageButton.Enabled = false;

        if (cssValidationErrorHandler?.HtmlValidationErrors == null || !cssValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        var currentPosition = scintillaCss.CurrentPos;
        var col = scintillaCss.GetColumn(currentPosition);
        var line = scintillaCss.Caret.LineNumber;

        if (cssValidationErrorHandler.CanGetNextFrom(line, col))
        {
            showNextCssMessageButton.Enabled = true;
        }

        if (cssValidationErrorHandler.CanGetPreviousFrom(line, col))
        {
            showPreviousCssMessageButton.Enabled = true;
        }
    }

    /// <summary>
    /// Shows the error's reason without resizing the editor panel. A null input is ignored, so
    /// callers can pass a lookup result directly.
    /// </summary>
    private void PrintHtmlError(HtmlValidationError currentHtmlValidationError, bool shouldFocus)
    {
        if (currentHtmlValidationError == null) return;

        htmlMessagePanel.Visible = true;
        htmlMessageLabel.Text = currentHtmlValidationError.Reason;

        if (shouldFocus) { FocusOnError(scintillaHtml, currentHtmlValidationError); }
    }

    private void PrintCssError(HtmlValidationError currentCssValidationError, bool shouldFocus)
    {
        if (currentCssValidationError == null) return;

        cssMessagePanel.Visible = true;
        cssMessageLabel.Text = currentCssValidationError.Reason;

        if (shouldFocus) { FocusOnError(scintillaCss, currentCssValidationError); }
    }

    /// <summary>
    /// Moves the caret to an error's line and column. The line start is converted to a string
    /// index, the column is added, and the sum is converted back to an editor position. For
    /// example, a line starting at index 120 with column 8 gives 128 before the conversion back.
    /// </summary>
    private void FocusOnError(Scintilla editor, HtmlValidationError currentHtmlValidationError)
    {
        var lineNr = currentHtmlValidationError.Line;
        var linepos = currentHtmlValidationError.LinePosition;
        if (editor.Lines.Count >= lineNr)
        {
            var pos = PosConverter.StringPosToBytePos(editor.Text, PosConverter.BytePosToStringPos(editor.Text, editor.Lines[lineNr].StartPosition) + linepos);
            editor.GoTo.Position(pos);
            editor.Focus();
        }
    }

    /// <summary>
    /// Rebuilds the HTML error list from four sources: unknown variables reported by the
    /// connector's own task check, parser errors, structural checks for html/head/body, and
    /// attribute checks on the custom iterate, designtime and barcode tags. Old markers and the
    /// handler are cleared first, so a clean run leaves nothing behind. focusOnError decides
    /// whether the caret jumps to the error; OnTypingStopped passes false so typing is not
    /// interrupted.
    /// </summary>
    private void ValidateHtml(string htmlToValidate, bool focusOnError = true)
    {
        htmlValidationErrorHandler = null;
        htmlMessagePanel.Visible = false;
        ((INativeScintilla)scintillaHtml).IndicatorClearRange(0, scintillaHtml.TextLength);
        var customHtmlValidationErrors = new List<HtmlValidationError>();
        // Two documents are loaded from the same text: htmlDocument supplies iterate ranges for
        // the '@' checks, and toInspect serves the parse-error and tag checks further down.
        var toInspect = new HtmlDocument();
        toInspect.LoadHtml(htmlToValidate);

        var htmlDocument = new HtmlDocument();
        htmlDocument.LoadHtml(htmlToValidate);

        XElement xdoc;
        var sw = new StringBuilder();
        using (TextWriter writer = new StringWriter(sw))
        {
            // Wraps the current editor text in a new config and round-trips it through the XML
            // serializer to get the element form that connector.ParseTask takes.
            Html2PdfTaskConfig outputMessageConfig = new Html2PdfTaskConfig() { Html = scintillaHtml.Text, FileName = "test.pdf" };
            XmlSerializerFactory<Html2PdfTaskConfig>.Serialize(writer, outputMessageConfig);
            xdoc = XElement.Parse(sw.ToString());
        }

        var task = connector.ParseTask(xdoc);

        // Only unknown-variable errors are used. Each one is then located in the text in three
        // spellings: {name}, table="name" and @name.
        foreach (var unknownVar in task.FindErrors(Html2PdfCurrent.VariableSpace).OfType<UnknownVariableTaskConfigurationError>())
        {
            // Each {name} hit becomes an error whose column is the match start minus its line
            // start. Its stream position is -1, so MarkErrors derives the range from line and
            // column.
            customHtmlValidationErrors.AddRange(scintillaHtml.FindReplace.FindAll(new Range(0, scintillaHtml.TextLength, scintillaHtml), $"{{{unknownVar.VariableName}}}").Select(m => new HtmlValidationError(HtmlValidationErrorCode.InvalidInput, m.StartingLine.Number, m.Start - m.StartingLine.StartPosition, -1, $"{{{unknownVar.VariableName}}}", $"Unknown variable {unknownVar.VariableName}")));
            // For table="name" the column skips the 7 characters of table=" so the marker starts
            // at the name itself; for example, a match at column 12 yields column 19.
            customHtmlValidationErrors.AddRange(scintillaHtml.FindReplace.FindAll(new Range(0, scintillaHtml.TextLength, scintillaHtml), $"table=\"{unknownVar.VariableName}\"").Select(m => new HtmlValidationError(HtmlValidationErrorCode.InvalidInput, m.StartingLine.Number, m.Start + "table=\"".Length - m.StartingLine.StartPosition, -1, unknownVar.VariableName, $"Unknown variable {unknownVar.VariableName}")));

            // The @name hits are converted to string indexes so they can be compared with
            // HtmlAgilityPack's node indexes below.
            var foundInnerVariables = scintillaHtml.FindReplace.FindAll(new Range(0, scintillaHtml.TextLength, scintillaHtml), "@" + unknownVar.VariableName);
            var foundInnerVariables2 = new List<Range>();

            foreach (var innerVariable in foundInnerVariables)
            {
                var newInnerVariablePosPos = PosConverter.BytePosToStringPos(scintillaHtml.Text, innerVariable.Start);
                var newInnerVariablePosEnd = PosConverter.BytePosToStringPos(scintillaHtml.Text, innerVariable.End);
                foundInnerVariables2.Add(new Range(newInnerVariablePosPos, newInnerVariablePosEnd, scintillaHtml));
            }

            // An @name hit counts only if it lies inside an iterate's content and that iterate's
            // table exists without a column of this name. An @name outside any iterate, or in an
            // iterate with an unknown table, gives no error here.
            foreach (HtmlNode iterateNode in htmlDocument.DocumentNode.Descendants().Where(x => x.Name == "iterate"))
            {
                // The hit's end must stay within InnerStartIndex + InnerLength, so a hit that runs
                // into the closing tag does not count.
                foreach (var innerVariableFoundInIterate in foundInnerVariables2.Where(member => member.Start >= iterateNode.InnerStartIndex && member.Start + member.Length <= iterateNode.InnerStartIndex + iterateNode.InnerLength))
                {
                    var tableFromIterateNode = iterateNode.Attributes["table"]?.Value;
                    if (Html2PdfCurrent.VariableSpace.ContainsTableVariable(tableFromIterateNode) && !Html2PdfCurrent.VariableSpace.GetTableVariable(tableFromIterateNode).Members.ContainsKey(unknownVar.VariableName))
                    {
                        // Unlike the other custom errors this one keeps its stream position. That
                        // position is used to skip a hit already added through another iterate
                        // whose content also covers it, as with nested iterates.
                        var unknownVariableError = new HtmlValidationError(HtmlValidationErrorCode.InvalidInput, innerVariableFoundInIterate.StartingLine.Number, innerVariableFoundInIterate.Start - PosConverter.BytePosToStringPos(scintillaHtml.Text, innerVariableFoundInIterate.StartingLine.StartPosition), innerVariableFoundInIterate.Start, $"@{unknownVar.VariableName}", $"Unknown variable {unknownVar.VariableName}");
                        if (customHtmlValidationErrors.FirstOrDefault(x => x.StreamPosition == unknownVariableError.StreamPosition) == null)
                        { customHtmlValidationErrors.Add(unknownVariableError); }
                    }
                }
            }
        }

        // toInspect is reloaded from the same text before its ParseErrors are read.
        toInspect.LoadHtml(htmlToValidate);
        // Parse errors whose source text is </designtime> are left out.
        var parsingErrors = toInspect.ParseErrors.Select(HtmlValidationError.FromHtmlParseError).Where(error => error.SourceText != "</designtime>").ToList();

        // Head and body are checked only when an html root exists, so a document without one gets
        // a single error rather than three.
        if (toInspect.DocumentNode.SelectSingleNode("html") == null)
        {
            var noHtmlTagsValidationError = new HtmlValidationError(HtmlValidationErrorCode.NoHtmlTags, 0, 0, -1, "", "The HTML document must be wrapped in <html></html> tags.");
            parsingErrors.Add(noHtmlTagsValidationError);
        }
        else 
        {
            if (toInspect.DocumentNode.SelectSingleNode("html/head") == null)
            {
                var noHeadTagsValidationError = new HtmlValidationError(HtmlValidationErrorCode.NoHtmlTags, 0, 0, -1, "", "The HTML document must have <head></head> tags.");
                parsingErrors.Add(noHeadTagsValidationError);
            }

            if (toInspect.DocumentNode.SelectSingleNode("html/body") == null)
            {
                var noBodyTagsValidationError = new HtmlValidationError(HtmlValidationErrorCode.NoHtmlTags, 0, 0, -1, "", "The HTML document must have <body></body> tags.");
                parsingErrors.Add(noBodyTagsValidationError);
            }
        }

        foreach (HtmlNode iterateNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "iterate"))
        {
            var errorKey = iterateNode.Attributes["table"]?.Value;
            if (string.IsNullOrWhiteSpace(errorKey))
            {
                // An absent attribute and one that is present but blank get different codes and
                // messages.
                var invalidInputErrorCode = errorKey == null ? HtmlValidationErrorCode.MissingMandatoryAttribute : HtmlValidationErrorCode.MissingAttributeValue;
                var message = errorKey == null ? "Missing mandatory attribute: \"table\"" : "Missing attribute value for \"table\"";
                // HtmlAgilityPack numbers lines from 1 while the editor counts from 0, hence Line
                // - 1.
                var invalidInputValidationError = new HtmlValidationError(invalidInputErrorCode, iterateNode.Line - 1, iterateNode.LinePosition, iterateNode.StreamPosition, iterateNode.OuterHtml, message);
                parsingErrors.Add(invalidInputValidationError);
            }
        }

        // designtime needs a non-blank repeat attribute, checked the same way as table on iterate.
        foreach (HtmlNode designtimeNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "designtime"))
        {
            var errorKey = designtimeNode.Attributes["repeat"]?.Value;
            if (string.IsNullOrWhiteSpace(errorKey))
            {
                var invalidInputErrorCode = errorKey == null ? HtmlValidationErrorCode.MissingMandatoryAttribute : HtmlValidationErrorCode.MissingAttributeValue;
                var message = errorKey == null ? "Missing mandatory attribute: \"repeat\"" : "Missing attribute value for \"repeat\"";
                var invalidInputValidationError = new HtmlValidationError(invalidInputErrorCode, designtimeNode.Line - 1, designtimeNode.LinePosition, designtimeNode.StreamPosition, designtimeNode.OuterHtml, message);
                parsingErrors.Add(invalidInputValidationError);
            }
        }

        // Each barcode is checked independently for a type, for a width or height, and for inner
        // text, so one tag can add up to three errors.
        foreach (HtmlNode iterateNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "barcode"))
        {
            var typeAttrValue = iterateNode.Attributes["type"]?.Value;
            var heightAttrValue = iterateNode.Attributes["height"]?.Value;
            var widthAttrValue = iterateNode.Attributes["width"]?.Value;
            var barcodeValue = iterateNode.InnerText;
            var outerHtml = iterateNode.OuterHtml;
            if (string.IsNullOrWhiteSpace(typeAttrValue))
            {
                var invalidInputErrorCode = typeAttrValue == null ? HtmlValidationErrorCode.MissingMandatoryAttribute : HtmlValidationErrorCode.MissingAttributeValue;
                var message = typeAttrValue == null ? "Missing mandatory attribute: \"type\"" : "Missing attribute value for \"type\"";
                var invalidInputValidationError = new HtmlValidationError(invalidInputErrorCode, iterateNode.Line - 1, iterateNode.LinePosition, iterateNode.StreamPosition, outerHtml, message);
                parsingErrors.Add(invalidInputValidationError);
            }

            if (string.IsNullOrWhiteSpace(heightAttrValue) && string.IsNullOrWhiteSpace(widthAttrValue))
            {
                // The mandatory-attribute code is used only when both attributes are absent. If
                // either is present but both are blank, the error counts as a missing value.
                var invalidInputErrorCode = heightAttrValue == null && widthAttrValue == null ? HtmlValidationErrorCode.MissingMandatoryAttribute : HtmlValidationErrorCode.MissingAttributeValue;
                var message = heightAttrValue == null && widthAttrValue == null ? "At least one of the attributes \"width\" or \"height\" must be specified" : "At least one of the attribute values \"width\" or \"height\" must be specified";
                var invalidInputValidationError = new HtmlValidationError(invalidInputErrorCode, iterateNode.Line - 1, iterateNode.LinePosition, iterateNode.StreamPosition, outerHtml, message);
                parsingErrors.Add(invalidInputValidationError);
            }

            if (string.IsNullOrWhiteSpace(barcodeValue))
            {
                var invalidInputErrorCode = HtmlValidationErrorCode.MissingInnerBarcodeValue;
                var message = "You must provide a value between the <barcode></barcode> tags";
                var invalidInputValidationError = new HtmlValidationError(invalidInputErrorCode, iterateNode.Line - 1, iterateNode.LinePosition, iterateNode.StreamPosition, outerHtml, message);
                parsingErrors.Add(invalidInputValidationError);
            }
        }

        // Union drops entries that HtmlValidationError treats as equal, and the rest are sorted by
        // line, then column, before they reach the handler.
        var allErrors = parsingErrors.Union(customHtmlValidationErrors).OrderBy(htmlValidationError => htmlValidationError.Line).ThenBy(htmlValidationError => htmlValidationError.LinePosition).ToList();
        var numErrors = allErrors.Count;

        // The status line shows the count, e.g. "Found 3 errors".
        DisplayHint(numErrors == 0 ? "No errors found" : $"Found {numErrors} errors");
        SetHtmlMessagePanelVisible(allErrors.Any());

        // With no errors the handler stays null and the panel stays hidden, which every navigation
        // method treats as nothing to show.
        if (!allErrors.Any()) { return; }
        htmlValidationErrorHandler = new HtmlValidationErrorHandler(allErrors);
        PrintCurrentHtmlValidationError(focusOnError);
        MarkErrors(scintillaHtml, allErrors);
    }

    /// <summary>
    /// Checks the stylesheet only for unclosed braces, reusing the HTML error types and the
    /// NoHtmlTags code for each finding. After detection the steps are the same as in ValidateHtml:
    /// count hint, panel, handler, current error, markers.
    /// </summary>
    private void ValidateCss(string cssToValidate, bool focusOnError = true)
    {
        cssValidationErrorHandler = null;
        cssMessagePanel.Visible = false;
        ((INativeScintilla)scintillaCss).IndicatorClearRange(0, scintillaCss.TextLength);

        var allCssValidationErrors = new List<HtmlValidationError>();

        // Each match is a run of '{' at a position where no balanced {...} block begins. The
        // lookahead uses balancing groups, pushing c on '{' and popping it on '}', with (?(c)(?!))
        // rejecting unbalanced spans. Example: in "p { color: red; } h1 { margin: 0;" only the
        // brace after h1 is captured as hasMissingCloseBrace.
        var regex = new Regex(@"(?:(?!\{(?>\{(?<c>)|[^{}]+|\}(?<-c>))*(?(c)(?!))\})+(?<hasMissingCloseBrace>[\{])+)");
        foreach (Match match in regex.Matches(cssToValidate))
        {
            var missingCloseBraceGroup = match.Groups["hasMissingCloseBrace"];
            var errorMessagePosition = missingCloseBraceGroup.Index;
            var errorMessageCol = scintillaCss.GetColumn(errorMessagePosition);
            var errorMessageLine = scintillaCss.Lines.FromPosition(errorMessagePosition).Number;

            var missingCloseBraceError = new HtmlValidationError(HtmlValidationErrorCode.NoHtmlTags, errorMessageLine, errorMessageCol, errorMessagePosition, match.Value, "Missing closing bracket.");
            allCssValidationErrors.Add(missingCloseBraceError);
        }

        // Sorting by line, then column, gives the same order as the HTML list.
        var orderedCssErrors = allCssValidationErrors.OrderBy(cssValidationError => cssValidationError.Line).ThenBy(cssValidationError => cssValidationError.LinePosition).ToList();

        var numErrors = orderedCssErrors.Count;

        DisplayHint(numErrors == 0 ? "No errors found" : $"Found {numErrors} errors");
        SetCssMessagePanelVisible(orderedCssErrors.Any());

        if (!orderedCssErrors.Any()) { return; }
        cssValidationErrorHandler = new HtmlValidationErrorHandler(orderedCssErrors);
        PrintCurrentCssValidationError(focusOnError);
        MarkErrors(scintillaCss, orderedCssErrors);
    }

    /// <summary>
    /// Shown when the caret is not on an error, e.g. "4 error(s)".
    /// </summary>
    private void ShowTotalHtmlMessages()
    {
        if (htmlValidationErrorHandler?.HtmlValidationErrors == null || !htmlValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        htmlMessagePanel.Visible = true;
        htmlMessageLabel.Text = $"{htmlValidationErrorHandler.HtmlValidationErrors.Count} error(s)";
    }

    private void ShowTotalCssMessages()
    {
        if (cssValidationErrorHandler?.HtmlValidationErrors == null || !cssValidationErrorHandler.HtmlValidationErrors.Any())
        {
            return;
        }

        cssMessagePanel.Visible = true;
        cssMessageLabel.Text = $"{cssValidationErrorHandler.HtmlValidationErrors.Count} error(s)";
    }

    /// <summary>
    /// Paints indicator 0 under each error's source text. Errors without source text, such as the
    /// absent html/head/body ones, are not painted. When StreamPosition is -1 the start is taken
    /// from the line start plus the column: SourceText {Foo} at column 10 on a line starting at
    /// index 100 covers 110 to 115, and both ends are then converted to editor positions.
    /// </summary>
    private void MarkErrors(Scintilla editor, IEnumerable<HtmlValidationError> errors)
    {
        var filtered = errors.Where(e => !string.IsNullOrWhiteSpace(e.SourceText));
        foreach (var error in filtered)
        {
            var start = error.StreamPosition;
            if (start == -1)
            {
                var line = error.Line;
                var charInLine = error.LinePosition;
                if (editor.Lines.Count >= line)
                {
                    start = PosConverter.BytePosToStringPos(editor.Text, editor.Lines[line].StartPosition) + charInLine;
                }
            }
            var end = start + error.SourceText.Length;
            var range = editor.GetRange(PosConverter.StringPosToBytePos(editor.Text, start), PosConverter.StringPosToBytePos(editor.Text, end));

            // The color is set on the shared indicator on every pass, so all errors use the same
            // red style.
            editor.Indicators[0].Color = Color.Red;

            range.SetIndicator(0, 1);
        }
    }

    /// <summary>
    /// Sizes the line-number margin at 10 px per digit plus 3, never using fewer than two digits:
    /// 150 lines give 3 * 10 + 3 = 33 px, and 7 lines give 23 px.
    /// </summary>
    private void UpdateScintillaLineNumberMarginWidth(Scintilla editor)
    {
        //get digit count
        var strLength = Math.Max(editor.Lines.Count.ToString().Length, 2);

        //padding of 3 pixels
        editor.Margins[0].Width = strLength * 10 + 3;
    }

    /// <summary>
    /// Showing the message panel shrinks the editor panel to end at the message panel's top. Hiding
    /// it stretches the editor down to the message panel's bottom, taking over its space.
    /// </summary>
    private void SetHtmlMessagePanelVisible(bool visible)
    {
        if (visible)
        { scintillaHtmlPanel.Height = htmlMessagePanel.Top - scintillaHtmlPanel.Top; }
        else
        { scintillaHtmlPanel.Height = htmlMessagePanel.Bottom - scintillaHtmlPanel.Top; }

        htmlMessagePanel.Visible = visible;
    }

    private void SetCssMessagePanelVisible(bool visible)
    {
        if (visible)
        { scintillaCssPanel.Height = cssMessagePanel.Top - scintillaCssPanel.Top; }
        else
        { scintillaCssPanel.Height = cssMessagePanel.Bottom - scintillaCssPanel.Top; }

        cssMessagePanel.Visible = visible;
    }

    /// <summary>
    /// Every call clears shouldDoValidation. The key handlers call it with true and then false,
    /// which stops and restarts the timer, so the 750 ms countdown begins again on each key.
    /// </summary>
    private void ToggleTypingTimer(bool stop)
    {
        shouldDoValidation = false;
        if (stop)
        {
            typingTimer.Stop();
            return;
        }

        // Enabled is false right after a stop, so in that pairing the timer is always started
        // again.
        if (!typingTimer.Enabled)
        {
            typingTimer.Start();
        }
    }

    /// <summary>
    /// Validates only the editor on the selected tab, without moving the caret. Blank text is
    /// skipped on timer runs but not on the first run from Bind, where shouldDoValidation is still
    /// false.
    /// </summary>
    private void OnTypingStopped(object sender, EventArgs e)
    {
        if (tabControl1.SelectedTab == htmlEditorTab)
        {
            if (shouldDoValidation && string.IsNullOrWhiteSpace(scintillaHtml.Text))
            {
                return;
            }
            ValidateHtml(scintillaHtml.Text, false);
            return;
        }
        if (shouldDoValidation && string.IsNullOrWhiteSpace(scintillaCss.Text))
        {
            return;
        }
        ValidateCss(scintillaCss.Text, false);
    }

    #region -- EVENT METHODS --

    /// <summary>
    /// Raised by Bind; the timer path calls OnTypingStopped directly instead of raising the event.
    /// </summary>
    public event EventHandler TypingStopped;

    /// <summary>
    /// Lets the form close silently when the user confirmed or nothing changed. Otherwise OK in the
    /// warning closes the form and discards the edits, and Cancel keeps it open.
    /// </summary>
    private void FlowScriptPopUpForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (savedHtmlText && savedCssText)
        {
            return;
        }

        if (scintillaHtml.Text == originalHtmlText && scintillaCss.Text == originalCssText)
        {
            return;
        }

        if (MessageBox.Show("The changes will not be saved", "Unsaved Changes", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
        {
            return;
        }

        e.Cancel = true;
    }

    /// <summary>
    /// Caret moves refresh the message panel and navigation buttons without moving the caret.
    /// </summary>
    private void ScintillaHtmlSelectionChanged(object sender, EventArgs e)
    {
        PrintCurrentHtmlValidationError(false);
        ToggleNextPrevHtmlMessageButtons();
    }

    private void ScintillaCssSelectionChanged(object sender, EventArgs e)
    {
        PrintCurrentCssValidationError(false);
        ToggleNextPrevCssMessageButtons();
    }

    /// <summary>
    /// Ctrl+Space opens context-sensitive autocomplete, and every other key restarts the typing
    /// timer. The node loops run in the order iterate, barcode, designtime, pagebreak. The first
    /// node that contains the caret decides the list, and if none does, snippets for the custom
    /// tags are offered.
    /// </summary>
    private void ScintillaHtmlKeyDown(object sender, KeyEventArgs e)
    {
        bool shift = (e.Modifiers & Keys.Shift) != 0;
        bool ctrl = (e.Modifiers & Keys.Control) != 0;
        bool alt = (e.Modifiers & Keys.Alt) != 0;

        // Any combination of two or more modifiers goes straight to the form's key handling, so
        // those keys neither open a list nor restart the typing timer.
        if ((shift && alt && ctrl) ||
           (alt && ctrl) ||
            (shift && ctrl) ||
            (alt && shift))
        {
            OnKeyDown(e); // pass to base class
            return;
        }

        // Converted so the caret can be compared with HtmlAgilityPack's StreamPosition and
        // InnerStartIndex values.
        var currentPos = PosConverter.BytePosToStringPos(scintillaHtml.Text, scintillaHtml.CurrentPos);

        if (ctrl && e.KeyCode == Keys.Space)
        {
            var toInspect = new HtmlDocument();
            toInspect.LoadHtml(scintillaHtml.Text);
            foreach (HtmlNode iterateNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "iterate"))
            {
                var innerStartIndex = iterateNode.InnerStartIndex;
                var innerEndIndex = innerStartIndex + iterateNode.InnerLength;
                var tagStartIndex = iterateNode.StreamPosition;
                var tagEndIndex = tagStartIndex + iterateNode.OuterLength;
                // The range leaves out the position of the '<' itself and includes the end of the
                // closing tag.
                if (currentPos > tagStartIndex && currentPos <= tagEndIndex)
                {
                    // A caret after the content but before the tag end sits inside </iterate>, so
                    // the key is swallowed and no list appears.
                    if (currentPos < tagEndIndex && currentPos > innerEndIndex)
                    {
                        e.Handled = e.SuppressKeyPress = true; return; //list shouldn't be shown inside the closing iterate tag
                    }

                    var table = iterateNode.Attributes["table"]?.Value;
                    var preview = iterateNode.Attributes["preview"]?.Value;
                    // Inside the content the list holds the table's column names prefixed with
                    // '@', as in ScintillaHtmlKeyPress. With a blank or unknown table nothing is
                    // shown, but the key is still swallowed.
                    if (currentPos >= innerStartIndex && currentPos <= innerEndIndex)
                    {
                        //show autocomplete for iterate contents
                        if (!string.IsNullOrWhiteSpace(table) && Html2PdfCurrent.VariableSpace.ContainsTableVariable(table))
                        {
                            var tableVariable = Html2PdfCurrent.VariableSpace.GetTableVariable(table);
                            var columnNames = tableVariable.Members.Values.Select(workflowVariable => workflowVariable.Name).ToList();
                            // The popup is at most 20 rows high, and fewer when the list is
                            // shorter.
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, columnNames.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            scintillaHtml.AutoComplete.DropRestOfWord = false;
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            if (!scintillaHtml.AutoComplete.IsActive && columnNames.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, columnNames.Select(v => $"@{v}"));
                            }
                        }
                        // Handled and SuppressKeyPress keep the key from also reaching the editor,
                        // so no space is typed.
                        e.Handled = e.SuppressKeyPress = true; return;
                    }

                    if (currentPos > tagStartIndex && currentPos < innerStartIndex)
                    {
                        // The value start assumes table=" is written with no spaces around '='.
                        // With <iterate table=""> at index 0, the name starts at 9 and the value
                        // at 16, right after the quote at 15 that the next test checks. An absent
                        // attribute makes the nullable sum null, so the comparison fails.
                        var tablePosition = iterateNode.Attributes["table"]?.StreamPosition + "table=\"".Length;
                        if (table != null && currentPos == tablePosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for table alias
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, tableVariableAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            // DropRestOfWord makes a chosen table name replace the rest of the
                            // word already to the right of the caret.
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            if (!scintillaHtml.AutoComplete.IsActive && tableVariableAutoCompleteList != null && tableVariableAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, tableVariableAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }

                        var previewPosition = iterateNode.Attributes["preview"]?.StreamPosition + "preview=\"".Length;
                        if (preview != null && currentPos == previewPosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for preview values
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, mediumNumbersAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            if (!scintillaHtml.AutoComplete.IsActive && mediumNumbersAutoCompleteList != null && mediumNumbersAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, mediumNumbersAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }
                    }

                    // Elsewhere in the opening tag, a space before the caret offers only the
                    // attributes the tag lacks. Any other position in the opening tag swallows the
                    // key without a list.
                    if (currentPos > tagStartIndex && currentPos < innerStartIndex)
                    {
                        if (scintillaHtml.Text.Substring(currentPos - 1, 1) == " ")
                        {
                            //General iterate attributes
                            dynamicAutoCompleteList.Clear();
                            if (table == null)
                            {
                                dynamicAutoCompleteList.Add("table=\"\"");
                            }
                            if (preview == null)
                            {
                                dynamicAutoCompleteList.Add("preview=\"\"");
                            }
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, dynamicAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = false;
                            if (!scintillaHtml.AutoComplete.IsActive && dynamicAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, dynamicAutoCompleteList.Select(v => v));
                            }
                        }
                        e.Handled = e.SuppressKeyPress = true; return;
                    }
                }
            }
            // Reached only when no iterate holds the caret. The barcode logic follows the iterate
            // pattern but with more attributes.
            foreach (HtmlNode barcodeNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "barcode"))
            {
                var innerStartIndex = barcodeNode.InnerStartIndex;
                var innerEndIndex = innerStartIndex + barcodeNode.InnerLength;
                var tagStartIndex = barcodeNode.StreamPosition;
                var tagEndIndex = tagStartIndex + barcodeNode.OuterLength;
                if (currentPos > tagStartIndex && currentPos <= tagEndIndex)
                {
                    var type = barcodeNode.Attributes["type"]?.Value;
                    var height = barcodeNode.Attributes["height"]?.Value;
                    var width = barcodeNode.Attributes["width"]?.Value;
                    var margin = barcodeNode.Attributes["margin"]?.Value;
                    var textcolor = barcodeNode.Attributes["textcolor"]?.Value;
                    var backgroundcolor = barcodeNode.Attributes["backgroundcolor"]?.Value;
                    var barcodeValue = barcodeNode.InnerText;
                    if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                    {
                        // Each attribute check follows the table pattern above: the caret must sit
                        // right after the value's opening quote.
                        var typePosition = barcodeNode.Attributes["type"]?.StreamPosition + "type=\"".Length;

                        if (type != null && currentPos == typePosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for type values
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, barcodeTypeAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            // Barcode type names contain underscores, so '|' is set as the list
                            // separator here.
                            scintillaHtml.AutoComplete.ListSeparator = '|';
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            if (!scintillaHtml.AutoComplete.IsActive && barcodeTypeAutoCompleteList != null && barcodeTypeAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, barcodeTypeAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }

                        // Height and width share the larger number list.
                        var heightPosition = barcodeNode.Attributes["height"]?.StreamPosition + "height=\"".Length;

                        if (height != null && currentPos == heightPosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for height values
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, largeNumbersAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            if (!scintillaHtml.AutoComplete.IsActive && largeNumbersAutoCompleteList != null && largeNumbersAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, largeNumbersAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }

                        var widthPosition = barcodeNode.Attributes["width"]?.StreamPosition + "width=\"".Length;

                        if (width != null && currentPos == widthPosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for width values
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, largeNumbersAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            if (!scintillaHtml.AutoComplete.IsActive && largeNumbersAutoCompleteList != null && largeNumbersAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, largeNumbersAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }

                        // Margin uses the small list, 0 to 4.
                        var marginPosition = barcodeNode.Attributes["margin"]?.StreamPosition + "margin=\"".Length;

                        if (margin != null && currentPos == marginPosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for margin values
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, smallNumbersAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            if (!scintillaHtml.AutoComplete.IsActive && smallNumbersAutoCompleteList != null && smallNumbersAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, smallNumbersAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }
                    }
                    // With empty content, an example value for the current type is suggested; an
                    // unknown or absent type gets a generic sample.
                    if (currentPos >= innerStartIndex && currentPos <= innerEndIndex && string.IsNullOrWhiteSpace(barcodeValue))
                    {
                        //show autocomplete for example barcode contents
                        dynamicAutoCompleteList.Clear();
                        switch (type)
                        {
                            case "AZTEC":
                                {
                                    dynamicAutoCompleteList.Add("Example Aztec contents");
                                    break;
                                }
                            case "CODABAR":
                                {
                                    dynamicAutoCompleteList.Add("A31117013206375B");
                                    break;
                                    }
                            case "CODE_39":
                                {
                                    dynamicAutoCompleteList.Add("*ABC-123456*");
                                    break;
                                }
                            case "CODE_128":
                                {
                                    dynamicAutoCompleteList.Add("RI 476 394 652 CH");
                                    break;
                                    }
                            case "DATA_MATRIX":
                                {
                                    dynamicAutoCompleteList.Add("15C06E115AZC72983004");
                                    break;
                                    }
                            case "EAN_8":
                                {
                                    dynamicAutoCompleteList.Add("94188600");
                                    break;
                                    }
                            case "EAN_13":
                                {
                                    dynamicAutoCompleteList.Add("123456789014");
                                    break;
                                    }
                            case "ITF":
                                {
                                    dynamicAutoCompleteList.Add("00614141000418");
                                    break;
                                    }
                            case "PDF_417":
                                {
                                    dynamicAutoCompleteList.Add("12345678");
                                    break;
                                    }
                            case "QR_CODE":
                                {
                                    dynamicAutoCompleteList.Add("http://www.company.example");
                                    dynamicAutoCompleteList.Add("WIFI:S:<SSID>;T:<WPA|WEP|>;P:<password>;H:<true|false|>;");
                                    break;
                                    }
                            case "UPC_A":
                                {
                                    dynamicAutoCompleteList.Add("72527273070");
                                    break;
                                    }
                            case "MSI":
                                {
                                    dynamicAutoCompleteList.Add("1234567"); break;
                                }
                            case "PLESSEY":
                                {
                                    dynamicAutoCompleteList.Add("1234567890ABCDEF");
                                    break;
                                }
                            default:
                                dynamicAutoCompleteList.Add("123ABC"); break;
                        }

                        scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, dynamicAutoCompleteList.Count);
                        scintillaHtml.AutoComplete.StopCharacters = "";
                        // '_' is the separator here because the QR_CODE sample contains '|'
                        // characters, while none of the samples contain '_'.
                        scintillaHtml.AutoComplete.ListSeparator = '_';
                        ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                        scintillaHtml.AutoComplete.DropRestOfWord = false;
                        if (!scintillaHtml.AutoComplete.IsActive && dynamicAutoCompleteList.Count > 0)
                        {
                            scintillaHtml.AutoComplete.Show(1, dynamicAutoCompleteList.Select(v => v));
                        }

                        e.Handled = e.SuppressKeyPress = true; return;
                    }
                    // Any other caret inside the barcode node, content included, ends here. After
                    // a space, the attributes the tag lacks are offered with default values;
                    // otherwise the key is only swallowed.
                    if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                    {
                        if (scintillaHtml.Text.Substring(currentPos - 1, 1) == " ")
                        {
                            //General barcode attributes
                            dynamicAutoCompleteList.Clear();
                            if (type == null)
                            {
                                dynamicAutoCompleteList.Add("type=\"\"");
                            }
                            if (height == null)
                            {
                                dynamicAutoCompleteList.Add("height=\"100\"");
                            }
                            if (width == null)
                            {
                                dynamicAutoCompleteList.Add("width=\"100\"");
                            }
                            if (margin == null)
                            {
                                dynamicAutoCompleteList.Add("margin=\"0\"");
                            }
                            if (textcolor == null)
                            {
                                dynamicAutoCompleteList.Add("textcolor=\"#000000\"");
                            }
                            if (backgroundcolor == null)
                            {
                                dynamicAutoCompleteList.Add("backgroundcolor=\"\"");
                            }
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, dynamicAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = false;
                            if (!scintillaHtml.AutoComplete.IsActive && dynamicAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, dynamicAutoCompleteList.Select(v => v));
                            }
                        }
                        e.Handled = e.SuppressKeyPress = true; return;
                    }
                }
            }
            // designtime is handled like iterate, but it has a single repeat attribute and no list
            // for its content.
            foreach (HtmlNode designtimeNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "designtime"))
            {
                var innerStartIndex = designtimeNode.InnerStartIndex;
                var innerEndIndex = innerStartIndex + designtimeNode.InnerLength;
                var tagStartIndex = designtimeNode.StreamPosition;
                var tagEndIndex = tagStartIndex + designtimeNode.OuterLength;
                if (currentPos > tagStartIndex && currentPos <= tagEndIndex)
                {
                    // The caret is inside </designtime>, so no list is shown.
                    if (currentPos < tagEndIndex && currentPos > innerEndIndex)
                    {
                        e.Handled = e.SuppressKeyPress = true; return; //list shouldn't be shown inside the closing repeat tag
                    }

                    var repeatAttrValue = designtimeNode.Attributes["repeat"]?.Value;
                    // The content of designtime gets no list.
                    if (currentPos >= innerStartIndex && currentPos <= innerEndIndex)
                    {
                        e.Handled = e.SuppressKeyPress = true; return; //no autocomplete for inner values
                    }

                    if (currentPos > tagStartIndex && currentPos < innerStartIndex)
                    {
                        // Repeat values come from the medium list that iterate preview also uses.
                        var repeatPosition = designtimeNode.Attributes["repeat"]?.StreamPosition + "repeat=\"".Length;
                        if (repeatAttrValue != null && currentPos == repeatPosition && scintillaHtml.Text.Substring(currentPos - 1, 1) == "\"")
                        {
                            //show autocomplete for repeat attr value
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, mediumNumbersAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = true;
                            if (!scintillaHtml.AutoComplete.IsActive && mediumNumbersAutoCompleteList != null && mediumNumbersAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, mediumNumbersAutoCompleteList.Select(v => v));
                            }
                            e.Handled = e.SuppressKeyPress = true; return;
                        }
                    }

                    if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                    {
                        if (scintillaHtml.Text.Substring(currentPos - 1, 1) == " ")
                        {
                            //General designtime attributes
                            dynamicAutoCompleteList.Clear();
                            if (repeatAttrValue == null)
                            {
                                dynamicAutoCompleteList.Add("repeat=\"\"");
                            }
                            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, dynamicAutoCompleteList.Count);
                            scintillaHtml.AutoComplete.StopCharacters = "";
                            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                            scintillaHtml.AutoComplete.DropRestOfWord = false;
                            if (!scintillaHtml.AutoComplete.IsActive && dynamicAutoCompleteList.Count > 0)
                            {
                                scintillaHtml.AutoComplete.Show(1, dynamicAutoCompleteList.Select(v => v));
                            }
                        }
                        e.Handled = e.SuppressKeyPress = true; return;
                    }
                }
            }
            foreach (HtmlNode pagebreakNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "pagebreak"))
            {
                var innerStartIndex = pagebreakNode.InnerStartIndex;
                var innerEndIndex = innerStartIndex + pagebreakNode.InnerLength;
                var tagStartIndex = pagebreakNode.StreamPosition;
                var tagEndIndex = tagStartIndex + pagebreakNode.OuterLength;
                // Inside a pagebreak tag the key is only swallowed.
                if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                {
                    if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                    {
                        e.Handled = e.SuppressKeyPress = true; return;
                    }

                }
            }

            // New tag-name autocomplete
            var tagNames = new List<string>
            {
                "<iterate table=\"\" preview=\"5\"></iterate>",
                "<designtime repeat=\"5\"></designtime>",
                "<barcode type=\"\" height=\"100\" width=\"100\"></barcode>",
                "<pagebreak/>",
            };

            // The snippet list is shown only when at least one table variable is known, and its
            // height follows that list's count rather than the snippet count.
            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, tableVariableAutoCompleteList.Count);
            scintillaHtml.AutoComplete.StopCharacters = "";
            scintillaHtml.AutoComplete.ListSeparator = '|';
            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
            scintillaHtml.AutoComplete.DropRestOfWord = false;
            if (!scintillaHtml.AutoComplete.IsActive && tableVariableAutoCompleteList != null && tableVariableAutoCompleteList.Count > 0)
            {
                scintillaHtml.AutoComplete.Show(1, tagNames);
            }
            e.Handled = e.SuppressKeyPress = true; return;
        }
        // Any key other than Ctrl+Space restarts the validation countdown.
        ToggleTypingTimer(true);
        ToggleTypingTimer(false);
    }

    /// <summary>
    /// The stylesheet editor has no autocomplete. Apart from the multi-modifier pass-through, each
    /// key restarts the typing timer.
    /// </summary>
    private void ScintillaCssKeyDown(object sender, KeyEventArgs e)
    {
        bool shift = (e.Modifiers & Keys.Shift) != 0;
        bool ctrl = (e.Modifiers & Keys.Control) != 0;
        bool alt = (e.Modifiers & Keys.Alt) != 0;

        if ((shift && alt && ctrl) ||
           (alt && ctrl) ||
            (shift && ctrl) ||
            (alt && shift))
        {
            OnKeyDown(e); // pass to base class
            return;
        }

        ToggleTypingTimer(true);
        ToggleTypingTimer(false);
    }

    /// <summary>
    /// Reacts to typed characters: '@' inside iterate content lists that table's columns, and '{'
    /// lists the flow variables. Control characters are ignored.
    /// </summary>
    private void ScintillaHtmlKeyPress(object sender, KeyPressEventArgs e)
    {
        if (char.IsControl(e.KeyChar))
        {
            return;
        }

        var currentPos = PosConverter.BytePosToStringPos(scintillaHtml.Text, scintillaHtml.CurrentPos);
        if (e.KeyChar == '@')
        {
            //check if this is inside an iterate node where we know which table is selected
            var toInspect = new HtmlDocument();
            toInspect.LoadHtml(scintillaHtml.Text);
            foreach (HtmlNode iterateNode in toInspect.DocumentNode.Descendants().Where(x => x.Name == "iterate"))
            {
                var innerStartIndex = iterateNode.InnerStartIndex;
                var innerEndIndex = innerStartIndex + iterateNode.InnerLength;
                var tagStartIndex = iterateNode.StreamPosition;
                var tagEndIndex = tagStartIndex + iterateNode.OuterLength;
                // The first iterate whose content holds the caret decides, and its table must
                // exist in the variable space for a list to appear.
                if (currentPos >= innerStartIndex && currentPos <= innerEndIndex)
                {
                    var table = iterateNode.Attributes["table"]?.Value;
                    if (!string.IsNullOrWhiteSpace(table) && Html2PdfCurrent.VariableSpace.ContainsTableVariable(table))
                    {
                        var tableVariable = Html2PdfCurrent.VariableSpace.GetTableVariable(table);
                        var columnNames = tableVariable.Members.Values.Select(workflowVariable => workflowVariable.Name).ToList();
                        ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
                        scintillaHtml.AutoComplete.DropRestOfWord = false;
                        scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, columnNames.Count);
                        if (!scintillaHtml.AutoComplete.IsActive && columnNames.Count > 0)
                        {
                            scintillaHtml.AutoComplete.Show(1, columnNames.Select(v => $"@{v}"));
                        }
                    }
                    // The keystroke is marked handled, and each list entry carries its own '@'.
                    e.Handled = true;
                    return;
                }
                // An '@' typed inside the iterate's own tags is swallowed too. Outside every
                // iterate it is typed normally.
                if (currentPos > tagStartIndex && currentPos < tagEndIndex)
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        // Unlike '@', the brace is not marked handled, and the entries are shown in the {name}
        // form.
        if (e.KeyChar == '{')
        {
            scintillaHtml.AutoComplete.MaxHeight = Math.Min(20, flowVariableAutoCompleteList.Count);
            scintillaHtml.AutoComplete.StopCharacters = "";
            ((INativeScintilla)scintillaHtml).AutoCSetChooseSingle(false);
            scintillaHtml.AutoComplete.DropRestOfWord = false;
            if (!scintillaHtml.AutoComplete.IsActive && flowVariableAutoCompleteList != null && flowVariableAutoCompleteList.Count > 0)
            {
                scintillaHtml.AutoComplete.Show(1, flowVariableAutoCompleteList.Select(v => $"{{{v}}}"));
            }
        }
    }

    private void ScintillaCssKeyPress(object sender, KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// Backspace, Enter and Delete can change the line count, so only they resize the number
    /// margin.
    /// </summary>
    private void ScintillaHtmlKeyUp(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
        case Keys.Back:
        case Keys.Return:
        case Keys.Delete:
            UpdateScintillaLineNumberMarginWidth(scintillaHtml);
            break;
        default:
            break;
        }
    }

    private void ScintillaCssKeyUp(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
        case Keys.Back:
        case Keys.Return:
        case Keys.Delete:
            UpdateScintillaLineNumberMarginWidth(scintillaCss);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Marks both texts as saved before closing, so the closing prompt is skipped and the output
    /// properties return the edited text.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        BeforeFormClose(true);
    }

    /// <summary>
    /// Opens helpLinkUrl through the shell; it relies on Bind having set the URL.
    /// </summary>
    private void HelpLink_Click(object sender, EventArgs e)
    {
        Process.Start(helpLinkUrl);
    }

    private void showPreviousHtmlMessageButton_Click(object sender, EventArgs e)
    {
        PrintPreviousHtmlValidationError();
    }

    private void showNextHtmlMessageButton_Click(object sender, EventArgs e)
    {
        PrintNextHtmlValidationError(true);
    }

    private void showPreviousCssMessageButton_Click(object sender, EventArgs e)
    {
        PrintPreviousCssValidationError();
    }

    private void showNextCssMessageButton_Click(object sender, EventArgs e)
    {
        PrintNextCssValidationError(true);
    }

    /// <summary>
    /// Gives focus to the HTML editor once the control is created.
    /// </summary>
    protected override void OnCreateControl()
    {
        base.OnCreateControl();
        scintillaHtml.Focus();
    }

    /// <summary>
    /// Passing false closes through the same path but leaves the output properties on the
    /// originals, and the closing prompt appears if the text changed.
    /// </summary>
    internal void BeforeFormClose(bool saveText)
    {
        savedHtmlText = saveText;
        savedCssText = saveText;
        Close();
    }

    #endregion

    /// <summary>
    /// Pressing p while this handler receives keys opens the help page and marks the key handled.
    /// </summary>
    private void FlowScriptPopUpForm_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == 'p')
        {
            Process.Start(helpLinkUrl);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Previews the current, unconfirmed editor texts by putting them into a copy of the bound
    /// config. It needs Bind first, since taskConfig is null until then. When PreviewPdf reports
    /// failure, its message is shown in a box.
    /// </summary>
    private void previewPdfBtn_Click(object sender, EventArgs e)
    {
        var previewTaskConfig = taskConfig.Copy();
        previewTaskConfig.Html = scintillaHtml.Text;
        previewTaskConfig.Stylesheet = scintillaCss.Text;

        if (!Html2PdfPreview.PreviewPdf(connector, previewTaskConfig, out var errormsg))
        {
            MessageBox.Show(errormsg);
        }
    }
}
