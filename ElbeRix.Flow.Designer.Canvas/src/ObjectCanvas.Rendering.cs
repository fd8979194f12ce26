/*
 * Paints the canvas on screen and renders its items off screen into bitmaps for picture and PDF
 * export. OnPaint and RenderToBitmap each prepare a Graphics and hand it to RenderItems, which
 * draws lanes and phases (unless print friendly) and then the items in a fixed layering order.
 * OnPaint then adds the transient overlays, while RenderToBitmap sizes a bitmap to fit the items.
 * ToImage walks nested canvases depth first and returns one picture per canvas. RenderAsPdf
 * encodes one picture as JPEG and wraps it in a hand-written single-page PDF.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas.Items;
namespace ElbeRix.Flow.Designer.Canvas
{
    /// <summary>One picture of a workflow (or of a sub-process in it) for the picture export.</summary>
    public class ExportImage
    {
        public ExportImage(string imageName, Image image)
        {
            ImageName = imageName;
            Image = image;
        }
        public string ImageName { get; }
        public Image Image { get; }
    }

    /// <summary>An item that holds a canvas of its own (an embedded sub-process); exported as its own picture.</summary>
    public interface INestedCanvasItem
    {
        string NestedCanvasName { get; }
        IEnumerable<CanvasItem> NestedItems { get; }
    }

    public partial class ObjectCanvas
    {
        /// <summary>
        /// Blank border, in workspace units, added on every side of an exported picture; with 20, a
        /// 200 by 100 content area gives a 240 by 140 bitmap.
        /// </summary>
        private const float ExportMargin = 20f;

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The background colour goes down first, then the background image is tiled over the
            // client area in screen coordinates, so it does not scroll or zoom with the content.
            g.Clear(BackColor);
            if (BackgroundImage != null)
            {
                using (var brush = new TextureBrush(BackgroundImage))
                {
                    g.FillRectangle(brush, ClientRectangle);
                }
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // The state is saved so the view transform can be dropped again before the veil, close
            // button and debug text, which are drawn in plain client pixels.
            var state = g.Save();
            // GDI+ prepends each transform, so points are scaled first and shifted second: screen
            // = workspace * ViewScale - ViewLeft, the same formula as ScreenPointAtWorkspacePoint.
            // At scale 2 and ViewLeft 100, workspace x 150 lands on pixel 200.
            g.TranslateTransform(-ViewLeft, -ViewTop);
            g.ScaleTransform(ViewScale, ViewScale);
            // Selection and hover highlighting are shown on screen; export passes false here.
            RenderContent(g, false, true);
            // The arrow being drawn and the rubber-band rectangle are in workspace coordinates and
            // are painted over the items.
            if (_pendingArrow != null)
            {
                _pendingArrow.Render(g, CanvasItem.RenderState.Selected);
            }
            if (_selectionRectangle.HasValue)
            {
                using (var pen = new Pen(Color.RoyalBlue) { DashStyle = DashStyle.Dash })
                {
                    var r = _selectionRectangle.Value;
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
            g.Restore(state);
            // A grey veil at alpha 120 covers the whole client area when ShowOverlay is set or the
            // callback reports true.
            if (ShowOverlay || (IsOverlayChildCoveredFunc?.Invoke() ?? false))
            {
                using (var veil = new SolidBrush(Color.FromArgb(120, Color.Gray)))
                {
                    g.FillRectangle(veil, ClientRectangle);
                }
            }
            if (EnableCloseButton)
            {
                // A circle with an X whose ends sit 5 pixels inside the box.
                var r = CloseButtonBounds;
                g.FillEllipse(Brushes.White, r);
                g.DrawEllipse(Pens.Gray, r);
                g.DrawLine(Pens.Gray, r.Left + 5, r.Top + 5, r.Right - 5, r.Bottom - 5);
                g.DrawLine(Pens.Gray, r.Right - 5, r.Top + 5, r.Left + 5, r.Bottom - 5);
            }
            if (ShowDebug)
            {
                g.DrawString($"{ViewLeft:0},{ViewTop:0} x{ViewScale:0.00} items {_items.Count} state {State}", Font, Brushes.DimGray, 4, Height - 18);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// 20 by 20 pixels, 6 from the top and 8 from the right edge, in client coordinates and so
        /// never scaled.
        /// </summary>
        private Rectangle CloseButtonBounds => new Rectangle(Width - 28, 6, 20, 20);

        /// <summary>Draws lanes, phases, arrows, steps and captions in workspace coordinates.</summary>
        private void RenderContent(Graphics g, bool printFriendly, bool showSelection)
        {
            RenderItems(g, _items, printFriendly, showSelection);
        }

        private void RenderItems(Graphics g, IEnumerable<CanvasItem> items, bool printFriendly, bool showSelection)
        {
            // Materialised once because the sequence is filtered three times below.
            var list = items.ToList();
            // Lanes and phases are left out of print-friendly output; phases get the full
            // workspace height so they span the whole drawing.
            if (EnableSwimlanes && !printFriendly)
            {
                SwimlaneContainer?.Render(g, showSelection);
                SwimlanePhaseContainer?.Render(g, WorkspaceSize.Height, SwimlanePhaseConfiguration);
            }
            // Layering: arrows first, then steps and other items, then text labels last, so
            // captions sit on top and arrows run under the steps they join.
            foreach (var item in list.OfType<ArrowItem>().Cast<CanvasItem>()
                .Concat(list.Where(i => !(i is ArrowItem) && !(i is TextLabelItem)))
                .Concat(list.OfType<TextLabelItem>()))
            {
                // Without selection display, each item is drawn only as Normal or Disabled, never
                // as Selected or Hover.
                item.Render(g, showSelection ? RenderStateOf(item) : (item.Disabled ? CanvasItem.RenderState.Disabled : CanvasItem.RenderState.Normal));
            }
        }

        private CanvasItem.RenderState RenderStateOf(CanvasItem item)
        {
            // Selection wins over hover, and both win over Disabled.
            if (_selection.Contains(item))
            {
                return CanvasItem.RenderState.Selected;
            }
            if (item == _hoverItem)
            {
                return CanvasItem.RenderState.Hover;
            }
            return item.Disabled ? CanvasItem.RenderState.Disabled : CanvasItem.RenderState.Normal;
        }

        private Bitmap RenderToBitmap(IEnumerable<CanvasItem> items, bool printFriendly)
        {
            var list = items.ToList();
            // Union of every non-empty item bound; when there is none, a 100 by 100 square at the
            // origin keeps the picture from having no size.
            var bounds = list.Select(i => i.Bounds).Where(b => !b.IsEmpty).DefaultIfEmpty(new RectangleF(0, 0, 100, 100)).Aggregate(RectangleF.Union);
            // With lanes shown, the area starts at x 0 and grows vertically to cover every lane,
            // so the lanes appear in full.
            if (EnableSwimlanes && !printFriendly && SwimlaneContainer != null && !SwimlaneContainer.IsEmpty)
            {
                var lanes = SwimlaneContainer.Swimlanes.ToList();
                bounds = RectangleF.FromLTRB(0, Math.Min(bounds.Top, lanes.Min(l => l.Top)), bounds.Right, Math.Max(bounds.Bottom, lanes.Max(l => l.Top + l.Height)));
            }
            bounds.Inflate(ExportMargin, ExportMargin);
            // Sizes are rounded up to whole pixels and kept at least 1 by 1, because Bitmap does
            // not accept a zero size.
            var bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width)), Math.Max(1, (int)Math.Ceiling(bounds.Height)));
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(printFriendly ? Color.White : BackColor);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Moves the area's top-left corner, margin included, to pixel (0,0); no scale is
                // applied, so one workspace unit is one pixel.
                g.TranslateTransform(-bounds.X, -bounds.Y);
                RenderItems(g, list, printFriendly, false);
            }
            return bitmap;
        }

        /// <summary>Pictures of the workflow and of every sub-process in it.</summary>
        public List<ExportImage> ToImage(string name)
        {
            // The canvas's own picture comes first, under the given name.
            var images = new List<ExportImage> { new ExportImage(name, RenderToBitmap(_items, false)) };
            AddNestedImages(_items, images);
            return images;
        }

        private void AddNestedImages(IEnumerable<CanvasItem> items, List<ExportImage> images)
        {
            // Depth first: each nested canvas is added, then the canvases nested inside it, before
            // the next sibling.
            foreach (var nested in items.OfType<INestedCanvasItem>())
            {
                // A null item list counts as empty and still yields a picture: the 100 by 100
                // default plus margins, 140 by 140.
                var nestedItems = nested.NestedItems?.ToList() ?? new List<CanvasItem>();
                images.Add(new ExportImage(nested.NestedCanvasName, RenderToBitmap(nestedItems, false)));
                AddNestedImages(nestedItems, images);
            }
        }

        /// <summary>
        /// Writes the workflow as a one-page PDF holding its picture; print friendly leaves out lane
        /// backgrounds and colours the page white.
        /// </summary>
        public void RenderAsPdf(string fileName, bool printFriendly)
        {
            // The bitmap and the JPEG buffer are disposed once the file is written.
            using (var bitmap = RenderToBitmap(_items, printFriendly))
            using (var jpeg = new MemoryStream())
            {
                // JPEG suits the PDF's DCTDecode filter, which takes JPEG bytes as they are, so
                // the image needs no other encoding.
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                WriteImagePdf(fileName, jpeg.ToArray(), bitmap.Width, bitmap.Height);
            }
        }

        /// <summary>A minimal PDF: one page the size of the picture (in points), the JPEG drawn over it.</summary>
        private static void WriteImagePdf(string fileName, byte[] jpeg, int width, int height)
        {
            using (var file = File.Create(fileName))
            {
                // Byte position where each object starts, in object-number order; the xref table
                // is built from these.
                var offsets = new List<long>();
                void Write(string text)
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    file.Write(bytes, 0, bytes.Length);
                }
                // Objects are numbered by how many have been started, so the five calls below must
                // keep this order: 1 catalog, 2 page tree, 3 page, 4 image, 5 content, matching
                // the fixed references such as 2 0 R and 4 0 R.
                void StartObject()
                {
                    offsets.Add(file.Position);
                    Write(offsets.Count + " 0 obj\n");
                }
                // PDF draws an image into a unit square; this matrix scales it to width by height
                // points at the origin, so one pixel becomes one point and the picture fills the
                // MediaBox.
                var content = $"q {width} 0 0 {height} 0 0 cm /Im0 Do Q\n";
                Write("%PDF-1.4\n");
                StartObject();
                Write("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                StartObject();
                Write("<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
                StartObject();
                Write($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} {height}] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>\nendobj\n");
                StartObject();
                Write($"<< /Type /XObject /Subtype /Image /Width {width} /Height {height} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {jpeg.Length} >>\nstream\n");
                file.Write(jpeg, 0, jpeg.Length);
                Write("\nendstream\nendobj\n");
                StartObject();
                // The content is ASCII only, so its character count equals its byte length.
                Write($"<< /Length {content.Length} >>\nstream\n{content}endstream\nendobj\n");
                var xref = file.Position;
                var table = new StringBuilder();
                // Entry 0 is the required head of the free list; every entry is exactly 20 bytes:
                // a 10-digit offset, a 5-digit generation, a type letter and a space plus newline.
                table.Append($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                {
                    table.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
                }
                // startxref holds the byte position of the xref keyword, taken before the table
                // was written.
                table.Append($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
                Write(table.ToString());
            }
        }
    }
}

namespace ElbeRix.Flow.Designer.Canvas
{
    /// <summary>Draws the content of a canvas tooltip.</summary>
    public interface ICanvasTooltipRenderer
    {
        System.Drawing.Size ContentSize { get; }
        void DrawContent(System.Drawing.Graphics g, int x, int y);
    }
}
