using System;

namespace ElbeRix.Flow.Strings
{
    /// <summary>
    /// The server's user-facing texts (errors, push notices). Only English texts exist; any other
    /// language code falls back to them.
    /// </summary>
    public class Translations
    {
        public Translations() : this("en")
        {
        }

        public Translations(string languageCode)
        {
            LanguageCode = string.IsNullOrEmpty(languageCode) ? "en" : languageCode;
        }

        public string LanguageCode { get; }

        public string HelpRequestHeader => "Help request";

        public string HelpRequestTaken => "Your help request has been taken.";

        public string HelpRequestSentBack => "Your help request has been sent back.";

        public string GetInvalidSitting() => "The session is not valid. Please log in again.";

        public string GetInvalidProcessIdSettings() => "The process identity is not valid for this session.";
    }
}
