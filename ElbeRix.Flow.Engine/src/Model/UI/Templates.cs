/*
 * These are the design-time templates for the items of a user step, together with the enums they
 * use and the Resolve helpers they share. Each template's CreateItem resolves its localised texts
 * in the context's language and its plain templates against the current values. Input templates
 * also read the current value of their target variable, falling back to a default template.
 * Table-backed items resolve their source to records and resolve each row's templates against a
 * row space, in which the record's fields hide outer variables.
 * InteractionItemTemplate.Instantiate calls CreateItem and then sets the layout row and the hidden
 * flag on the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>What a reload of a user step does with what the user already entered.</summary>
    public enum ReloadMergeStrategy
    {
        /// <summary>
        /// These members are stored on input and sub-task templates; none of the creation code here
        /// reads them.
        /// </summary>
        DiscardChanges,
        KeepMyChanges,
        KeepTheirChanges
    }

    public enum ListSelectionInlineOption
    {
        None,
        Open,
        Closed
    }

    public enum GridRowHeight
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Passed to the gallery item as an int, so member order fixes the values: None 0, Single 1,
    /// Multiple 2. Reordering or inserting members changes what existing items receive.
    /// </summary>
    public enum FileGalleryUploadMode
    {
        None,
        Single,
        Multiple
    }

    /// <summary>The size an uploaded image is scaled to.</summary>
    public enum ImageSizeMode
    {
        Original,
        Small,
        Medium,
        Large
    }

    public enum ChartSizeMode
    {
        Small,
        Medium,
        Large
    }

    /// <summary>The keyboard a device shows for a text input.</summary>
    public enum InputKeyboardType
    {
        /// <summary>
        /// TextInputItemTemplate passes these members as ints, so their order fixes the values from
        /// Default 0 through Url 4. Adding a member anywhere but the end shifts the later values.
        /// </summary>
        Default,
        Numeric,
        Email,
        Phone,
        Url
    }

    /// <summary>Resolving the texts and values of templates.</summary>
    internal static class Resolve
    {
        /// <summary>
        /// A null or empty template gives an empty string without touching context. Any other
        /// template is resolved in context.LanguageCode, so context must be non-null whenever the
        /// text is not empty.
        /// </summary>
        public static async Task<string> Text(LocalizedTemplateString text, ITrinketSpace trinkets, IExecutionContext context) =>
            text == null || text.IsEmpty ? string.Empty : await text.ResolveToString(trinkets, context.LanguageCode).ConfigureAwait(false);

        /// <summary>
        /// Counterpart for plain, non-localised templates such as style, group or option values. It
        /// uses no language, so it needs no context, and null or empty input gives an empty string.
        /// </summary>
        public static async Task<string> Text(TemplateString text, ITrinketSpace trinkets) =>
            text == null || text.IsEmpty ? string.Empty : await text.ResolveToString(trinkets, false).ConfigureAwait(false);

        /// <summary>The current value of the target, else the default template's value.</summary>
        public static async Task<Trinket> ValueOrDefault(string target, TemplateString defaultValue, ITrinketSpace trinkets)
        {
            // A readable target wins even over a default, and even if it holds null. For example,
            // target Qty holding 5 with default 1 gives 5. The default is used only when the
            // target is unnamed or absent.
            if (!string.IsNullOrEmpty(target) && trinkets.TryRead(target, out var current))
            {
                return await current.ConfigureAwait(false);
            }
            // With no usable target, an empty or null default gives null, so every caller must
            // accept a null value.
            return defaultValue == null || defaultValue.IsEmpty ? null : await defaultValue.ResolveToTrinket(trinkets).ConfigureAwait(false);
        }

        /// <summary>
        /// Gives null when the source is null, when its root variable is absent from the space, or
        /// when the resolved value is not a TableTrinket. The Contains check comes first, so a
        /// missing variable is never resolved.
        /// </summary>
        public static async Task<TableTrinket> Table(VariableUsage source, ITrinketSpace trinkets) =>
            source != null && trinkets.Contains(source.RootName) ? await source.ResolveTrinket(trinkets).ConfigureAwait(false) as TableTrinket : null;

        public static async Task<List<RecordTrinket>> Rows(VariableUsage source, ITrinketSpace trinkets)
        {
            var table = await Table(source, trinkets).ConfigureAwait(false);
            // Each of the cases where Table returns null becomes an empty list, so callers can
            // loop over the rows without checks.
            return table == null ? new List<RecordTrinket>() : await table.ToRecords().ConfigureAwait(false);
        }

        /// <summary>The values of a row as a space over the outer values (the row's fields hide outer variables).</summary>
        public static ITrinketSpace RowSpace(RecordTrinket row, ITrinketSpace outer) => new JoinedTrinketSpace(new[] { new RecordTrinketSpace(row), outer });
    }

    /// <summary>An item with a prompt that writes to a target variable.</summary>
    [Serializable]
    public abstract class InputItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// A null prompt becomes the empty template. The target is kept as given; a null or empty
        /// target makes ValueOrDefault skip reading and go straight to the default.
        /// </summary>
        protected InputItemTemplate(string target, LocalizedTemplateString prompt, ReloadMergeStrategy reloadStrategy)
        {
            Target = target;
            Prompt = prompt ?? LocalizedTemplateString.Empty;
            ReloadStrategy = reloadStrategy;
        }

        public string Target { get; }

        public LocalizedTemplateString Prompt { get; }

        public ReloadMergeStrategy ReloadStrategy { get; }
    }

    [Serializable]
    public class StaticTextItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// A null text becomes the empty template, so the item always gets a string.
        /// </summary>
        public StaticTextItemTemplate(LocalizedTemplateString text) { Text = text ?? LocalizedTemplateString.Empty; }

        public LocalizedTemplateString Text { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new StaticTextItem(await Resolve.Text(Text, trinkets, context).ConfigureAwait(false));
    }

    [Serializable]
    public class HeaderItemTemplate : StaticTextItemTemplate
    {
        public HeaderItemTemplate(LocalizedTemplateString text) : base(text) { }

        /// <summary>
        /// Resolves the same text as its base class but produces a HeaderItem instead of a
        /// StaticTextItem.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new HeaderItem(await Resolve.Text(Text, trinkets, context).ConfigureAwait(false));
    }

    [Serializable]
    public class RecordFieldItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// Label and Text are stored as given and may be null; Resolve.Text turns null into an
        /// empty string.
        /// </summary>
        public RecordFieldItemTemplate(LocalizedTemplateString label, LocalizedTemplateString text, bool useLargeFont) { Label = label; Text = text; UseLargeFont = useLargeFont; }

        public LocalizedTemplateString Label { get; }
        public LocalizedTemplateString Text { get; }
        public bool UseLargeFont { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new RecordFieldItem(await Resolve.Text(Label, trinkets, context).ConfigureAwait(false), await Resolve.Text(Text, trinkets, context).ConfigureAwait(false), UseLargeFont);
    }

    [Serializable]
    public class LinkItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// The three texts may be null and resolve to empty strings. Type is passed through to the
        /// item unresolved.
        /// </summary>
        public LinkItemTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, LocalizedTemplateString uri, string type)
        {
            LargeText = largeText; SmallText = smallText; Uri = uri; Type = type;
        }

        public LocalizedTemplateString LargeText { get; }
        public LocalizedTemplateString SmallText { get; }
        public LocalizedTemplateString Uri { get; }
        public string Type { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new LinkItem(await Resolve.Text(LargeText, trinkets, context).ConfigureAwait(false), await Resolve.Text(SmallText, trinkets, context).ConfigureAwait(false),
                await Resolve.Text(Uri, trinkets, context).ConfigureAwait(false), Type);
    }

    [Serializable]
    public class ImageViewerItemTemplate : InteractionItemTemplate
    {
        public ImageViewerItemTemplate(LocalizedTemplateString uri) { Uri = uri; }

        public LocalizedTemplateString Uri { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new ImageViewerItem(await Resolve.Text(Uri, trinkets, context).ConfigureAwait(false));
    }

    /// <summary>A button that leaves the step by an arrow when its condition holds.</summary>
    [Serializable]
    public class ButtonItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// A null condition becomes the empty template, which CreateItem treats as always enabled.
        /// </summary>
        public ButtonItemTemplate(LocalizedTemplateString text, bool isDefault, bool isAlwaysEnabled, TemplateString condition, string arrowId)
        {
            Text = text; IsDefault = isDefault; IsAlwaysEnabled = isAlwaysEnabled; Condition = condition ?? TemplateString.Empty; ArrowId = arrowId;
        }

        public LocalizedTemplateString Text { get; }
        public bool IsDefault { get; }
        public bool IsAlwaysEnabled { get; }
        public TemplateString Condition { get; }
        public string ArrowId { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            // IsAlwaysEnabled short-circuits the check, so the condition is not even evaluated; an
            // empty condition also enables the button. Otherwise the condition's value is
            // converted to a boolean. For example, a condition that resolves to false disables the
            // button unless IsAlwaysEnabled is set.
            var enabled = IsAlwaysEnabled || Condition.IsEmpty || (await Condition.ResolveToTrinket(trinkets).ConfigureAwait(false)).ConvertToBooleanTrinket().Value;
            // Both the designed IsAlwaysEnabled flag and the computed enabled state are passed, so
            // the item can tell a button that is always on from one that is on only for the
            // current values.
            return new ButtonItem(await Resolve.Text(Text, trinkets, context).ConfigureAwait(false), IsDefault, IsAlwaysEnabled, enabled, ArrowId);
        }
    }

    [Serializable]
    public class TextInputItemTemplate : InputItemTemplate
    {
        public TextInputItemTemplate(string target, bool allowEmpty, bool multiline, bool forceUppercase, bool enableSuggestions, bool autoTrim, bool passwordMask,
            LocalizedTemplateString prompt, LocalizedTemplateString defaultText, InputKeyboardType keyboardType, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            AllowEmpty = allowEmpty; Multiline = multiline; ForceUppercase = forceUppercase; EnableSuggestions = enableSuggestions; AutoTrim = autoTrim; PasswordMask = passwordMask;
            DefaultText = defaultText ?? LocalizedTemplateString.Empty; KeyboardType = keyboardType;
        }

        public bool AllowEmpty { get; }
        public bool Multiline { get; }
        public bool ForceUppercase { get; }
        public bool EnableSuggestions { get; }
        public bool AutoTrim { get; }
        public bool PasswordMask { get; }
        public LocalizedTemplateString DefaultText { get; }
        public InputKeyboardType KeyboardType { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            // When the target exists, its value is shown as text, and a target holding null yields
            // null, not the default. Only a missing or unnamed target uses the localised
            // DefaultText.
            var value = !string.IsNullOrEmpty(Target) && trinkets.TryRead(Target, out var current)
                ? (await current.ConfigureAwait(false))?.ToString()
                : await Resolve.Text(DefaultText, trinkets, context).ConfigureAwait(false);
            // KeyboardType is passed as its int value, which ties the item to the member order of
            // InputKeyboardType.
            return new TextInputItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty, value, Multiline, ForceUppercase, EnableSuggestions, AutoTrim, PasswordMask, (int)KeyboardType);
        }
    }

    [Serializable]
    public class TimePickerItemTemplate : InputItemTemplate
    {
        public TimePickerItemTemplate(string target, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            DefaultValue = defaultValue ?? TemplateString.Empty; AllowEmpty = allowEmpty;
        }

        public TemplateString DefaultValue { get; }
        public bool AllowEmpty { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var value = await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false);
            // Only an actual DateTimeTrinket is formatted, as 24-hour HH:mm; for example, 2:05 pm
            // shows as 14:05. Any other value uses its ToString, and no value stays null.
            var text = value is DateTimeTrinket time ? time.Value.ToString("HH:mm") : value?.ToString();
            return new TimePickerItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty, text);
        }
    }

    [Serializable]
    public class DatePickerItemTemplate : InputItemTemplate
    {
        public DatePickerItemTemplate(string target, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            DefaultValue = defaultValue ?? TemplateString.Empty; AllowEmpty = allowEmpty;
        }

        public TemplateString DefaultValue { get; }
        public bool AllowEmpty { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var value = await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false);
            // Unlike the time picker, any value convertible to a DateTimeTrinket is accepted. A
            // value that cannot be converted, or no value, gives a null date rather than an error.
            DateTime? date = value != null && TrinketConvert.CanConvert<DateTimeTrinket>(value) ? value.ConvertToDateTimeTrinket().Value : null;
            return new DatePickerItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty, date);
        }
    }

    [Serializable]
    public class NumericInputItemTemplate : InputItemTemplate
    {
        public NumericInputItemTemplate(string target, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            DefaultValue = defaultValue ?? TemplateString.Empty; AllowEmpty = allowEmpty;
        }

        public TemplateString DefaultValue { get; }
        public bool AllowEmpty { get; }

        /// <summary>
        /// The current or default value is passed as its string form; it is null when there is
        /// neither a value nor a non-empty default.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new NumericInputItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty,
                (await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false))?.ToString());
    }

    [Serializable]
    public class CheckBoxItemTemplate : InputItemTemplate
    {
        public CheckBoxItemTemplate(string target, LocalizedTemplateString prompt, TemplateString defaultValue, bool mustBeChecked, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            DefaultValue = defaultValue ?? TemplateString.Empty; MustBeChecked = mustBeChecked;
        }

        public TemplateString DefaultValue { get; }
        public bool MustBeChecked { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var value = await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false);
            // The box starts checked only when a value exists, converts to a boolean and is true.
            // Missing or unconvertible values leave it unchecked.
            var isChecked = value != null && TrinketConvert.CanConvert<BooleanTrinket>(value) && value.ConvertToBooleanTrinket().Value;
            return new CheckBoxItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), isChecked, MustBeChecked);
        }
    }

    [Serializable]
    public class BinaryOptionInputItemTemplate : InputItemTemplate
    {
        /// <summary>
        /// This item has no prompt, so the base receives the empty template. DefaultValue and the
        /// option templates are stored as given; ValueOrDefault and Resolve.Text handle null.
        /// </summary>
        public BinaryOptionInputItemTemplate(string target, TemplateString option1Value, TemplateString option2Value, bool refuseNegativeAnswer, TemplateString defaultValue,
            LocalizedTemplateString option1Text, LocalizedTemplateString option2Text, ReloadMergeStrategy reloadStrategy) : base(target, LocalizedTemplateString.Empty, reloadStrategy)
        {
            Option1Value = option1Value; Option2Value = option2Value; RefuseNegativeAnswer = refuseNegativeAnswer; DefaultValue = defaultValue; Option1Text = option1Text; Option2Text = option2Text;
        }

        public TemplateString Option1Value { get; }
        public TemplateString Option2Value { get; }
        public bool RefuseNegativeAnswer { get; }
        public TemplateString DefaultValue { get; }
        public LocalizedTemplateString Option1Text { get; }
        public LocalizedTemplateString Option2Text { get; }

        /// <summary>
        /// Option texts are localised and option values are resolved as plain text, both against
        /// the step's values. The current or default value is passed as a string, so it can be
        /// matched against either option value.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new BinaryOptionInputItem(Target, await Resolve.Text(Option1Text, trinkets, context).ConfigureAwait(false), await Resolve.Text(Option1Value, trinkets).ConfigureAwait(false),
                await Resolve.Text(Option2Text, trinkets, context).ConfigureAwait(false), await Resolve.Text(Option2Value, trinkets).ConfigureAwait(false), RefuseNegativeAnswer,
                (await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false))?.ToString());
    }

    [Serializable]
    public class SignatureItemTemplate : InputItemTemplate
    {
        public SignatureItemTemplate(string target, LocalizedTemplateString prompt, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy) { }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new SignatureItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false));
    }

    [Serializable]
    public class CameraInputItemTemplate : InputItemTemplate
    {
        public CameraInputItemTemplate(string target, LocalizedTemplateString prompt, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy) { }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new CameraInputItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false));
    }

    [Serializable]
    public class LocationInputItemTemplate : InputItemTemplate
    {
        /// <summary>
        /// The text argument becomes the base Prompt. A null default becomes the empty template,
        /// while FailureText is stored as given.
        /// </summary>
        public LocationInputItemTemplate(string target, LocalizedTemplateString text, TemplateString defaultValue, LocalizedTemplateString failureText, bool allowFailure, ReloadMergeStrategy reloadStrategy)
            : base(target, text, reloadStrategy)
        {
            DefaultValue = defaultValue ?? TemplateString.Empty; FailureText = failureText; AllowFailure = allowFailure;
        }

        public TemplateString DefaultValue { get; }
        public LocalizedTemplateString FailureText { get; }
        public bool AllowFailure { get; }

        /// <summary>
        /// Resolves the prompt and the failure text and passes them along with AllowFailure to the
        /// runtime item.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new LocationInputItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), await Resolve.Text(FailureText, trinkets, context).ConfigureAwait(false), AllowFailure);
    }

    /// <summary>How a row of a list is shown.</summary>
    [Serializable]
    public class ListRowTemplate
    {
        /// <summary>
        /// Nulls become empty templates, so every row text resolves to a string, empty if not
        /// designed.
        /// </summary>
        public ListRowTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, TemplateString itemStyle, TemplateString groupBy, LocalizedTemplateString hyperlink)
        {
            LargeText = largeText ?? LocalizedTemplateString.Empty; SmallText = smallText ?? LocalizedTemplateString.Empty; ItemStyle = itemStyle ?? TemplateString.Empty;
            GroupBy = groupBy ?? TemplateString.Empty; Hyperlink = hyperlink ?? LocalizedTemplateString.Empty;
        }

        public LocalizedTemplateString LargeText { get; }
        public LocalizedTemplateString SmallText { get; }
        public TemplateString ItemStyle { get; }
        public TemplateString GroupBy { get; }
        public LocalizedTemplateString Hyperlink { get; }

        /// <summary>The rows of <paramref name="records"/>, each resolved with its record's fields.</summary>
        public async Task<List<ListRow>> CreateRows(IEnumerable<RecordTrinket> records, ITrinketSpace trinkets, IExecutionContext context)
        {
            // Each row's index is the count of rows built so far, so indexes run from 0 in record
            // order; ListSelectionItemTemplate later selects rows by that index.
            var rows = new List<ListRow>();
            foreach (var record in records)
            {
                // Each record gets its own space in which its fields hide outer variables of the
                // same name.
                var space = Resolve.RowSpace(record, trinkets);
                // Large text, small text and hyperlink are localised, while group and style are
                // resolved as plain text. The record is kept on the row so that later expressions
                // can be evaluated against it.
                rows.Add(new ListRow(rows.Count, await Resolve.Text(LargeText, space, context).ConfigureAwait(false), await Resolve.Text(SmallText, space, context).ConfigureAwait(false),
                    await Resolve.Text(GroupBy, space).ConfigureAwait(false), await Resolve.Text(ItemStyle, space).ConfigureAwait(false),
                    await Resolve.Text(Hyperlink, space, context).ConfigureAwait(false), record));
            }
            return rows;
        }
    }

    [Serializable]
    public class ListPresentationItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// Prompt null becomes the empty template. ListRow and Source are stored as given, and
        /// CreateItem calls into ListRow, so ListRow must be set.
        /// </summary>
        public ListPresentationItemTemplate(LocalizedTemplateString prompt, ListRowTemplate listRow, VariableUsage source)
        {
            Prompt = prompt ?? LocalizedTemplateString.Empty; ListRow = listRow; Source = source;
        }

        public LocalizedTemplateString Prompt { get; }
        public ListRowTemplate ListRow { get; }
        public VariableUsage Source { get; }

        /// <summary>
        /// Rows come from Source; a missing or non-table source gives an empty list and so an item
        /// with no rows.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new ListPresentationItem(await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false),
                await ListRow.CreateRows(await Resolve.Rows(Source, trinkets).ConfigureAwait(false), trinkets, context).ConfigureAwait(false));
    }

    /// <summary>A choice of rows of a table; the rows matching the default selection are selected at first.</summary>
    [Serializable]
    public class ListSelectionItemTemplate : InputItemTemplate
    {
        /// <summary>
        /// Builds a list selection template. Null default-selection becomes the empty template, and
        /// match field names are copied into a new list with null as empty.
        /// </summary>
        public ListSelectionItemTemplate(string target, VariableUsage source, bool autoShow, ListSelectionInlineOption inlineOption, ListRowTemplate listRow, bool multiSelect,
            TemplateString defaultSelectionExpression, TemplateString resultTransformationExpression, LocalizedTemplateString prompt, bool matchFieldsSearch, IEnumerable<string> matchFieldNames,
            bool allowEmpty, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            Source = source; AutoShow = autoShow; InlineOption = inlineOption; ListRow = listRow; MultiSelect = multiSelect;
            DefaultSelectionExpression = defaultSelectionExpression ?? TemplateString.Empty; ResultTransformationExpression = resultTransformationExpression;
            MatchFieldsSearch = matchFieldsSearch; MatchFieldNames = (matchFieldNames ?? Enumerable.Empty<string>()).ToList(); AllowEmpty = allowEmpty;
        }

        public VariableUsage Source { get; }
        public bool AutoShow { get; }
        public ListSelectionInlineOption InlineOption { get; }
        public ListRowTemplate ListRow { get; }
        public bool MultiSelect { get; }
        public TemplateString DefaultSelectionExpression { get; }
        public TemplateString ResultTransformationExpression { get; }
        public bool MatchFieldsSearch { get; }
        public IReadOnlyList<string> MatchFieldNames { get; }
        public bool AllowEmpty { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            // Resolves the table itself rather than calling Resolve.Rows because its field names
            // are also passed to the item. With no table there are no records and no field names.
            var table = await Resolve.Table(Source, trinkets).ConfigureAwait(false);
            var records = table == null ? new List<RecordTrinket>() : await table.ToRecords().ConfigureAwait(false);
            var rows = await ListRow.CreateRows(records, trinkets, context).ConfigureAwait(false);
            var item = new ListSelectionItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty, MultiSelect, table?.FieldNames ?? Enumerable.Empty<string>(), rows);
            // An empty expression leaves every row unselected. Otherwise each row is tested in its
            // own row space, and every row that converts to true is selected by index. For
            // example, if only the second of three rows matches, index 1 is selected.
            if (!DefaultSelectionExpression.IsEmpty)
            {
                foreach (var row in rows)
                {
                    // A fresh row space is built here with the same layering that CreateRows used,
                    // so the expression sees the row's fields ahead of the outer values.
                    if ((await DefaultSelectionExpression.ResolveToTrinket(Resolve.RowSpace(row.Record, trinkets)).ConfigureAwait(false)).ConvertToBooleanTrinket().Value)
                    {
                        item.Select(row.Index);
                    }
                }
            }
            return item;
        }
    }

    [Serializable]
    public class MenuSelectionItemTemplate : InputItemTemplate
    {
        public MenuSelectionItemTemplate(string target, LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString rowText, bool hasEmptyOption, bool allowEmptyOption,
            LocalizedTemplateString emptyOptionText, string keyFieldId, VariableUsage source, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            // DefaultValue null becomes the empty template; the other arguments are stored as
            // given and may be null.
            DefaultValue = defaultValue ?? TemplateString.Empty; RowText = rowText; HasEmptyOption = hasEmptyOption; AllowEmptyOption = allowEmptyOption;
            EmptyOptionText = emptyOptionText; KeyFieldId = keyFieldId; Source = source;
        }

        public TemplateString DefaultValue { get; }
        public LocalizedTemplateString RowText { get; }
        public bool HasEmptyOption { get; }
        public bool AllowEmptyOption { get; }
        public LocalizedTemplateString EmptyOptionText { get; }
        public string KeyFieldId { get; }
        public VariableUsage Source { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var options = new List<KeyValuePair<string, string>>();
            // The empty option is added first, so it always comes before the rows, and its key is
            // an empty string.
            if (HasEmptyOption)
            {
                options.Add(new KeyValuePair<string, string>(await Resolve.Text(EmptyOptionText, trinkets, context).ConfigureAwait(false), string.Empty));
            }
            foreach (var record in await Resolve.Rows(Source, trinkets).ConfigureAwait(false))
            {
                // The key is the string form of the record's KeyFieldId field. It is an empty
                // string when KeyFieldId is null or the field is missing, and null when the field
                // holds null.
                var key = KeyFieldId != null && record.TryGetValue(KeyFieldId, out var k) ? k?.ToString() : string.Empty;
                // In each pair, the display text is the Key and the record's key is the Value; the
                // text is resolved against the row's space.
                options.Add(new KeyValuePair<string, string>(await Resolve.Text(RowText, Resolve.RowSpace(record, trinkets), context).ConfigureAwait(false), key));
            }
            // The current or default target value is passed as a string and may be null when
            // neither exists.
            return new MenuSelectionItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmptyOption, options,
                (await Resolve.ValueOrDefault(Target, DefaultValue, trinkets).ConfigureAwait(false))?.ToString());
        }
    }

    [Serializable]
    public class FileGalleryItemTemplate : InputItemTemplate
    {
        public FileGalleryItemTemplate(string target, VariableUsage source, bool autoShow, TemplateString groupFieldId, LocalizedTemplateString prompt, FileGalleryUploadMode mode,
            IEnumerable<string> allowedSuffixes, ImageSizeMode imageSize, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            // The allowed suffixes are copied, with null treated as none; GroupFieldId is stored
            // as given.
            Source = source; AutoShow = autoShow; GroupFieldId = groupFieldId; Mode = mode; AllowedSuffixes = (allowedSuffixes ?? Enumerable.Empty<string>()).ToList(); ImageSize = imageSize;
        }

        public VariableUsage Source { get; }
        public bool AutoShow { get; }
        public TemplateString GroupFieldId { get; }
        public FileGalleryUploadMode Mode { get; }
        public IReadOnlyList<string> AllowedSuffixes { get; }
        public ImageSizeMode ImageSize { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            // Only rows containing the file data field become files. The name comes from the file
            // name field or is empty, and data of another type becomes null through the as cast.
            // The query is deferred, so the filtering runs each time the item enumerates it.
            var files = (await Resolve.Rows(Source, trinkets).ConfigureAwait(false))
                .Where(r => r.ContainsKey(RecordVariable.FileRecordDataMember))
                .Select(r => new FileReference(r.TryGetValue(RecordVariable.FileRecordFilenameMember, out var n) ? n?.ToString() : string.Empty, r[RecordVariable.FileRecordDataMember] as BinaryStreamTrinket));
            // Mode is passed as its int value, following the member order of
            // FileGalleryUploadMode.
            return new FileGalleryItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), files, AllowedSuffixes, (int)Mode);
        }
    }

    [Serializable]
    public class ChartDataSerieTemplate
    {
        /// <summary>
        /// Names one source column of a chart; only columns with Include set become series.
        /// </summary>
        public ChartDataSerieTemplate(string sourceColumn, bool include) { SourceColumn = sourceColumn; Include = include; }

        public string SourceColumn { get; }
        public bool Include { get; }
    }

    [Serializable]
    public class ColumnChartItemTemplate : InteractionItemTemplate
    {
        public ColumnChartItemTemplate(LocalizedTemplateString prompt, bool showLabels, bool showTooltips, ChartSizeMode chartSize, VariableUsage source, string categoryColumn, bool showLegends,
            LocalizedTemplateString xAxisLabel, LocalizedTemplateString yAxisLabel, LocalizedTemplateString title, IEnumerable<ChartDataSerieTemplate> serieTemplates)
        {
            // All texts, the source and the category column are stored as given; only the series
            // list is copied and null-normalised.
            Prompt = prompt; ShowLabels = showLabels; ShowTooltips = showTooltips; ChartSize = chartSize; Source = source; CategoryColumn = categoryColumn; ShowLegends = showLegends;
            XAxisLabel = xAxisLabel; YAxisLabel = yAxisLabel; Title = title; SerieTemplates = (serieTemplates ?? Enumerable.Empty<ChartDataSerieTemplate>()).ToList();
        }

        public LocalizedTemplateString Prompt { get; }
        public bool ShowLabels { get; }
        public bool ShowTooltips { get; }
        public ChartSizeMode ChartSize { get; }
        public VariableUsage Source { get; }
        public string CategoryColumn { get; }
        public bool ShowLegends { get; }
        public LocalizedTemplateString XAxisLabel { get; }
        public LocalizedTemplateString YAxisLabel { get; }
        public LocalizedTemplateString Title { get; }
        public IReadOnlyList<ChartDataSerieTemplate> SerieTemplates { get; }

        /// <summary>
        /// The series are the source columns of included templates, in template order. The table is
        /// passed as resolved and is null when the source is missing or not a table.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new ColumnChartItem(await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), await Resolve.Text(Title, trinkets, context).ConfigureAwait(false),
                await Resolve.Text(XAxisLabel, trinkets, context).ConfigureAwait(false), await Resolve.Text(YAxisLabel, trinkets, context).ConfigureAwait(false), CategoryColumn,
                SerieTemplates.Where(s => s.Include).Select(s => s.SourceColumn), await Resolve.Table(Source, trinkets).ConfigureAwait(false));
    }

    [Serializable]
    public class ImageSelectionItemTemplate : InputItemTemplate
    {
        public ImageSelectionItemTemplate(string target, VariableUsage source, LocalizedTemplateString itemText, TemplateString imageSource, bool multiSelect, TemplateString defaultSelectionExpression,
            LocalizedTemplateString prompt, ReloadMergeStrategy reloadStrategy) : base(target, prompt, reloadStrategy)
        {
            // Null image source and default-selection templates become empty ones; the item text
            // and source are stored as given.
            Source = source; ItemText = itemText; ImageSource = imageSource ?? TemplateString.Empty; MultiSelect = multiSelect; DefaultSelectionExpression = defaultSelectionExpression ?? TemplateString.Empty;
        }

        public VariableUsage Source { get; }
        public LocalizedTemplateString ItemText { get; }
        public TemplateString ImageSource { get; }
        public bool MultiSelect { get; }
        public TemplateString DefaultSelectionExpression { get; }

        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var table = await Resolve.Table(Source, trinkets).ConfigureAwait(false);
            var cells = new List<ImageSelectionItemCell>();
            // Iterates the table's records, or none when there is no table; the table is kept so
            // that its field names can be passed on.
            foreach (var record in table == null ? new List<RecordTrinket>() : await table.ToRecords().ConfigureAwait(false))
            {
                var space = Resolve.RowSpace(record, trinkets);
                // The cell index is the count of cells built so far, which starts at 0. The
                // caption is localised, the image source is plain text, and both are resolved in
                // the row's space.
                var cell = new ImageSelectionItemCell(cells.Count, await Resolve.Text(ItemText, space, context).ConfigureAwait(false), await Resolve.Text(ImageSource, space).ConfigureAwait(false), record);
                // A cell starts selected only when a default expression exists and resolves to
                // true for that row; each row is tested independently.
                cell.IsSelected = !DefaultSelectionExpression.IsEmpty && (await DefaultSelectionExpression.ResolveToTrinket(space).ConfigureAwait(false)).ConvertToBooleanTrinket().Value;
                cells.Add(cell);
            }
            // The item receives this template as well as the cells in record order and the table's
            // field names, which are empty when there is no table.
            return new ImageSelectionItem(this, Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), MultiSelect, table?.FieldNames ?? Enumerable.Empty<string>(), cells);
        }
    }

    [Serializable]
    public class ExternalAppLauncherItemTemplate : InputItemTemplate
    {
        public ExternalAppLauncherItemTemplate(string target, LocalizedTemplateString title, LocalizedTemplateString preLargeText, LocalizedTemplateString preSmallText, LocalizedTemplateString postLargeText,
            LocalizedTemplateString postSmallText, LocalizedTemplateString androidUri, LocalizedTemplateString iosUri, LocalizedTemplateString uwpUri, IEnumerable<string> callbackKeys,
            bool allowMultipleInvokes, bool autoRun, bool allowEmpty, string iconString, WorkflowVariableCollection inputVariables, ReloadMergeStrategy reloadStrategy) : base(target, title, reloadStrategy)
        {
            // The title argument becomes the base Prompt. The display texts and platform URIs are
            // stored as given; callback keys are copied with null treated as none, and null input
            // variables become a new empty collection.
            PreLargeText = preLargeText; PreSmallText = preSmallText; PostLargeText = postLargeText; PostSmallText = postSmallText; AndroidUri = androidUri; IosUri = iosUri; UwpUri = uwpUri;
            CallbackKeys = (callbackKeys ?? Enumerable.Empty<string>()).ToList(); AllowMultipleInvokes = allowMultipleInvokes; AutoRun = autoRun; AllowEmpty = allowEmpty; IconString = iconString;
            InputVariables = inputVariables ?? new WorkflowVariableCollection();
        }

        public LocalizedTemplateString PreLargeText { get; }
        public LocalizedTemplateString PreSmallText { get; }
        public LocalizedTemplateString PostLargeText { get; }
        public LocalizedTemplateString PostSmallText { get; }
        public LocalizedTemplateString AndroidUri { get; }
        public LocalizedTemplateString IosUri { get; }
        public LocalizedTemplateString UwpUri { get; }
        public IReadOnlyList<string> CallbackKeys { get; }
        public bool AllowMultipleInvokes { get; }
        public bool AutoRun { get; }
        public bool AllowEmpty { get; }
        public string IconString { get; }
        public WorkflowVariableCollection InputVariables { get; }

        /// <summary>The external app runs on devices only; here the item is a text input for what the app would return.</summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context) =>
            new TextValueItem(Target, await Resolve.Text(Prompt, trinkets, context).ConfigureAwait(false), AllowEmpty, string.Empty);
    }
}
