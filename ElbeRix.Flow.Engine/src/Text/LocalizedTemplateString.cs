using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Text
{
    /// <summary>A template string in several languages (by language code, e.g. "en", "de").</summary>
    [Serializable]
    public class LocalizedTemplateString
    {
        public static readonly LocalizedTemplateString Empty = new LocalizedTemplateString(new Dictionary<string, TemplateString>());

        private Dictionary<string, TemplateString> templates;

        private LocalizedTemplateString() : this(null)
        {
        }

        public LocalizedTemplateString(IDictionary<string, TemplateString> templates)
        {
            this.templates = new Dictionary<string, TemplateString>(templates ?? new Dictionary<string, TemplateString>(), StringComparer.OrdinalIgnoreCase);
        }

        public static LocalizedTemplateString FromDictionary(IDictionary<string, TemplateString> templates) => new LocalizedTemplateString(templates);

        /// <summary>The template of each language (settable so that packing can restore them).</summary>
        public Dictionary<string, TemplateString> Templates
        {
            get => templates;
            set => templates = new Dictionary<string, TemplateString>(value ?? new Dictionary<string, TemplateString>(), StringComparer.OrdinalIgnoreCase);
        }

        public bool IsEmpty => templates.Values.All(t => t == null || t.IsEmpty);

        /// <summary>The template of <paramref name="languageCode"/>; else of its main language ("de" for "de-AT"); else the first one; else empty.</summary>
        public TemplateString Get(string languageCode)
        {
            if (languageCode != null)
            {
                if (templates.TryGetValue(languageCode, out var exact) && exact != null)
                {
                    return exact;
                }
                var dash = languageCode.IndexOf('-');
                if (dash > 0 && templates.TryGetValue(languageCode.Substring(0, dash), out var main) && main != null)
                {
                    return main;
                }
            }
            return templates.Values.FirstOrDefault(t => t != null) ?? TemplateString.Empty;
        }

        public ValueTask<string> ResolveToString(ITrinketSpace trinkets, string languageCode) => Get(languageCode).ResolveToString(trinkets);

        public override string ToString() => string.Join(" | ", templates.Select(p => p.Key + ": " + p.Value));
    }

    public static class LocalizedTemplateStringExtensions
    {
        /// <summary><paramref name="value"/>, or <paramref name="fallback"/> when it is null or has no text.</summary>
        public static LocalizedTemplateString IfNullOrEmpty(this LocalizedTemplateString value, LocalizedTemplateString fallback) =>
            value == null || value.IsEmpty ? fallback : value;
    }
}
