/*
 * A Panel that paints itself with a linear gradient from StartColor to EndColor at GradientAngle
 * degrees. It then draws one-pixel BorderColor lines along its top and bottom edges. Background
 * erasing is skipped, and every resize invalidates the panel, so the gradient is always repainted
 * to fit the current size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    public class GradientFillPanel : Panel
    {
        private System.ComponentModel.IContainer components;

        public GradientFillPanel()
            : base()
        {
            this.InitializeComponent();
            // By default both ends use the system Control colour, so the panel looks flat until a
            // caller sets the colours.
            this.StartColor = Color.FromKnownColor(KnownColor.Control);
            this.EndColor = Color.FromKnownColor(KnownColor.Control);
            this.GradientAngle = 0;
            this.BorderColor = Color.Black;
        }

        protected override void OnResize(EventArgs e)
        {

            base.OnResize(e);
            // The gradient rectangle depends on the size, so the whole panel has to be repainted,
            // not just the newly exposed area.
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A gradient rectangle with zero width or height cannot build a LinearGradientBrush,
            // so nothing is painted then.
            if (this.Width == 0 || this.Height == 0)
            {
                return;
            }
            using (Pen borderPen = new Pen(this.BorderColor, 1))
            {
                var brush = new LinearGradientBrush(new RectangleF(0, 0, this.Width, this.Height), this.StartColor, this.EndColor, GradientAngle);
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
                e.Graphics.DrawLine(borderPen, 0, 0, this.Width - 1, 0);
                // Drawn at Height-1 and Width-1 because those are the last visible pixel row and
                // column.
                e.Graphics.DrawLine(borderPen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Left empty so no background is erased first; OnPaint fills the whole client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        public BorderSidesEnum BorderSides { get; set; }

        public Color BorderColor { get; set; }

        public Color StartColor { get; set; }

        public Color EndColor { get; set; }

        public float GradientAngle { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        [Flags]
        public enum BorderSidesEnum
        {
            All = 0,
            Top,
            Bottom,
            Left,
            Right,
            None
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
