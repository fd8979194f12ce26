/*
 * Defines two property kinds: Text is 0 and String and Simple are other names for it, while Table,
 * following Simple, is 1.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public enum SharedCustomPropertyType
    {
        Text,
        String = Text,
        Simple = Text,
        Table
    }
}
