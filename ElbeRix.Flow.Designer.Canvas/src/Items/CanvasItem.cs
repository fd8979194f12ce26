using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    /// <summary>
    /// Base of everything drawn on an <see cref="ObjectCanvas"/>. Property changes go through
    /// <see cref="Set{T}"/>, which reports them to the canvas monitor so they can be undone.
    /// </summary>
    public abstract class CanvasItem
    {
        public enum RenderState
        {
            Normal,
            Hover,
            Selected,
            Disabled,
            Highlighted
        }

        private object _tag;
        private ICanvasProvider _canvasProvider;

        /// <summary>The item's number on its canvas (stored as the element Id); the canvas gives one to items added without.</summary>
        public string Identity { get; set; }

        /// <summary>The step configuration (or arrow configuration) the Studio attaches to the item.</summary>
        public object Tag
        {
            get => _tag;
            set => Set(ref _tag, value);
        }

        private bool _disabled;

        /// <summary>Greyed out: not reachable from the start of the workflow.</summary>
        public bool Disabled
        {
            get => _disabled;
            set => _disabled = value;
        }

        public ObjectCanvas Canvas => _canvasProvider?.Canvas;
        public ICanvasProvider CanvasProvider => _canvasProvider;

        public void SetCanvasProvider(ICanvasProvider canvasProvider)
        {
            _canvasProvider = canvasProvider;
        }

        public bool IsSelected => Canvas != null && Canvas.IsSelected(this);

        /// <summary>The swimlane the item belongs to, or null.</summary>
        public virtual Swimlanes.Swimlane ParentSwimlane => null;

        public abstract RectangleF Bounds { get; }
        public abstract bool HitTest(PointF point);
        public abstract void Render(Graphics g, RenderState state);
        public virtual void Offset(float dx, float dy) { }

        /// <summary>Sets a field and records the change for undo when the value differs.</summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            var old = field;
            field = value;
            _canvasProvider?.Canvas?.RecordChange(this, propertyName, old, value);
            return true;
        }

        public override string ToString() => GetType().Name + " " + Identity;
    }
}
