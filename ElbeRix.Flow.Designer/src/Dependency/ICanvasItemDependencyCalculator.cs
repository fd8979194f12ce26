/*
 * Finds the versions that canvas items depend on directly, either as plain identifiers or paired
 * with the referring image item, optionally counting linked items.
 */
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Dependency
{
    public interface ICanvasItemDependencyCalculator
    {
        IEnumerable<Guid> GetDirectDependentVersions(IEnumerable<CanvasItem> items);
        IEnumerable<KeyValuePair<ImageItem, Guid>> GetDirectDependentVersionsWithItem(IEnumerable<CanvasItem> items, bool includeLinked);
    }
}
