/*
 * Read-only contract exposing a filterable, sortable binding list of WalkLogContext entries.
 */
using System.ComponentModel;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public interface IDebugWalkLoggerReader
    {
        FilterSortableBindingList<WalkLogContext> Logs { get; }
    }
}
