/*
 * Keeps one shared Language per culture code, pairing the code with its CultureInfo. A code that
 * .NET does not know gets the invariant culture but keeps its own Code.
 */
using System.Collections.Concurrent;
using System.Globalization;

namespace ElbeRix.Framework.Localization
{
    /// <summary>
    /// A language by its culture code ("en", "de-AT", ...).
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Keys ignore case, so "de-AT" and "DE-at" share one instance, and the spelling stored
        /// first stays as Code.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Language> Languages = new ConcurrentDictionary<string, Language>(System.StringComparer.OrdinalIgnoreCase);

        private Language(string code)
        {
            Code = code;
            try
            {
                CultureInfo = CultureInfo.GetCultureInfo(code);
            }
            catch (CultureNotFoundException)
            {
                CultureInfo = CultureInfo.InvariantCulture;
            }
        }

        public string Code { get; }
        public CultureInfo CultureInfo { get; }

        /// <summary>
        /// The one Language of the code.
        /// </summary>
        public static Language GetLanguage(string code) => Languages.GetOrAdd(code ?? string.Empty, c => new Language(c));

        public override string ToString() => Code;
    }
}
