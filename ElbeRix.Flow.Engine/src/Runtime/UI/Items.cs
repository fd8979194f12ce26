/*
 * Defines the items a user step presents. Display items only carry texts, links, rows or chart
 * data. Input items hold what the user enters in a mutable Value or selection, report through
 * IsOutputAcceptable whether it may be taken, and convert it with GetOutput; WriteInput then
 * writes that result to the path named by Target. Emptiness is judged per type through IsEmpty,
 * and AllowEmpty decides whether empty input passes unless a subclass replaces that rule.
 * Multi-row results, from list selections and file galleries, are built as in-memory tables by
 * UiTables.FromRecords.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>Text shown to the user.</summary>
    [Serializable]
    public class StaticTextItem : InteractionItem
    {
        public StaticTextItem(string text) { Text = text; }

        public string Text { get; }
    }

    [Serializable]
    public class HeaderItem : InteractionItem
    {
        public HeaderItem(string text) { Text = text; }

        public string Text { get; }
    }

    [Serializable]
    public class RecordFieldItem : InteractionItem
    {
        public RecordFieldItem(string label, string text, bool useLargeFont) { Label = label; Text = text; UseLargeFont = useLargeFont; }

        public string Label { get; }
        public string Text { get; }
        public bool UseLargeFont { get; }
    }

    [Serializable]
    public class LinkItem : InteractionItem
    {
        public LinkItem(string largeText, string smallText, string uri, string type) { LargeText = largeText; SmallText = smallText; Uri = uri; Type = type; }

        public string LargeText { get; }
        public string SmallText { get; }
        public string Uri { get; }
        public string Type { get; }
    }

    [Serializable]
    public class ImageViewerItem : InteractionItem
    {
        public ImageViewerItem(string uri) { Uri = uri; }

        public string Uri { get; }
    }

    /// <summary>A button of a user step: it leaves the step by its arrow.</summary>
    [Serializable]
    public class ButtonItem : InteractionItem
    {
        public ButtonItem(string text, bool isDefault, bool isAlwaysEnabled, bool enabled, string arrowId)
        {
            // Enabled and IsAlwaysEnabled are stored as given; nothing here combines them.
            Text = text; IsDefault = isDefault; IsAlwaysEnabled = isAlwaysEnabled; Enabled = enabled; ArrowId = arrowId;
        }

        public string Text { get; }
        public bool IsDefault { get; }
        public bool IsAlwaysEnabled { get; }
        public bool Enabled { get; }
        public string ArrowId { get; }
    }

    /// <summary>A row of a list: its texts and the record it stands for.</summary>
    [Serializable]
    public class ListRow
    {
        public ListRow(int index, string largeText, string smallText, string group, string itemStyle, string hyperlink, RecordTrinket record)
        {
            // Record is the value that selecting this row yields; IsSelected is the only field
            // that changes after construction.
            Index = index; LargeText = largeText; SmallText = smallText; Group = group; ItemStyle = itemStyle; Hyperlink = hyperlink; Record = record;
        }

        public int Index { get; }
        public string LargeText { get; }
        public string SmallText { get; }
        public string Group { get; }
        public string ItemStyle { get; }
        public string Hyperlink { get; }
        public RecordTrinket Record { get; }
        public bool IsSelected { get; set; }
    }

    [Serializable]
    public class ListPresentationItem : InteractionItem
    {
        /// <summary>
        /// Rows are copied into a list at construction.
        /// </summary>
        public ListPresentationItem(string prompt, IEnumerable<ListRow> rows) { Prompt = prompt; Rows = rows.ToList(); }

        public string Prompt { get; }
        public IReadOnlyList<ListRow> Rows { get; }
    }

    [Serializable]
    public class ColumnChartItem : InteractionItem
    {
        public ColumnChartItem(string prompt, string title, string xAxisLabel, string yAxisLabel, string categoryColumn, IEnumerable<string> series, TableTrinket data)
        {
            // Series are copied at construction; Data is kept as the table given.
            Prompt = prompt; Title = title; XAxisLabel = xAxisLabel; YAxisLabel = yAxisLabel; CategoryColumn = categoryColumn; Series = series.ToList(); Data = data;
        }

        public string Prompt { get; }
        public string Title { get; }
        public string XAxisLabel { get; }
        public string YAxisLabel { get; }
        public string CategoryColumn { get; }
        public IReadOnlyList<string> Series { get; }
        public TableTrinket Data { get; }
    }

    /// <summary>An item the user enters a value into; leaving the step writes the value to the target variable.</summary>
    [Serializable]
    public abstract class InputItem : InteractionItem
    {
        protected InputItem(string target, string prompt, bool allowEmpty)
        {
            Target = target; Prompt = prompt; AllowEmpty = allowEmpty;
        }

        public string Target { get; }
        public string Prompt { get; }
        public bool AllowEmpty { get; }

        protected abstract bool IsEmpty { get; }

        /// <summary>
        /// Empty input passes only when AllowEmpty is set; for example, an empty text with
        /// AllowEmpty false is refused. Subclasses with extra rules either add to this or replace
        /// it.
        /// </summary>
        public override bool IsOutputAcceptable => AllowEmpty || !IsEmpty;

        /// <summary>The value entered, as the workflow sees it.</summary>
        public abstract Trinket GetOutput();

        public override async ValueTask WriteInput(IMutableTrinketSpace trinkets)
        {
            // An item with no target path writes nothing, and GetOutput is then not called.
            if (!string.IsNullOrEmpty(Target))
            {
                // WritePath receives the converted output, not the raw Value, so trimming, parsing
                // and table building happen before the write.
                await trinkets.WritePath(Target, GetOutput()).ConfigureAwait(false);
            }
        }
    }

    /// <summary>An input whose value is text (text, time, signature and the like).</summary>
    [Serializable]
    public class TextValueItem : InputItem
    {
        /// <summary>
        /// A null initial value becomes an empty string; the public setter is not guarded, so
        /// GetOutput coalesces again.
        /// </summary>
        public TextValueItem(string target, string prompt, bool allowEmpty, string value) : base(target, prompt, allowEmpty) { Value = value ?? string.Empty; }

        public string Value { get; set; }

        protected override bool IsEmpty => string.IsNullOrEmpty(Value);

        public override Trinket GetOutput() => StringTrinket.Create(Value ?? string.Empty);
    }

    [Serializable]
    public class TextInputItem : TextValueItem
    {
        public TextInputItem(string target, string prompt, bool allowEmpty, string value, bool multiline, bool forceUppercase, bool enableSuggestions, bool autoTrim, bool passwordMask, int keyboardType)
            : base(target, prompt, allowEmpty, value)
        {
            Multiline = multiline; ForceUppercase = forceUppercase; EnableSuggestions = enableSuggestions; AutoTrim = autoTrim; PasswordMask = passwordMask; KeyboardType = keyboardType;
        }

        public bool Multiline { get; }
        public bool ForceUppercase { get; }
        public bool EnableSuggestions { get; }
        public bool AutoTrim { get; }
        public bool PasswordMask { get; }
        public int KeyboardType { get; }

        public override Trinket GetOutput()
        {
            var text = Value ?? string.Empty;
            // Trimming runs before uppercasing, so "  ab " with both options set gives "AB";
            // uppercasing uses invariant-culture rules. Emptiness for acceptance is still judged
            // on the untrimmed Value.
            text = AutoTrim ? text.Trim() : text;
            return StringTrinket.Create(ForceUppercase ? text.ToUpperInvariant() : text);
        }
    }

    /// <summary>A time of day as "HH:mm".</summary>
    [Serializable]
    public class TimePickerItem : TextValueItem
    {
        public TimePickerItem(string target, string prompt, bool allowEmpty, string value) : base(target, prompt, allowEmpty, value) { }

        /// <summary>
        /// Beyond the base rule, a non-empty value must be exactly two-digit 24-hour hours and
        /// minutes: "09:05" and "23:59" pass, while "9:05", "24:00" and "09:05:00" fail.
        /// </summary>
        public override bool IsOutputAcceptable => base.IsOutputAcceptable && (IsEmpty || DateTime.TryParseExact(Value, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out _));
    }

    [Serializable]
    public class SignatureItem : TextValueItem
    {
        /// <summary>
        /// Always allows empty, so a missing signature is always acceptable.
        /// </summary>
        public SignatureItem(string target, string prompt) : base(target, prompt, true, string.Empty) { }
    }

    [Serializable]
    public class CameraInputItem : TextValueItem
    {
        /// <summary>
        /// Always allows empty, so leaving the value blank is always acceptable.
        /// </summary>
        public CameraInputItem(string target, string prompt) : base(target, prompt, true, string.Empty) { }
    }

    [Serializable]
    public class LocationInputItem : TextValueItem
    {
        /// <summary>
        /// allowFailure is used as AllowEmpty, so an empty value is accepted only when failure is
        /// allowed.
        /// </summary>
        public LocationInputItem(string target, string prompt, string failureText, bool allowFailure) : base(target, prompt, allowFailure, string.Empty)
        {
            FailureText = failureText;
        }

        public string FailureText { get; }
    }

    [Serializable]
    public class DatePickerItem : InputItem
    {
        public DatePickerItem(string target, string prompt, bool allowEmpty, DateTime? value) : base(target, prompt, allowEmpty) { Value = value; }

        public DateTime? Value { get; set; }

        protected override bool IsEmpty => !Value.HasValue;

        /// <summary>
        /// A cleared date is written as an empty string value rather than as a date.
        /// </summary>
        public override Trinket GetOutput() => Value.HasValue ? new DateTimeTrinket(Value.Value) : StringTrinket.Empty;
    }

    [Serializable]
    public class NumericInputItem : InputItem
    {
        public NumericInputItem(string target, string prompt, bool allowEmpty, string value) : base(target, prompt, allowEmpty) { Value = value ?? string.Empty; }

        public string Value { get; set; }

        /// <summary>
        /// Whitespace-only text counts as empty here, so "  " passes when AllowEmpty is set.
        /// </summary>
        protected override bool IsEmpty => string.IsNullOrWhiteSpace(Value);

        /// <summary>
        /// A non-empty value must also parse as a decimal through TrinketConvert, so text that does
        /// not parse is refused even when empty input is allowed.
        /// </summary>
        public override bool IsOutputAcceptable => base.IsOutputAcceptable && (IsEmpty || TrinketConvert.TryParseDecimal(Value, out _));

        /// <summary>
        /// Text that does not parse, including whitespace-only text, is written as an empty string
        /// value.
        /// </summary>
        public override Trinket GetOutput() => TrinketConvert.TryParseDecimal(Value, out var number) ? NumericTrinket.Create(number) : StringTrinket.Empty;
    }

    [Serializable]
    public class CheckBoxItem : InputItem
    {
        /// <summary>
        /// Passes true for AllowEmpty; a checkbox always has a value, so IsEmpty is false.
        /// </summary>
        public CheckBoxItem(string target, string prompt, bool value, bool mustBeChecked) : base(target, prompt, true) { Value = value; MustBeChecked = mustBeChecked; }

        public bool Value { get; set; }
        public bool MustBeChecked { get; }

        protected override bool IsEmpty => false;

        /// <summary>
        /// Replaces the base rule entirely: only MustBeChecked matters, and when it is set only a
        /// checked box passes.
        /// </summary>
        public override bool IsOutputAcceptable => !MustBeChecked || Value;

        public override Trinket GetOutput() => BooleanTrinket.Get(Value);
    }

    /// <summary>A choice between two options; the value is the option's value.</summary>
    [Serializable]
    public class BinaryOptionInputItem : InputItem
    {
        public BinaryOptionInputItem(string target, string option1Text, string option1Value, string option2Text, string option2Value, bool refuseNegativeAnswer, string value)
            : base(target, string.Empty, false)
        {
            Option1Text = option1Text; Option1Value = option1Value; Option2Text = option2Text; Option2Value = option2Value; RefuseNegativeAnswer = refuseNegativeAnswer; Value = value;
        }

        public string Option1Text { get; }
        public string Option1Value { get; }
        public string Option2Text { get; }
        public string Option2Value { get; }
        public bool RefuseNegativeAnswer { get; }
        public string Value { get; set; }

        protected override bool IsEmpty => string.IsNullOrEmpty(Value);

        /// <summary>
        /// A value is required. With RefuseNegativeAnswer set, only Option1Value passes, compared
        /// as an exact ordinal string, so choosing Option2Value is refused.
        /// </summary>
        public override bool IsOutputAcceptable => !IsEmpty && (!RefuseNegativeAnswer || Value == Option1Value);

        public override Trinket GetOutput() => StringTrinket.Create(Value ?? string.Empty);
    }

    /// <summary>A choice of rows of a list: one row (its record) or several (a table of them).</summary>
    [Serializable]
    public class ListSelectionItem : InputItem
    {
        public ListSelectionItem(string target, string prompt, bool allowEmpty, bool multiSelect, IEnumerable<string> fieldNames, IEnumerable<ListRow> rows) : base(target, prompt, allowEmpty)
        {
            MultiSelect = multiSelect; FieldNames = fieldNames.ToList(); Rows = rows.ToList();
        }

        public bool MultiSelect { get; }
        public IReadOnlyList<string> FieldNames { get; }
        public IReadOnlyList<ListRow> Rows { get; }

        public IEnumerable<ListRow> SelectedRows => Rows.Where(r => r.IsSelected);

        protected override bool IsEmpty => !SelectedRows.Any();

        public void Select(int index, bool selected = true)
        {
            // In single-select mode, selecting a row first clears every row, so after this call
            // only the given row is selected; deselecting touches only the given row. In
            // multi-select mode rows change independently.
            if (!MultiSelect && selected)
            {
                foreach (var row in Rows)
                {
                    row.IsSelected = false;
                }
            }
            // index is a position in Rows, not ListRow.Index; an index outside the list throws
            // ArgumentOutOfRangeException.
            Rows[index].IsSelected = selected;
        }

        /// <summary>
        /// Multi-select yields a table with the FieldNames columns holding every selected record,
        /// and it is empty when none are selected. Single-select yields the first selected row's
        /// record or, with none selected, the value MissingInSpace gives for a record variable
        /// named after Target, or "_" when Target is null. The cast lets ?? choose between a record
        /// and that other Trinket.
        /// </summary>
        public override Trinket GetOutput() => MultiSelect
            ? UiTables.FromRecords(FieldNames, SelectedRows.Select(r => r.Record))
            : (Trinket)SelectedRows.FirstOrDefault()?.Record ?? Trinket.MissingInSpace(new Model.Variables.RecordVariable(Target ?? "_", FieldNames));
    }

    /// <summary>A choice of one option of a menu; the value is the key of the option.</summary>
    [Serializable]
    public class MenuSelectionItem : InputItem
    {
        public MenuSelectionItem(string target, string prompt, bool allowEmpty, IEnumerable<KeyValuePair<string, string>> options, string value) : base(target, prompt, allowEmpty)
        {
            // Options are copied; Value is kept as given and is not checked against the option
            // keys.
            Options = options.ToList(); Value = value;
        }

        /// <summary>The options: the text shown and the key written.</summary>
        public IReadOnlyList<KeyValuePair<string, string>> Options { get; }
        public string Value { get; set; }

        /// <summary>
        /// An empty key means nothing was chosen.
        /// </summary>
        protected override bool IsEmpty => string.IsNullOrEmpty(Value);

        public override Trinket GetOutput() => StringTrinket.Create(Value ?? string.Empty);
    }

    /// <summary>A file shown or uploaded in a file gallery.</summary>
    [Serializable]
    public class FileReference
    {
        public FileReference(string fileName, BinaryStreamTrinket data) { FileName = fileName; Data = data; }

        public string FileName { get; }
        /// <summary>
        /// Name is the same string as FileName.
        /// </summary>
        public string Name => FileName;
        public BinaryStreamTrinket Data { get; }

        /// <summary>Opens the file's data.</summary>
        public Task<Stream> Read() => Data.Read();
    }

    [Serializable]
    public class FileGalleryItem : InputItem
    {
        /// <summary>
        /// Passes true for AllowEmpty, so a gallery with no files is always acceptable.
        /// </summary>
        public FileGalleryItem(string target, string prompt, IEnumerable<FileReference> files, IEnumerable<string> allowedSuffixes, int uploadMode) : base(target, prompt, true)
        {
            // Files is a mutable list, so files added or removed after construction are part of
            // the output; the allowed suffixes are copied.
            Files = files.ToList(); AllowedSuffixes = allowedSuffixes.ToList(); UploadMode = uploadMode;
        }

        public List<FileReference> Files { get; }
        public IReadOnlyList<string> AllowedSuffixes { get; }
        public int UploadMode { get; }

        protected override bool IsEmpty => Files.Count == 0;

        /// <summary>
        /// Writes a table with two columns, the file-name and data members of a file record. It has
        /// one row per file in list order, holding the file's name as text and its data stream.
        /// </summary>
        public override Trinket GetOutput() => UiTables.FromRecords(new[] { Model.Variables.RecordVariable.FileRecordFilenameMember, Model.Variables.RecordVariable.FileRecordDataMember },
            Files.Select(f => new RecordTrinket(new Dictionary<string, Trinket> { [Model.Variables.RecordVariable.FileRecordFilenameMember] = StringTrinket.Create(f.FileName), [Model.Variables.RecordVariable.FileRecordDataMember] = f.Data })));
    }

    internal static class UiTables
    {
        /// <summary>A table in memory of these records (a missing field is empty text).</summary>
        public static TableTrinket FromRecords(IEnumerable<string> fieldNames, IEnumerable<RecordTrinket> records)
        {
            // Materialised once, since it is walked again for every record.
            var names = fieldNames.ToList();
            // Each row lists a record's values in field-name order: for names [A, B] and a record
            // {A: 1, C: 2}, the row is [1, empty]. Fields not named are dropped, and rows are
            // built now, so later changes to the source selection do not alter the table.
            var rows = records.Select(r => names.Select(n => r.TryGetValue(n, out var v) ? v : StringTrinket.Empty).ToList()).ToList();
            return new TableTrinket(new MemoryTableTrinketDataProvider(names, rows), names);
        }
    }
}
