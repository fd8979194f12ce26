using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    /// <summary>A panel with a one pixel border in BorderColor.</summary>
    public class ColoredPanel : Panel
    {
        private Color borderColor = Color.Gray;

        public ColoredPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Padding = new Padding(1);
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(borderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }

    /// <summary>A horizontal dotted line across the middle of the control.</summary>
    public class DottedLineControl : Control
    {
        public DottedLineControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            ForeColor = Color.Silver;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(ForeColor) { DashStyle = DashStyle.Dot })
            {
                e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
            }
        }
    }

    /// <summary>A horizontal solid line in LineColor, filling the control's height.</summary>
    public class SolidLineControl : Control
    {
        private Color lineColor = Color.Silver;

        public SolidLineControl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(lineColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
