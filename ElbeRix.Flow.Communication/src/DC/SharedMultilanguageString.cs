/*
 * Keeps one text in several languages as a list of code-value translations, with lookups and a
 * flat string form. Lookups match language codes ignoring case and fall back to the first
 * translation, then to the empty string. ToSimpleString and FromSimpleString convert the list to
 * and from "code:value;code:value" text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>Text in several languages.</summary>
    public class SharedMultilanguageString
    {
        public SharedMultilanguageString()
        {
        }

        /// <summary>
        /// Adds to the list the property initialiser already created, so the new object holds
        /// exactly one translation.
        /// </summary>
        public SharedMultilanguageString(string languageCode, string value)
        {
            Translations.Add(new SharedTranslation { LanguageCode = languageCode, Value = value });
        }

        public List<SharedTranslation> Translations { get; set; } = new List<SharedTranslation>();

        /// <summary>
        /// Returns the first match in list order, or null when no code matches or Translations is
        /// null.
        /// </summary>
        public string GetTranslationOrNull(string languageCode) =>
            Translations?.FirstOrDefault(t => string.Equals(t.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase))?.Value;

        /// <summary>
        /// Example: with de:Hallo and en:Hi, asking for "FR" gives Hallo, asking for "EN" gives Hi,
        /// and an empty list gives the empty string.
        /// </summary>
        public string LanguageOrFirstOrEmptyValue(string languageCode) =>
            GetTranslationOrNull(languageCode) ?? Translations?.FirstOrDefault()?.Value ?? string.Empty;

        /// <summary>Texts by language code, as the engine produces them (for example a step's push notification text).</summary>
        public static implicit operator SharedMultilanguageString(Dictionary<string, string> textsByLanguage) =>
            textsByLanguage == null ? null : new SharedMultilanguageString
            {
                Translations = textsByLanguage.Select(t => new SharedTranslation { LanguageCode = t.Key, Value = t.Value }).ToList()
            };
        /// <summary>The translations as "code:value" pairs separated by semicolons, as metadata values store them.</summary>
        public string ToSimpleString() => string.Join(";", (Translations ?? new List<SharedTranslation>()).Select(t => t.LanguageCode + ":" + t.Value));

        /// <summary>
        /// Null or empty text gives an object with an empty list. Example: "en:Hi;de:Hallo" gives
        /// two translations, and "Hi" gives one translation whose code is empty.
        /// </summary>
        public static SharedMultilanguageString FromSimpleString(string text)
        {
            var result = new SharedMultilanguageString();
            // RemoveEmptyEntries drops the empty segments that ";;" or a trailing ";" would
            // produce.
            foreach (var part in (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splits at the first colon only, so "en:a:b" keeps the value "a:b".
                var colon = part.IndexOf(':');
                result.Translations.Add(colon < 0
                    ? new SharedTranslation { LanguageCode = string.Empty, Value = part }
                    : new SharedTranslation { LanguageCode = part.Substring(0, colon), Value = part.Substring(colon + 1) });
            }
            return result;
        }
    }
}
