/*
 * Models the vertical phase columns of the canvas and the container that lays them out side by
 * side. Each phase keeps its horizontal span in Left and Width. Every property setter reports the
 * old and new value to the owning canvas through RecordChange, but only once the phase has a
 * container; before that, no change is recorded. The container places a new phase beside an
 * existing one or after the last, pushes neighbours aside by the new width, and closes the gap on
 * delete. It also hands clicks on a phase's header button to a configuration supplied from
 * outside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
namespace ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases
{
    /// <summary>Opens the configuration of a phase; the Studio supplies it.</summary>
    public interface ISwimlanePhaseConfiguration
    {
        void ConfigurePhase(SwimlanePhase phase);
        Image GetImage();
    }

    public class SwimlanePhaseConfigurationButton
    {
        private readonly SwimlanePhase _phase;
        public SwimlanePhaseConfigurationButton(SwimlanePhase phase)
        {
            _phase = phase;
        }
        /// <summary>
        /// Recomputed from the phase on each read, so it follows moves and resizes. Example: Left
        /// 28 and Width 300 give X 306 to 322 and Y 4 to 20, which lies inside the 24-high header.
        /// </summary>
        public RectangleF ConfigurationButtonRect => new RectangleF(_phase.Left + _phase.Width - 22, 4, 16, 16);
    }

    /// <summary>A vertical column across all lanes that groups the steps of one stage.</summary>
    public class SwimlanePhase
    {
        /// <summary>
        /// Height of the header band drawn by Render; the button rectangle, at Y 4 to 20, fits
        /// inside it.
        /// </summary>
        public const float HeaderHeight = 24f;
        private string _name;
        private float _left;
        private float _width = 300;

        public SwimlanePhase()
        {
            ConfigurationButton = new SwimlanePhaseConfigurationButton(this);
        }

        public Guid Identifier { get; set; } = Guid.NewGuid();
        internal SwimlanePhaseContainer Container { get; set; }
        public ObjectCanvas Canvas => Container?.Canvas;
        public SwimlanePhaseConfigurationButton ConfigurationButton { get; }

        public string Name { get => _name; set => Set(ref _name, value, nameof(Name)); }
        public float Left { get => _left; set => Set(ref _left, value, nameof(Left)); }
        public float Width { get => _width; set => Set(ref _width, value, nameof(Width)); }

        /// <summary>
        /// Half-open range: a point exactly on the right edge belongs to the next phase, so two
        /// adjacent phases never both claim it.
        /// </summary>
        public bool Contains(PointF point) => point.X >= Left && point.X < Left + Width;

        /// <summary>
        /// Items whose centre lies in the column, copied into a list; the result is empty while the
        /// phase has no container.
        /// </summary>
        public IEnumerable<BoundedItem> BoundedItems =>
            (Canvas?.Items.OfType<BoundedItem>() ?? Enumerable.Empty<BoundedItem>()).Where(i => Contains(i.Center)).ToList();

        /// <summary>
        /// An unchanged value returns early, so nothing is recorded; otherwise the attached canvas
        /// receives the property name with the old and new value.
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

        internal void Render(Graphics g, float height, Image configImage)
        {
            using (var pen = new Pen(Color.FromArgb(160, Color.SlateGray)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                g.DrawLine(pen, Left + Width, 0, Left + Width, height);
            }
            var header = new RectangleF(Left, 0, Width, HeaderHeight);
            using (var back = new SolidBrush(Color.FromArgb(200, 230, 236, 242)))
            {
                g.FillRectangle(back, header);
            }
            using (var font = new Font(FontFamily.GenericSansSerif, 9f))
            {
                g.DrawString(Name ?? string.Empty, font, Brushes.DimGray, Left + 6, 5);
            }
            if (configImage != null)
            {
                g.DrawImage(configImage, ConfigurationButton.ConfigurationButtonRect);
            }
        }
    }

    /// <summary>The phases of one canvas, side by side from the left.</summary>
    public class SwimlanePhaseContainer
    {
        private readonly List<SwimlanePhase> _phases = new List<SwimlanePhase>();

        public SwimlanePhaseContainer(ObjectCanvas canvas)
        {
            Canvas = canvas;
        }

        public ObjectCanvas Canvas { get; }
        public IEnumerable<SwimlanePhase> SwimlanesPhases => _phases.OrderBy(p => p.Left).ToList();

        public void AddSwimlanePhase(SwimlanePhase phase)
        {
            phase.Container = this;
            _phases.Add(phase);
            Canvas?.RecordCreated(phase);
            Canvas?.Invalidate();
        }

        public SwimlanePhase SwimlanePhaseAtPointOrNull(PointF point) => _phases.FirstOrDefault(p => p.Contains(point));

        public void AddPhaseOnLeft(PointF point) => AddPhase(point, false);
        public void AddPhaseOnRight(PointF point) => AddPhase(point, true);

        /// <summary>Adds a phase beside the one at the point and shifts the phases on that side.</summary>
        private void AddPhase(PointF point, bool right)
        {
            var at = SwimlanePhaseAtPointOrNull(point);
            // Picks the new left edge. With no phase under the point, it goes after the rightmost
            // phase, or at HeaderWidth when there is none. Otherwise it is the hit phase's right
            // edge (right) or that phase's own left edge (left). Example: phases at 28 and 328,
            // both 300 wide, and a click at X 100 to the right give 328.
            var left = at == null ? (_phases.Count == 0 ? Swimlane.HeaderWidth : _phases.Max(p => p.Left + p.Width)) : (right ? at.Left + at.Width : at.Left);
            // The phase has no container yet, so these initial values are not recorded as changes.
            // The name follows the count: with two phases it is "Phase 3".
            var phase = new SwimlanePhase { Name = "Phase " + (_phases.Count + 1), Left = left };
            // Every phase at or right of the new edge moves by the new width, 300 by default; in
            // the example, the phase at 328 moves to 628. The moved phase's own setter records
            // each move.
            foreach (var p in _phases.Where(p => p.Left >= left))
            {
                p.Left += phase.Width;
            }
            AddSwimlanePhase(phase);
        }

        public void DeleteSwimlanePhase(SwimlanePhase phase)
        {
            if (!_phases.Remove(phase))
            {
                return;
            }
            // Phases right of the deleted one move left by its width to close the gap.
            foreach (var p in _phases.Where(p => p.Left > phase.Left))
            {
                p.Left -= phase.Width;
            }
            Canvas?.RecordDeleted(phase);
            Canvas?.Invalidate();
        }

        /// <summary>
        /// Unlike AddSwimlanePhase and DeleteSwimlanePhase, Restore and Remove record nothing,
        /// redraw nothing and shift no neighbours; Restore ignores a phase that is already present.
        /// </summary>
        internal void Restore(SwimlanePhase phase)
        {
            phase.Container = this;
            if (!_phases.Contains(phase))
            {
                _phases.Add(phase);
            }
        }

        internal void Remove(SwimlanePhase phase) => _phases.Remove(phase);

        internal bool HandleClick(PointF point, ISwimlanePhaseConfiguration configuration)
        {
            // The first phase whose button contains the point wins. The click counts as handled
            // only when a configuration is supplied.
            var phase = _phases.FirstOrDefault(p => p.ConfigurationButton.ConfigurationButtonRect.Contains(point));
            if (phase == null || configuration == null)
            {
                return false;
            }
            configuration.ConfigurePhase(phase);
            return true;
        }

        internal void Render(Graphics g, float height, ISwimlanePhaseConfiguration configuration)
        {
            // The image is fetched once and shared by all phases; when it is null, the phases draw
            // without a button icon. Phases are drawn in insertion order, not by Left.
            var image = configuration?.GetImage();
            foreach (var phase in _phases)
            {
                phase.Render(g, height, image);
            }
        }
    }
}
