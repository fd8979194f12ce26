using ElbeRix.Flow.Designer.Canvas;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls {
    /// <summary>
    /// Provides functionality to paint column names as a horizontal coherent list.
    /// </summary>
    public class ColumnListPanel : Control {
        /// <summary>
        /// Used for both measuring and drawing, so chip widths match the drawn text.
        /// </summary>
        private readonly Font font;
        private readonly Font italicFont;
        private string[] _columnNames = new string[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnListPanel"/> class.
        /// </summary>
        public ColumnListPanel() {
            font = new Font("Segoe UI", 8.25f);
            italicFont = new Font(font, FontStyle.Italic);
        }

        /// <summary>
        /// Gets or sets the empty text.
        /// </summary>
        /// <value>The empty text.</value>
        public string EmptyText { get; set; }


        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e) {
            const int padding = 4; // horizontal padding inside the items
            const int space = 2; // space between the items
            int posx = 0; // start at left

            // OnPaintBackground is overridden to do nothing, so this clear is the only background
            // painting.
            e.Graphics.Clear(Color.White);

            if (!_columnNames.Any()) {
                TextRenderer.DrawText(e.Graphics, EmptyText, italicFont, this.ClientRectangle, Color.DarkGray, TextFormatFlags.VerticalCenter);
            }

            foreach (var colName in _columnNames) {
                // A name 40 px wide gives a 48 px chip.
                int w = TextRenderer.MeasureText(colName, font).Width;
                w += 2 * padding;
                // Drawing stops at the first chip that doesn't fit, and later names are skipped
                // even if shorter. With Width 100 and chips of 48 and 60, the second would end at
                // 110 and is not drawn.
                if (w + posx > this.Width) break;
                // Chips start 2 px from the top and are Height minus 4 tall.
                Rectangle rect = new Rectangle(posx, space, w, Height - 2 * space);

                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.FillRoundRectangle(Brushes.DarkGray, rect, 2f);
                TextRenderer.DrawText(e.Graphics, colName, this.font, rect, Color.White);

                posx += w + space;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e) {
            // How many chips fit depends on the width, so a resize needs a full repaint.
            this.Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Gets or sets the columns to display.
        /// </summary>
        /// <value>The columns.</value>
        public IEnumerable<string> ColumnNames {
            get { return _columnNames; }
            set {
                // Snapshot: later changes to the passed sequence are not shown until it is
                // assigned again. Null throws ArgumentNullException.
                _columnNames = value.ToArray();
                Invalidate();
                // Update paints at once instead of waiting for the next paint message.
                Update();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
        /// </summary>
        /// <param name="pevent">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
        }
    }

}
