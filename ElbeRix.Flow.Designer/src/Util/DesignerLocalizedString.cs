using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Localization;

namespace ElbeRix.Flow.Designer.Util
{
    /// <summary>
    /// A text of a step configuration in each of the workflow's languages. Each text is a template
    /// string (it may hold expressions in braces).
    /// </summary>
    [Serializable]
    public class DesignerLocalizedString
    {
        public DesignerLocalizedString()
        {
        }

        public DesignerLocalizedString(IEnumerable<string> languageCodes)
            : this(languageCodes, languageCode => string.Empty)
        {
        }

        public DesignerLocalizedString(IEnumerable<Language> languages)
            : this(languages?.Select(l => l.Code))
        {
        }

        public DesignerLocalizedString(IEnumerable<string> languageCodes, Func<string, string> textOfLanguage)
        {
            foreach (var languageCode in languageCodes ?? Enumerable.Empty<string>())
                Strings.Add(new DesignerLocalizedStringItem { LanguageCode = languageCode, Text = textOfLanguage(languageCode) ?? string.Empty });
        }

        /// <summary>The text of each language, in the workflow's language order.</summary>
        public List<DesignerLocalizedStringItem> Strings { get; set; } = new List<DesignerLocalizedStringItem>();

        /// <summary>The text of the language, or null when the string has no entry for it.</summary>
        public DesignerLocalizedStringItem GetLanguageStringOrNull(string languageCode) =>
            Strings.FirstOrDefault(s => string.Equals(s.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase));

        /// <summary>The text of the language; else the first text that is not empty; else empty.</summary>
        public string GetDefaultText(string languageCode)
        {
            var text = GetLanguageStringOrNull(languageCode)?.Text;
            return string.IsNullOrEmpty(text) ? Strings.Select(s => s.Text).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? string.Empty : text;
        }

        /// <summary>
        /// Gives the string an entry for each of the languages (empty for a new one). Entries of
        /// other languages are kept, after the given ones.
        /// </summary>
        public void SetLanguages(IEnumerable<string> languageCodes)
        {
            var ordered = new List<DesignerLocalizedStringItem>();
            foreach (var languageCode in languageCodes ?? Enumerable.Empty<string>())
                ordered.Add(GetLanguageStringOrNull(languageCode) ?? new DesignerLocalizedStringItem { LanguageCode = languageCode, Text = string.Empty });
            ordered.AddRange(Strings.Where(s => !ordered.Contains(s)));
            Strings = ordered;
        }

        public override string ToString() => Strings.Select(s => s.Text).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? string.Empty;
    }

    /// <summary>The text of one language.</summary>
    [Serializable]
    public class DesignerLocalizedStringItem
    {
        public string LanguageCode { get; set; }

        public string Text { get; set; } = string.Empty;

        /// <summary>The text as shown to a reader: expressions without their braces.</summary>
        public string GetCleanText() =>
            string.Concat(TemplateString.Parse(Text ?? string.Empty).Segments.Select(s => s.Code));

        public override string ToString() => Text;
    }

    public static class DesignerLocalizedStringExtensions
    {
        /// <summary>The texts as the engine's localized template string; empty for null.</summary>
        public static LocalizedTemplateString ToLocalizedTemplateString(this DesignerLocalizedString value)
        {
            if (value == null)
                return LocalizedTemplateString.Empty;
            var templates = new Dictionary<string, TemplateString>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in value.Strings.Where(s => s.LanguageCode != null))
                templates[s.LanguageCode] = TemplateString.Parse(s.Text ?? string.Empty);
            return LocalizedTemplateString.FromDictionary(templates);
        }

        /// <summary>Checks the expressions of every language's text (as text output); the first error is thrown.</summary>
        public static async System.Threading.Tasks.Task CheckExpressions(this DesignerLocalizedString value, Engine.Model.Variables.IVariableSpace variableSpace, Engine.Model.Variables.VariableUsage scopeOrNull = null)
        {
            foreach (var text in (value?.Strings ?? new List<DesignerLocalizedStringItem>()).Select(s => s.Text).Where(t => !string.IsNullOrEmpty(t)))
            {
                await TemplateString.Parse(text).CheckExpressionsForStringOutput(variableSpace, scopeOrNull);
            }
        }

        /// <summary>True when there is no string or none of its texts holds anything but blanks.</summary>
        public static bool IsAllEmptyText(this DesignerLocalizedString value) =>
            value == null || value.Strings.All(s => string.IsNullOrWhiteSpace(s.Text));
    }
}
