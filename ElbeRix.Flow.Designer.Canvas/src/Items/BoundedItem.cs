using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    /// <summary>An item with a position and a size (steps, text labels).</summary>
    public abstract class BoundedItem : CanvasItem
    {
        private PointF _center;
        private SizeF _size = new SizeF(48, 48);
        private Color _color = Color.Empty;

        public PointF Center
        {
            get => _center;
            set => Set(ref _center, value);
        }

        public SizeF Size
        {
            get => _size;
            set => Set(ref _size, value);
        }

        /// <summary>The user's colour of the item; Color.Empty draws the default.</summary>
        public Color Color
        {
            get => _color;
            set => Set(ref _color, value);
        }

        /// <summary>Whether a workflow can be started at this item (the start step).</summary>
        public virtual bool CanStartWorkflow => false;

        public float Width => Size.Width;
        public float Height => Size.Height;

        public float X => Location.X;
        public float Y => Location.Y;

        public PointF Location
        {
            get => new PointF(Center.X - Size.Width / 2, Center.Y - Size.Height / 2);
            set => Center = new PointF(value.X + Size.Width / 2, value.Y + Size.Height / 2);
        }

        public override RectangleF Bounds => new RectangleF(Location, Size);

        public List<BoundedItemAdornment> Adornments { get; } = new List<BoundedItemAdornment>();

        public override bool HitTest(PointF point) => Bounds.Contains(point);

        public override void Offset(float dx, float dy)
        {
            Center = new PointF(Center.X + dx, Center.Y + dy);
        }

        /// <summary>The swimlane whose band holds the item's centre, or null.</summary>
        public override Swimlane ParentSwimlane
        {
            get
            {
                var lanes = CanvasProvider?.Swimlanes;
                return lanes?.FirstOrDefault(l => l.Contains(this));
            }
        }

        /// <summary>How the item runs: the mode of its lane, else the mode of the canvas's parent, else the canvas default.</summary>
        public SwimlaneMode SwimlaneMode => ParentSwimlane?.SwimlaneMode ?? CanvasProvider?.ParentSwimlaneMode ?? CanvasProvider?.DefaultSwimlaneMode ?? SwimlaneMode.None;

        /// <summary>The item's caption, or null.</summary>
        public TextLabelItem TextLabelItem => CanvasProvider?.Items.OfType<TextLabelItem>().FirstOrDefault(l => l.ParentItem == this);

        /// <summary>The caption text; setting it gives the item a caption when it has none and is on a canvas.</summary>
        public string TextLabelItemText
        {
            get => TextLabelItem?.Text ?? string.Empty;
            set
            {
                var label = TextLabelItem;
                if (label != null)
                {
                    label.Text = value;
                }
                else
                {
                    Canvas?.CreateTextLabel(this, value);
                }
            }
        }

        public SwimlanePhase ParentPhase => Canvas?.SwimlanePhases.FirstOrDefault(p => p.Contains(Center));

        protected static GraphicsPath RoundedRectangle(RectangleF r, float radius) => GraphicsExtensions.RoundedPath(r, radius);

        protected void RenderAdornments(Graphics g, RenderState state)
        {
            foreach (var adornment in Adornments.Concat(Canvas?.BoundedItemAdornmentSelector?.Invoke(this) ?? Enumerable.Empty<BoundedItemAdornment>()))
            {
                adornment.Render(this, g, state);
            }
        }
    }
}
