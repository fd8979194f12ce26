/*
 * Searches an icon source's icons using a text filter.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.IconPicker
{
    public interface IIconSearcher
    {
        IEnumerable<Icon<TIconData>> Search<TIconData>(IIconsSource<TIconData> source, String filter);
    }
}
