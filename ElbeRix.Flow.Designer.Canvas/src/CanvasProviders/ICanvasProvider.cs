using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
namespace ElbeRix.Flow.Designer.Canvas.CanvasProviders
{
    /// <summary>What an item knows about the canvas it sits on: the canvas itself (null off screen), its swimlanes and items.</summary>
    public interface ICanvasProvider
    {
        ObjectCanvas Canvas { get; }
        IEnumerable<Swimlane> Swimlanes { get; }
        IEnumerable<CanvasItem> Items { get; }
        SwimlaneMode DefaultSwimlaneMode { get; }
        SwimlaneMode? ParentSwimlaneMode { get; }
    }

    /// <summary>The provider of items that sit on a visible canvas.</summary>
    public class DefaultCanvasProvider : ICanvasProvider
    {
        public DefaultCanvasProvider(ObjectCanvas canvas)
        {
            Canvas = canvas;
        }
        public ObjectCanvas Canvas { get; }
        public IEnumerable<Swimlane> Swimlanes => Canvas.Swimlanes;
        public IEnumerable<CanvasItem> Items => Canvas.Items;
        public SwimlaneMode DefaultSwimlaneMode => Canvas.DefaultSwimlaneMode;
        public SwimlaneMode? ParentSwimlaneMode => Canvas.ParentSwimlaneMode;
    }

    /// <summary>The provider of items loaded without a canvas (compilation, analysis, remapping).</summary>
    public class OffscreenCanvasProvider : ICanvasProvider
    {
        public OffscreenCanvasProvider(IEnumerable<Swimlane> swimlanes, IEnumerable<CanvasItem> items, SwimlaneMode? parentSwimlaneMode, SwimlaneMode? defaultSwimlaneMode = null)
        {
            Swimlanes = swimlanes?.ToList() ?? new List<Swimlane>();
            Items = items?.ToList() ?? new List<CanvasItem>();
            ParentSwimlaneMode = parentSwimlaneMode;
            DefaultSwimlaneMode = defaultSwimlaneMode ?? SwimlaneMode.Optional;
        }
        public ObjectCanvas Canvas => null;
        public IEnumerable<Swimlane> Swimlanes { get; }
        public IEnumerable<CanvasItem> Items { get; }
        public SwimlaneMode DefaultSwimlaneMode { get; }
        public SwimlaneMode? ParentSwimlaneMode { get; }
    }
}
