/*
 * Editor kind of a search field: text, number range, date range or yes/no.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public enum SharedQuerySearchEditorType
    {
        String,
        NumberRange,
        DateRange,
        Bool
    }
}
