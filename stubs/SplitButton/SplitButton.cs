// Stand-in for wyDay.Controls.SplitButton: a button with a drop-down arrow on its right side that
// opens SplitMenuStrip; a click elsewhere on the button is an ordinary click.
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    /// <summary>
    /// This button offers only SplitMenuStrip. wyDay's SplitButton also has properties such as
    /// AlwaysDropDown, which makes a click anywhere on the button open the menu.
    /// </summary>
    public class SplitButton : Button
    {
        private const int SplitWidth = 18;
        private ContextMenuStrip splitMenuStrip;

        public ContextMenuStrip SplitMenuStrip
        {
            get => splitMenuStrip;
            set
            {
                splitMenuStrip = value;
                Padding = new Padding(Padding.Left, Padding.Top, value != null ? SplitWidth : 0, Padding.Bottom);
                Invalidate();
            }
        }

        private bool InSplit(Point point) => splitMenuStrip != null && point.X >= Width - SplitWidth;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left && InSplit(mevent.Location))
            {
                Focus();
                splitMenuStrip.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
                return;
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (InSplit(mevent.Location)) return;
            base.OnMouseUp(mevent);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (splitMenuStrip != null && kevent.KeyCode == Keys.Down)
            {
                splitMenuStrip.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
                kevent.Handled = true;
                return;
            }
            base.OnKeyDown(kevent);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var size = base.GetPreferredSize(proposedSize);
            return splitMenuStrip != null ? new Size(size.Width + SplitWidth, size.Height) : size;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (splitMenuStrip == null) return;
            var g = pevent.Graphics;
            var x = Width - SplitWidth;
            using (var pen = new Pen(Enabled ? SystemColors.ControlDark : SystemColors.GrayText))
            {
                g.DrawLine(pen, x, 4, x, Height - 5);
            }
            var cx = x + SplitWidth / 2;
            var cy = Height / 2;
            g.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        }
    }
}
