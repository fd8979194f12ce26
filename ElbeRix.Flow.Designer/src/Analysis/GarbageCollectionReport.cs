/*
 * Declares a report class with no members or behaviour.
 */
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.Analysis
{
    class GarbageCollectionReport
    {
    }
}
