/*
 * Calls ModelSerializer for both directions behind the IWorkflowSerializer interface. Reading
 * parses the server text once, then extracts swimlanes, phases and items from that same parsed
 * container. Writing passes its four inputs straight through.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.Data;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// Wraps serialisation static classes so that they can be accessed via dependancy injection
    /// </summary>
    public class WorkflowSerializerWrapper : IWorkflowSerializer
    {
        public DeserializedContainer DeserializeContainer(string serverData)
        {
            // Parsed once, then each of the three calls below reads from this container.
            var container = ModelSerializer.DeserializeContainer(serverData);
            var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
            var phases = ModelSerializer.DeserializeSwimLanePhases(container);
            // ToList runs the item enumeration right away, so the result holds a finished list.
            var items = ModelSerializer.DeserializeItems(container).ToList();
            return new DeserializedContainer(container, swimlanes, phases, items);
        }

        public string SerializeContent(IEnumerable<CanvasItem> items, WorkflowHeader header, IEnumerable<Swimlane> swimlanes, IEnumerable<SwimlanePhase> phases)
        {
            return ModelSerializer.SerializeCore(items, header, swimlanes, phases);
        }
    }
}
