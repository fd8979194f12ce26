using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    /// <summary>
    /// A line from a sink item to a target item through a list of points. The first and last points
    /// are the attachment points at the items; the ones between are the user's bends.
    /// </summary>
    public abstract class ArrowItem : CanvasItem
    {
        [Flags]
        public enum ValidationDirection
        {
            None = 0,
            Outbound = 1,
            Inbound = 2,
            Both = Outbound | Inbound
        }

        private ConnectableItem _sinkItem;
        private ConnectableItem _targetItem;
        private string _text;
        private List<PointF> _points = new List<PointF>();

        protected ArrowItem()
        {
            Adornments.Add(ArrowItemAdornment.CreateArrowHead());
        }

        public ConnectableItem SinkItem
        {
            get => _sinkItem;
            set => Set(ref _sinkItem, value);
        }

        public ConnectableItem TargetItem
        {
            get => _targetItem;
            set => Set(ref _targetItem, value);
        }

        public string Text
        {
            get => _text;
            set => Set(ref _text, value);
        }

        /// <summary>The line's points; a change of the list is recorded as a whole through <see cref="SetPoints"/>.</summary>
        public List<PointF> Points
        {
            get => _points;
            set => Set(ref _points, value);
        }

        /// <summary>Replaces the points as one undoable change.</summary>
        public void SetPoints(IEnumerable<PointF> points)
        {
            Points = points.ToList();
        }

        public List<ArrowItemAdornment> Adornments { get; } = new List<ArrowItemAdornment>();

        public virtual ValidationDirection ValidationDirections => ValidationDirection.Both;

        /// <summary>Index of the segment the mouse last grabbed, -1 for none.</summary>
        public int ActiveSegment { get; set; } = -1;
        /// <summary>Index of the point the mouse last grabbed, -1 for none.</summary>
        public int ActivePoint { get; set; } = -1;

        public bool IsComplete => SinkItem != null && TargetItem != null;

        /// <summary>Whether the arrow may end at an item of the given type.</summary>
        public virtual bool CanConnectToType(Type type) => typeof(ConnectableItem).IsAssignableFrom(type);
        public bool CanConnectToType<T>() where T : CanvasItem => CanConnectToType(typeof(T));

        /// <summary>Things shown on the line that can be double-clicked.</summary>
        public List<ArrowAttachment> Attachments { get; } = new List<ArrowAttachment>();

        public virtual bool CanBeRemoved => true;
        public bool CanAddPoint => ActiveSegment >= 0;
        public bool CanRemoveActivePoint => ActivePoint > 0 && ActivePoint < Points.Count - 1;

        public bool IsSegmentVertical(int segment) => segment >= 0 && segment + 1 < Points.Count && Math.Abs(Points[segment].X - Points[segment + 1].X) < 0.5f;
        public bool IsSegmentHorizontal(int segment) => segment >= 0 && segment + 1 < Points.Count && Math.Abs(Points[segment].Y - Points[segment + 1].Y) < 0.5f;

        /// <summary>Points as drawn: the ends snapped to the borders of the connected items.</summary>
        public PointF[] GetRenderPoints()
        {
            var pts = Points.ToList();
            if (pts.Count < 2)
            {
                if (SinkItem == null || TargetItem == null)
                {
                    return pts.ToArray();
                }
                pts = new List<PointF> { SinkItem.Center, TargetItem.Center };
            }
            if (SinkItem != null)
            {
                pts[0] = SinkItem.GetAttachmentPoint(pts.Count > 2 ? pts[1] : TargetItem?.Center ?? pts[1]);
            }
            if (TargetItem != null)
            {
                var last = pts.Count - 1;
                pts[last] = TargetItem.GetAttachmentPoint(pts.Count > 2 ? pts[last - 1] : SinkItem?.Center ?? pts[last - 1]);
            }
            return pts.ToArray();
        }

        public override RectangleF Bounds
        {
            get
            {
                var pts = GetRenderPoints();
                if (pts.Length == 0)
                {
                    return RectangleF.Empty;
                }
                float l = pts.Min(p => p.X), t = pts.Min(p => p.Y), r = pts.Max(p => p.X), b = pts.Max(p => p.Y);
                return RectangleF.FromLTRB(l - 6, t - 6, r + 6, b + 6);
            }
        }

        public int HitSegment(PointF point, float tolerance = 5)
        {
            var pts = GetRenderPoints();
            for (var i = 0; i + 1 < pts.Length; i++)
            {
                if (DistanceToSegment(point, pts[i], pts[i + 1]) <= tolerance)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Index of the drawn point (ends on the item borders) near <paramref name="point"/>, or -1.</summary>
        public int HitPoint(PointF point, float tolerance = 5)
        {
            var pts = GetRenderPoints();
            for (var i = 0; i < pts.Length; i++)
            {
                if (Math.Abs(pts[i].X - point.X) <= tolerance && Math.Abs(pts[i].Y - point.Y) <= tolerance)
                {
                    return i;
                }
            }
            return -1;
        }

        public override bool HitTest(PointF point) => HitSegment(point) >= 0;

        /// <summary>An arrow belongs to the lane of the step it leaves.</summary>
        public override Swimlanes.Swimlane ParentSwimlane => SinkItem?.ParentSwimlane;

        /// <summary>Draws the line thin and flat for the navigator.</summary>
        public void RenderAsMiniature(Graphics g, float scale)
        {
            var pts = GetRenderPoints();
            if (pts.Length < 2)
            {
                return;
            }
            g.DrawLines(Pens.Gray, pts.Select(p => new PointF(p.X * scale, p.Y * scale)).ToArray());
        }

        public override void Offset(float dx, float dy)
        {
            SetPoints(Points.Select(p => new PointF(p.X + dx, p.Y + dy)));
        }

        public virtual Color GetLineColor(RenderState state)
        {
            if (state == RenderState.Selected)
            {
                return Color.RoyalBlue;
            }
            if (state == RenderState.Hover)
            {
                return Color.SteelBlue;
            }
            return Disabled ? Color.Silver : Color.DimGray;
        }

        protected virtual void ConfigurePen(Pen pen) { }

        /// <summary>Adornments that follow the arrow's own settings (drawn besides <see cref="Adornments"/>).</summary>
        protected virtual IEnumerable<ArrowItemAdornment> StateAdornments => Enumerable.Empty<ArrowItemAdornment>();

        public override void Render(Graphics g, RenderState state)
        {
            var pts = GetRenderPoints();
            if (pts.Length < 2)
            {
                return;
            }
            var adornments = Adornments.Concat(StateAdornments).Concat(Canvas?.ArrowAdornmentSelector?.Invoke(this) ?? Enumerable.Empty<ArrowItemAdornment>()).ToList();
            foreach (var a in adornments.Where(a => a.Highlight))
            {
                using (var band = new Pen(Color.FromArgb(50, Color.Orange), 12) { LineJoin = LineJoin.Round })
                {
                    g.DrawLines(band, pts);
                }
            }
            using (var pen = new Pen(GetLineColor(state), state == RenderState.Selected ? 2.5f : 1.5f))
            {
                ConfigurePen(pen);
                DrawLine(g, pen, pts);
            }
            foreach (var adornment in adornments)
            {
                adornment.Render(this, g, state);
            }
            foreach (var attachment in Attachments)
            {
                attachment.Render(g);
            }
            if (state == RenderState.Selected)
            {
                foreach (var p in pts)
                {
                    g.FillRectangle(Brushes.White, p.X - 3, p.Y - 3, 6, 6);
                    g.DrawRectangle(Pens.RoyalBlue, p.X - 3, p.Y - 3, 6, 6);
                }
            }
            if (!string.IsNullOrEmpty(Text))
            {
                var mid = pts.Length / 2;
                var at = new PointF((pts[mid - 1].X + pts[mid].X) / 2, (pts[mid - 1].Y + pts[mid].Y) / 2);
                using (var font = new Font(FontFamily.GenericSansSerif, 8f))
                {
                    var size = g.MeasureString(Text, font);
                    var r = new RectangleF(at.X - size.Width / 2, at.Y - size.Height / 2, size.Width, size.Height);
                    g.FillRectangle(Brushes.White, r);
                    g.DrawString(Text, font, Brushes.Black, r.Location);
                }
            }
        }

        protected virtual void DrawLine(Graphics g, Pen pen, PointF[] pts)
        {
            g.DrawLines(pen, pts);
        }

        private static float DistanceToSegment(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            var len = dx * dx + dy * dy;
            var t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            float x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }
    }
}
