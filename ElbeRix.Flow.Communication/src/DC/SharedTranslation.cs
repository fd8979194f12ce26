/*
 * Pairs a language code with a Value; SharedMultilanguageString never reads Text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedTranslation
    {
        public string Text { get; set; }
        public string LanguageCode { get; set; }
        public string Value { get; set; }
    }
}
