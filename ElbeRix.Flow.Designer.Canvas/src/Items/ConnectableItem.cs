using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    /// <summary>A bounded item that arrows can start at and end at.</summary>
    public abstract class ConnectableItem : BoundedItem
    {
        /// <summary>One arrow seen from one of its ends.</summary>
        public class Connection
        {
            public Connection() { }
            public Connection(ArrowItem arrow, bool isOutgoing)
            {
                Arrow = arrow;
                IsOutgoing = isOutgoing;
            }
            public ArrowItem Arrow { get; }
            public bool IsOutgoing { get; }
            public bool IsIncoming => Arrow != null && !IsOutgoing;
            /// <summary>The item at the other end of the arrow.</summary>
            public ConnectableItem TargetItem => IsOutgoing ? Arrow?.TargetItem : Arrow?.SinkItem;
            /// <summary>The lane of the arrow's start item.</summary>
            public Swimlanes.Swimlane SourceSwimlane => Arrow?.SinkItem?.ParentSwimlane;
            /// <summary>The lane of the arrow's end item.</summary>
            public Swimlanes.Swimlane TargetSwimlane => Arrow?.TargetItem?.ParentSwimlane;
            public override bool Equals(object obj) => obj is Connection c && ReferenceEquals(c.Arrow, Arrow) && c.IsOutgoing == IsOutgoing;
            public override int GetHashCode() => Arrow?.GetHashCode() ?? 0;
        }

        private IEnumerable<ArrowItem> Arrows => CanvasProvider?.Items.OfType<ArrowItem>() ?? Enumerable.Empty<ArrowItem>();

        public IEnumerable<Connection> OutboundConnections =>
            Arrows.Where(a => a.SinkItem == this).Select(a => new Connection(a, true)).ToList();

        public IEnumerable<Connection> InboundConnections =>
            Arrows.Where(a => a.TargetItem == this).Select(a => new Connection(a, false)).ToList();

        public IEnumerable<Connection> Connections => OutboundConnections.Concat(InboundConnections).ToList();

        public IEnumerable<ArrowItem> ConnectedArrows => Arrows.Where(a => a.SinkItem == this || a.TargetItem == this).ToList();

        /// <summary>Whether an arrow (of type <typeparamref name="T"/>, or the given one) may start here.</summary>
        public bool CanAddOutgoingConnection<T>(T arrow = null) where T : ArrowItem => AllowsOutgoing(arrow?.GetType() ?? typeof(T));

        /// <summary>Whether an arrow (of type <typeparamref name="T"/>, or the given one) may end here.</summary>
        public bool CanAddIncomingConnection<T>(T arrow = null) where T : ArrowItem =>
            AllowsIncoming(arrow?.GetType() ?? typeof(T)) && (arrow == null || arrow.CanConnectToType(GetType()));

        /// <summary>Subclasses limit the arrows that may leave or enter them.</summary>
        protected virtual bool AllowsOutgoing(System.Type arrowType) => true;
        protected virtual bool AllowsIncoming(System.Type arrowType) => true;

        /// <summary>The point on the border where a line towards <paramref name="towards"/> leaves the item.</summary>
        public virtual PointF GetAttachmentPoint(PointF towards)
        {
            var r = Bounds;
            var c = Center;
            var dx = towards.X - c.X;
            var dy = towards.Y - c.Y;
            if (dx == 0 && dy == 0)
            {
                return c;
            }
            var sx = dx == 0 ? float.MaxValue : (r.Width / 2) / System.Math.Abs(dx);
            var sy = dy == 0 ? float.MaxValue : (r.Height / 2) / System.Math.Abs(dy);
            var s = System.Math.Min(sx, sy);
            return new PointF(c.X + dx * s, c.Y + dy * s);
        }
    }
}
