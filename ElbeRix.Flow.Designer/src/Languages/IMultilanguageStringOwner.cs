/*
 * Exposes all the multilanguage strings an owner holds, and initializes each of them for a given
 * set of languages.
 */
using ElbeRix.Flow.Designer.Util;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Languages
{
    internal interface IMultilanguageStringOwner
    {
        IEnumerable<DesignerLocalizedString> AllMultilanguageStrings { get; }
        void InitializeAllMultilanguageStrings(IEnumerable<String> languages);
    }
}
