/*
 * Models the horizontal lanes of the canvas and the container that stacks them. Each lane has a
 * name, roles, a run mode, a colour and a vertical span given by Top and Height. An item belongs
 * to a lane when its centre lies in the lane's half-open span. Property setters report old and new
 * values to the canvas through RecordChange, but only while the lane has a container. The
 * container inserts lanes below a clicked lane or at the bottom, pushes lower lanes down and
 * closes gaps on delete. It also draws the lanes, adding a strip under them on an editable
 * on-screen canvas, and turns clicks into a configuration event or a new lane.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
namespace ElbeRix.Flow.Designer.Canvas.Swimlanes
{
    /// <summary>How the steps of a lane (or a whole canvas) run: who runs them and where.</summary>
    /// <remarks>One value per meaning, the first four in the order of the lane form's mode list (Online, Offline, Online/Offline,
    /// Machine), which is indexed by the value; the other names are the ones callers use for the same meanings.</remarks>
    public enum SwimlaneMode
    {
        /// <summary>
        /// Only the first five names have distinct values, 0 to 4; every other name shares one of
        /// them. Comparisons therefore cannot tell an alias from its target: IsOfflineSwimlane is
        /// true for MachineOffline and OfflineCapable because both equal Both.
        /// </summary>
        Online,
        Offline,
        Both,
        Machine,
        OfflineRuntimeGlobal,
        User = Online,
        Optional = Online,
        None = Online,
        Simple = Online,
        Workflow = Online,
        Fragment = Online,
        WorkPlan = Online,
        ProcessStep = Online,
        ProcessCase = Online,
        Seed = Online,
        OfflineStudio = Offline,
        ExclusivelyOffline = Offline,
        OfflineRuntimeWithSeeds = Both,
        OfflineCapable = Both,
        Deferred = Both,
        MachineOffline = Both
    }

    /// <summary>The round button at the left of a lane header that opens the lane's configuration.</summary>
    public class SwimlaneButton
    {
        private readonly Swimlane _lane;
        public SwimlaneButton(Swimlane lane)
        {
            _lane = lane;
        }
        /// <summary>
        /// A 16×16 square placed 4 pixels in from the lane's top-left corner, recomputed from
        /// Bounds on every call so it follows the lane when Top changes.
        /// </summary>
        public RectangleF GetHitArea() => new RectangleF(_lane.Bounds.X + 4, _lane.Bounds.Y + 4, 16, 16);
    }

    /// <summary>A horizontal band of the canvas; the steps whose centre lies in it run under its roles and mode.</summary>
    public class Swimlane
    {
        public const float HeaderWidth = 28f;
        /// <summary>
        /// Shared by every lane and created once, on first use, by MachineSwimlanePattern.
        /// </summary>
        private static Image _machinePattern;
        private string _name;
        private List<string> _roles;
        private float _top;
        /// <summary>
        /// Default height of a new lane. AddSwimlane(PointF, string) shifts lower lanes by the same
        /// 200, so the two values must stay equal or lanes overlap or leave gaps.
        /// </summary>
        private float _height = 200;
        private Color _backColor = Color.FromArgb(240, 244, 248);
        /// <summary>
        /// User is an alias of Online, so new lanes start in the Online mode.
        /// </summary>
        private SwimlaneMode _swimlaneMode = SwimlaneMode.User;
        private bool _runSeedsOffline;

        public Swimlane()
        {
            SwimlaneButton = new SwimlaneButton(this);
        }

        public Guid Identifier { get; set; } = Guid.NewGuid();
        internal SwimlaneContainer Container { get; set; }
        public ObjectCanvas Canvas => Container?.Canvas;

        public string Name { get => _name; set => Set(ref _name, value, nameof(Name)); }
        public List<string> Roles { get => _roles; set => Set(ref _roles, value, nameof(Roles)); }
        public float Top { get => _top; set => Set(ref _top, value, nameof(Top)); }
        public float Height { get => _height; set => Set(ref _height, value, nameof(Height)); }
        public Color BackColor { get => _backColor; set => Set(ref _backColor, value, nameof(BackColor)); }
        public SwimlaneMode SwimlaneMode { get => _swimlaneMode; set => Set(ref _swimlaneMode, value, nameof(SwimlaneMode)); }
        public bool RunSeedsOffline { get => _runSeedsOffline; set => Set(ref _runSeedsOffline, value, nameof(RunSeedsOffline)); }

        public bool IsMachineSwimlane() => SwimlaneMode == SwimlaneMode.Machine;
        /// <summary>
        /// True for Offline and Both, and so for every alias of either, such as ExclusivelyOffline
        /// or Deferred.
        /// </summary>
        public bool IsOfflineSwimlane() => SwimlaneMode == SwimlaneMode.Offline || SwimlaneMode == SwimlaneMode.Both;

        public SwimlaneButton SwimlaneButton { get; }

        /// <summary>The hatch drawn behind machine lanes and machine workflows.</summary>
        public static Image MachineSwimlanePattern
        {
            // Builds a 16×16 tile of light diagonal hatching the first time it is read and returns
            // the same bitmap afterwards. Render repeats this tile across the lane with a
            // TextureBrush.
            get
            {
                if (_machinePattern == null)
                {
                    var bmp = new Bitmap(16, 16);
                    using (var g = Graphics.FromImage(bmp))
                    using (var brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.FromArgb(225, 230, 235), Color.FromArgb(242, 244, 246)))
                    {
                        g.FillRectangle(brush, 0, 0, 16, 16);
                    }
                    _machinePattern = bmp;
                }
                return _machinePattern;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                // A lane spans the whole workspace width; without a canvas the width falls back to
                // 100000.
                var width = Canvas?.WorkspaceSize.Width ?? 100000f;
                return new RectangleF(0, Top, width, Height);
            }
        }

        /// <summary>
        /// Half-open range, so a point on the boundary between two stacked lanes belongs only to
        /// the lower one.
        /// </summary>
        public bool Contains(PointF point) => point.Y >= Top && point.Y < Top + Height;
        public bool Contains(BoundedItem item) => Contains(item.Center);

        public IEnumerable<BoundedItem> ContainedItems(IEnumerable<BoundedItem> items) => items.Where(Contains).ToList();

        public IEnumerable<BoundedItem> BoundedItems =>
            ContainedItems(Canvas?.Items.OfType<BoundedItem>() ?? Enumerable.Empty<BoundedItem>());

        /// <summary>
        /// An unchanged value returns early and records nothing. Equals compares a List by
        /// reference, so setting Roles to a new list with the same entries is recorded, while
        /// editing the current list in place is not.
        /// </summary>
        private void Set<T>(ref T field, T value, string name)
        {
            if (Equals(field, value))
            {
                return;
            }
            var old = field;
            field = value;
            Canvas?.RecordChange(this, name, old, value);
        }

        public void Render(Graphics g, bool selected)
        {
            var r = Bounds;
            using (var back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, r);
            }
            // The hatch tile is made of opaque colours, so on machine lanes it hides BackColor
            // completely.
            if (IsMachineSwimlane())
            {
                using (var tb = new TextureBrush(MachineSwimlanePattern))
                {
                    g.FillRectangle(tb, r);
                }
            }
            using (var pen = new Pen(selected ? Color.RoyalBlue : Color.Silver))
            {
                g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                // Divider between the header strip and the body. It is drawn at X HeaderWidth,
                // which lines up with the lane only because Bounds always starts at X 0.
                g.DrawLine(pen, HeaderWidth, r.Top, HeaderWidth, r.Bottom);
            }
            var icon = Container?.ConfigButtonIcon;
            if (icon != null)
            {
                g.DrawImage(icon, SwimlaneButton.GetHitArea());
            }
            // The Graphics state is saved and restored so the rotation does not leak into later
            // drawing.
            var state = g.Save();
            // Moves the origin to the middle of the header strip, 6 pixels above the lane bottom.
            // After the -90 degree turn the name runs upward from there, and the -font.Height/2
            // offset centres it on the strip.
            g.TranslateTransform(r.X + HeaderWidth / 2, r.Bottom - 6);
            g.RotateTransform(-90);
            using (var font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
            {
                g.DrawString(Name ?? string.Empty, font, Brushes.DimGray, 0, -font.Height / 2f);
            }
            g.Restore(state);
        }

        /// <summary>
        /// Scales every coordinate by hand rather than transforming the Graphics. It draws only the
        /// colour and the border, with no hatch, header or name.
        /// </summary>
        public void RenderBackgroundAsMiniature(Graphics g, float scale)
        {
            var r = Bounds;
            using (var back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, r.X * scale, r.Y * scale, r.Width * scale, r.Height * scale);
            }
            g.DrawRectangle(Pens.Silver, r.X * scale, r.Y * scale, r.Width * scale, r.Height * scale);
        }
    }

    /// <summary>The swimlanes of one canvas, stacked from the top.</summary>
    public class SwimlaneContainer
    {
        private readonly List<Swimlane> _swimlanes = new List<Swimlane>();

        public SwimlaneContainer(ObjectCanvas canvas)
        {
            Canvas = canvas;
        }

        public ObjectCanvas Canvas { get; }
        public event EventHandler ConfigButtonClicked;
        public Image ConfigButtonIcon { get; set; }

        public IEnumerable<Swimlane> Swimlanes => _swimlanes.ToList();
        public bool IsEmpty => _swimlanes.Count == 0;

        /// <summary>The roles of the lanes that hold a step which can start the workflow.</summary>
        public List<string> RolesWhichCanStartWorkflow =>
            _swimlanes.Where(s => s.Roles != null && s.BoundedItems.Any(i => i.CanStartWorkflow)).SelectMany(s => s.Roles).Distinct().ToList();

        public void AddSwimlane(Swimlane swimlane)
        {
            swimlane.Container = this;
            _swimlanes.Add(swimlane);
            Canvas?.RecordCreated(swimlane);
            Canvas?.Invalidate();
        }

        /// <summary>Inserts a new lane below the lane at <paramref name="location"/> (or at the bottom).</summary>
        public Swimlane AddSwimlane(PointF location, string name)
        {
            var at = SwimlaneAtPointOrNull(location);
            // Top of the new lane: the bottom of the lane under the point, else the bottom of the
            // lowest lane, else 0 for the first lane. Example: lanes at 0 (height 200) and 200
            // (height 150) with a click at Y 50 give top 200; the second lane moves to 400 and the
            // new lane takes 200.
            var top = at != null ? at.Top + at.Height : (_swimlanes.Count == 0 ? 0 : _swimlanes.Max(s => s.Top + s.Height));
            foreach (var below in _swimlanes.Where(s => s.Top >= top))
            {
                below.Top += 200;
            }
            // Created before it has a container, so setting Name and Top records nothing;
            // AddSwimlane then records the creation.
            var lane = new Swimlane { Name = name, Top = top };
            AddSwimlane(lane);
            return lane;
        }

        public void DeleteSwimlane(Swimlane swimlane)
        {
            if (!_swimlanes.Remove(swimlane))
            {
                return;
            }
            // Lanes below the deleted one move up by its height.
            foreach (var below in _swimlanes.Where(s => s.Top > swimlane.Top))
            {
                below.Top -= swimlane.Height;
            }
            Canvas?.RecordDeleted(swimlane);
            Canvas?.Invalidate();
        }

        /// <summary>
        /// Restore and Remove record nothing, redraw nothing and shift no other lane; Restore
        /// ignores a lane that is already present.
        /// </summary>
        internal void Restore(Swimlane swimlane)
        {
            swimlane.Container = this;
            if (!_swimlanes.Contains(swimlane))
            {
                _swimlanes.Add(swimlane);
            }
        }

        internal void Remove(Swimlane swimlane) => _swimlanes.Remove(swimlane);

        public Swimlane SwimlaneAtPointOrNull(PointF point) => _swimlanes.FirstOrDefault(s => s.Contains(point));

        /// <summary>The strip below the last lane (at the top when there is none) that adds a lane on an editable canvas.</summary>
        public RectangleF NewSwimlaneArea =>
            new RectangleF(0, _swimlanes.Count == 0 ? 0 : _swimlanes.Max(s => s.Top + s.Height), Canvas?.WorkspaceSize.Width ?? 100000f, 20);

        /// <summary>Raises <see cref="ConfigButtonClicked"/> (sender = the lane) when the point hits a lane's button;
        /// adds a "New Swim Lane" as one undoable step when it hits the <see cref="NewSwimlaneArea"/>.</summary>
        internal bool HandleClick(PointF point)
        {
            // Lane buttons are tested first, so a button hit never adds a lane.
            var lane = _swimlanes.FirstOrDefault(s => s.SwimlaneButton.GetHitArea().Contains(point));
            if (lane == null)
            {
                if (Canvas == null || !Canvas.IsEditable || !NewSwimlaneArea.Contains(point))
                {
                    return false;
                }
                // A point in the strip lies at or below the lowest lane bottom, which no lane's
                // half-open span includes. The new lane therefore always goes to the bottom.
                Canvas.InRevision("Add swimlane", () => AddSwimlane(point, "New Swim Lane"));
                return true;
            }
            // The lane itself is the sender, so handlers find the lane to configure by casting
            // sender to Swimlane.
            ConfigButtonClicked?.Invoke(lane, EventArgs.Empty);
            return true;
        }

        /// <summary>Draws the lanes; <paramref name="onScreen"/> adds the add-lane strip (not in exported images).</summary>
        internal void Render(Graphics g, bool onScreen)
        {
            foreach (var lane in _swimlanes)
            {
                // Lanes are drawn unselected, in insertion order.
                lane.Render(g, false);
            }
            // The add-lane strip is skipped off screen, on a read-only canvas and when there is no
            // canvas.
            if (!onScreen || Canvas == null || !Canvas.IsEditable)
            {
                return;
            }
            var r = NewSwimlaneArea;
            using (var pen = new Pen(Color.Silver) { DashStyle = DashStyle.Dash })
            using (var font = new Font(FontFamily.GenericSansSerif, 8.5f))
            {
                g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                g.DrawString("+ New Swim Lane", font, Brushes.DimGray, r.X + Swimlane.HeaderWidth + 4, r.Y + (r.Height - font.Height) / 2f);
            }
        }
    }
}
