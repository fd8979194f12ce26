using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer.CanvasItems
{
    /// <summary>
    /// A workflow step drawn as an icon in a rounded box. Its step configuration is the item's
    /// <see cref="CanvasItem.Tag"/>.
    /// </summary>
    public abstract class ImageItem : ConnectableItem
    {
        /// <summary>The colour marks a user can give a step.</summary>
        public enum ImageItemColor
        {
            None,
            Red,
            Green,
            Blue,
            Yellow
        }

        private ImageItemColor _itemColor;

        protected ImageItem()
        {
            Size = new SizeF(48, 48);
        }

        /// <summary>The serialized type name of the item (<see cref="Data.ItemType"/>).</summary>
        public abstract ItemType ItemType { get; }

        /// <summary>Name of the icon resource drawn in the box.</summary>
        protected virtual string IconName => ItemType.ToString();

        public ImageItemColor ItemColor
        {
            get => _itemColor;
            set => Set(ref _itemColor, value);
        }

        private MultiScaleImage _image;
        /// <summary>The step's icon in the sizes it is drawn in (named after the step type).</summary>
        public MultiScaleImage Image
        {
            get => _image ?? (_image = new MultiScaleImage(IconName, 32));
            set => _image = value;
        }

        /// <summary>Fill of the box (null: white); the error check and the search set it to mark a step.</summary>
        public Color? ItemBackColor { get; set; }
        /// <summary>The fill to go back to when a highlight ends.</summary>
        public Color? NoHighlightedBackColor { get; set; }
        public bool IsHighlighted { get; set; }

        /// <summary>The lanes of the canvas the step is on.</summary>
        public IEnumerable<Swimlane> CanvasSwimlanes => CanvasProvider?.Swimlanes ?? Enumerable.Empty<Swimlane>();

        private Guid _key = Guid.NewGuid();

        /// <summary>The step's lasting identifier (kept across saves; a pasted copy gets a new one).</summary>
        public Guid Key
        {
            get => _key;
            set => Set(ref _key, value);
        }

        /// <summary>The step's configuration, the same object as <see cref="CanvasItem.Tag"/>.</summary>
        public object StepConfiguration => Tag;

        /// <summary>The lane switch on the sequence arrow that leads into the step, if any.</summary>
        public SwimlaneSwitchConfiguration SwimlaneSwitch => InboundConnections.Select(c => c.Arrow).OfType<SequenceArrow>().Select(a => a.SwimlaneSwitchConfigOrNull).FirstOrDefault(s => s != null);

        protected static Color ToColor(ImageItemColor color)
        {
            switch (color)
            {
                case ImageItemColor.Red: return Color.FromArgb(230, 120, 110);
                case ImageItemColor.Green: return Color.FromArgb(120, 200, 130);
                case ImageItemColor.Blue: return Color.FromArgb(110, 160, 230);
                case ImageItemColor.Yellow: return Color.FromArgb(240, 210, 100);
                default: return Color.Empty;
            }
        }

        public override void Render(Graphics g, RenderState state)
        {
            var r = Bounds;
            var fill = Disabled ? Color.FromArgb(235, 235, 235) : ItemBackColor ?? Color.White;
            var border = state == RenderState.Selected ? Color.RoyalBlue : state == RenderState.Hover ? Color.SteelBlue : state == RenderState.Highlighted ? Color.Orange : Color.Gray;
            using (var path = RoundedRectangle(r, 6))
            {
                using (var brush = new SolidBrush(fill))
                {
                    g.FillPath(brush, path);
                }
                var mark = ToColor(ItemColor);
                if (!mark.IsEmpty)
                {
                    using (var pen = new Pen(mark, 4))
                    {
                        g.DrawPath(pen, path);
                    }
                }
                using (var pen = new Pen(border, state == RenderState.Selected ? 2f : 1f))
                {
                    g.DrawPath(pen, path);
                }
            }
            var image = Image?.BaseSizeImage;
            if (image != null)
            {
                var side = Math.Min(r.Width, r.Height) * 0.66f;
                g.DrawImage(image, r.X + (r.Width - side) / 2, r.Y + (r.Height - side) / 2, side, side);
            }
            RenderAdornments(g, state);
            // While a test bench session runs, a step with a breakpoint shows its red dot.
            if (Services.Breakpoints.BreakpointService.Instance.AreBreakpointsVisible())
            {
                Services.Breakpoints.BreakpointService.Instance.RenderBreakpoint(this, g, state);
            }
        }

        public void RenderAsMiniature(Graphics g, float scale)
        {
            var r = Bounds;
            using (var brush = new SolidBrush(Disabled ? Color.LightGray : Color.SteelBlue))
            {
                g.FillRectangle(brush, r.X * scale, r.Y * scale, Math.Max(1, r.Width * scale), Math.Max(1, r.Height * scale));
            }
        }
    }

    /// <summary>An image item whose <see cref="CanvasItem.Tag"/> holds a configuration of type <typeparamref name="T"/>.</summary>
    public abstract class ImageItem<T> : ImageItem where T : class
    {
        public T Configuration
        {
            get => Tag as T;
            set => Tag = value;
        }
    }
}
