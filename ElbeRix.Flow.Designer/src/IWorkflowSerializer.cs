/*
 * Converts workflows between their server string form and canvas content: it deserializes a string
 * into a container, and serializes items, header, swimlanes and phases back into one string.
 */
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.Data;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer
{
    public interface IWorkflowSerializer
    {
        DeserializedContainer DeserializeContainer(string serverData);
        string SerializeContent(IEnumerable<CanvasItem> items, WorkflowHeader header, IEnumerable<Swimlane> swimlanes, IEnumerable<SwimlanePhase> phases);
    }
}
