/*
 * Defines how the workflow designer draws and links its arrows: sequence arrows carrying
 * transaction flags and a lane-switch configuration, a curved variant, dashed data arrows and
 * dotted association arrows, the two marks drawn on sequence arrows, and a free-text annotation
 * box. RefreshIntersectionAttachments decides which marks a sequence arrow gets from its text, its
 * Tag and the swimlanes of its two ends. Each mark recomputes its position from the arrow's
 * current render points whenever Bounds is read, so it follows the arrow as it moves. Property
 * setters all go through the base Set helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer.CanvasItems
{
    /// <summary>The order in which steps run. Its Tag is the route's rule (decision), exit (user step) or lane switch.</summary>
    public class SequenceArrow : CachedArrow
    {
        private bool _startsTransaction;
        private bool _endsTransaction;

        /// <summary>
        /// Subclasses override this to report their own kind, as BezierSequenceArrow does below.
        /// </summary>
        public virtual ArrowType ArrowType => ArrowType.Sequence;

        /// <summary>The steps after this arrow run in one transaction (until an arrow that ends it).</summary>
        public bool StartsTransaction
        {
            get => _startsTransaction;
            set => Set(ref _startsTransaction, value);
        }

        public bool EndsTransaction
        {
            get => _endsTransaction;
            set => Set(ref _endsTransaction, value);
        }

        /// <summary>
        /// Any ImageItem can be the target except the initial step, so no sequence arrow can point
        /// into the workflow's start.
        /// </summary>
        public override bool CanConnectToType(Type type) => typeof(ImageItem).IsAssignableFrom(type) && type != typeof(InitialStepItem);

        private SwimlaneSwitchConfiguration _swimlaneSwitch;

        /// <summary>The hand-over configured on the arrow, when it crosses into another lane.</summary>
        public SwimlaneSwitchConfiguration SwimlaneSwitchConfigOrNull
        {
            get => _swimlaneSwitch;
            set => Set(ref _swimlaneSwitch, value);
        }

        /// <summary>
        /// These adornment instances are static and shared by every sequence arrow.
        /// </summary>
        private static readonly ArrowItemAdornment StartTransaction = SequenceArrowAdornment.CreateStartTransactionAdornment();
        private static readonly ArrowItemAdornment EndTransaction = SequenceArrowAdornment.CreateEndTransactionAdornment();

        protected override IEnumerable<ArrowItemAdornment> StateAdornments
        {
            get
            {
                // Both marks can be yielded together, start first, and neither is yielded when
                // both flags are false.
                if (StartsTransaction)
                {
                    yield return StartTransaction;
                }
                if (EndsTransaction)
                {
                    yield return EndTransaction;
                }
            }
        }

        /// <summary>Rebuilds the attachments shown on the arrow: the route name and the lane switch mark.</summary>
        public void RefreshIntersectionAttachments()
        {
            // Clearing first lets this method be called again after every change without stacking
            // duplicate attachments.
            Attachments.Clear();
            if (!string.IsNullOrEmpty(Text) || Tag is FlowRuleCollection || Tag is UserStepExitConfiguration)
            {
                Attachments.Add(new NamedRouteAttachment(this));
            }
            // SinkItem is treated as the arrow's source end. An end that is not a BoundedItem, or
            // has no lane, gives null, and then no switch mark is added.
            var sourceLane = (SinkItem as BoundedItem)?.ParentSwimlane;
            var targetLane = (TargetItem as BoundedItem)?.ParentSwimlane;
            if (sourceLane != null && targetLane != null && sourceLane != targetLane)
            {
                Attachments.Add(new SwimlaneSwitchAttachment(this));
            }
        }
    }

    /// <summary>A sequence arrow drawn as a curve through its control points.</summary>
    public class BezierSequenceArrow : SequenceArrow
    {
        public override ArrowType ArrowType => ArrowType.BezierSequence;

        protected override void DrawLine(Graphics g, Pen pen, PointF[] pts)
        {
            // With exactly four points, pts[1] and pts[2] act as the control points of a single
            // cubic curve. Any other count is drawn as a smooth curve passing through every point.
            if (pts.Length == 4)
            {
                g.DrawBezier(pen, pts[0], pts[1], pts[2], pts[3]);
                return;
            }
            g.DrawCurve(pen, pts);
        }
    }

    /// <summary>Feeds the output of a data step (table, event) into a step.</summary>
    public class DataArrow : ArrowItem
    {
        /// <summary>
        /// Data arrows are validated in the outbound direction only, while association arrows below
        /// are not validated at all.
        /// </summary>
        public override ValidationDirection ValidationDirections => ValidationDirection.Outbound;
        public override bool CanConnectToType(Type type) => typeof(ImageItem).IsAssignableFrom(type) && type != typeof(InitialStepItem);
        protected override void ConfigurePen(Pen pen) => pen.DashStyle = DashStyle.Dash;
    }

    /// <summary>Links a step to something it uses (a subworkflow, an annotation); not part of the sequence.</summary>
    public class AssociationArrow : ArrowItem
    {
        public AssociationArrow()
        {
            // Association arrows are drawn without whatever adornments the base class sets up.
            Adornments.Clear();
        }
        public override ValidationDirection ValidationDirections => ValidationDirection.None;
        protected override void ConfigurePen(Pen pen) => pen.DashStyle = DashStyle.Dot;
    }

    /// <summary>The route name on a sequence arrow; double-click edits the route.</summary>
    public class NamedRouteAttachment : ArrowAttachment
    {
        public NamedRouteAttachment(ArrowItem arrow) : base(arrow) { }

        public override RectangleF Bounds
        {
            get
            {
                var pts = Arrow.GetRenderPoints();
                if (pts.Length < 2)
                {
                    return RectangleF.Empty;
                }
                // For 5 points mid is 2, so the mark sits halfway between pts[1] and pts[2]. For 2
                // points mid is 1, which is the middle of the single segment. The result is a 16
                // by 16 square centred there.
                var mid = pts.Length / 2;
                var at = new PointF((pts[mid - 1].X + pts[mid].X) / 2, (pts[mid - 1].Y + pts[mid].Y) / 2);
                return new RectangleF(at.X - 8, at.Y - 8, 16, 16);
            }
        }

        public override void Render(Graphics g)
        {
            var r = Bounds;
            g.FillEllipse(Brushes.White, r);
            g.DrawEllipse(Pens.Gray, r);
        }
    }

    /// <summary>The mark where a sequence arrow crosses into another swimlane; double-click configures the hand-over.</summary>
    public class SwimlaneSwitchAttachment : ArrowAttachment
    {
        public SwimlaneSwitchAttachment(ArrowItem arrow) : base(arrow) { }

        public override RectangleF Bounds
        {
            get
            {
                var pts = Arrow.GetRenderPoints();
                var lane = (Arrow.TargetItem as BoundedItem)?.ParentSwimlane;
                if (pts.Length < 2 || lane == null)
                {
                    return RectangleF.Empty;
                }
                // The first segment that reaches the target lane's border.
                var y = pts[0].Y < lane.Top ? lane.Top : lane.Top + lane.Height;
                for (var i = 0; i + 1 < pts.Length; i++)
                {
                    var a = pts[i];
                    var b = pts[i + 1];
                    // A product of zero or less means the segment's ends lie on opposite sides of
                    // the border or touch it. Excluding horizontal segments keeps the division
                    // below from dividing by zero.
                    if ((a.Y - y) * (b.Y - y) <= 0 && a.Y != b.Y)
                    {
                        // Linear interpolation: for a = (0,0), b = (100,50) and y = 20, x = 0 +
                        // 100 * 20 / 50 = 40.
                        var x = a.X + (b.X - a.X) * (y - a.Y) / (b.Y - a.Y);
                        return new RectangleF(x - 7, y - 7, 14, 14);
                    }
                }
                // No segment reaches the border, so an empty rectangle is returned, and Render
                // then draws nothing.
                return RectangleF.Empty;
            }
        }

        public override void Render(Graphics g)
        {
            var r = Bounds;
            if (r.IsEmpty)
            {
                return;
            }
            g.FillRectangle(Brushes.LightYellow, r);
            g.DrawRectangle(Pens.DarkGoldenrod, r.X, r.Y, r.Width, r.Height);
        }
    }

    /// <summary>A free note on the canvas that association arrows can point at.</summary>
    public class AnnotationItem : ConnectableItem, IEditableText
    {
        private string _text = string.Empty;

        public AnnotationItem()
        {
            // The location constructor chains here, so every annotation starts at 140 by 60.
            Size = new SizeF(140, 60);
        }

        public AnnotationItem(PointF location) : this()
        {
            Location = location;
        }

        public string Text
        {
            get => _text;
            // A null value is stored as empty, so rendering never receives null text.
            set => Set(ref _text, value ?? string.Empty);
        }

        public override void Render(Graphics g, RenderState state)
        {
            var r = Bounds;
            using (var brush = new SolidBrush(Color.FromArgb(255, 252, 220)))
            {
                g.FillRectangle(brush, r);
            }
            using (var pen = new Pen(state == RenderState.Selected ? Color.RoyalBlue : Color.DarkGray))
            {
                // These three lines draw a bracket on the left edge, with 6-pixel ticks at the top
                // and bottom. Its colour switches to blue while the item is selected.
                g.DrawLine(pen, r.X + 6, r.Y, r.X, r.Y);
                g.DrawLine(pen, r.X, r.Y, r.X, r.Bottom);
                g.DrawLine(pen, r.X, r.Bottom, r.X + 6, r.Bottom);
            }
            using (var font = new Font(FontFamily.GenericSansSerif, 8.25f))
            {
                // The text wraps inside the box, inset 4 pixels horizontally and 3 pixels
                // vertically.
                g.DrawString(Text, font, Brushes.Black, RectangleF.Inflate(r, -4, -3));
            }
        }
    }
}
