using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.ColorPallete
{
    /// <summary>A row of colour boxes; clicking one selects its colour.</summary>
    public class ColorPalette : FlowLayoutPanel
    {
        public ColorPalette()
        {
            WrapContents = false;
            Padding = Margin = Padding.Empty;
        }

        public Color SelectedBoxColor { get; private set; }

        public event EventHandler SelectedBoxColorChanged;

        /// <summary>Shows one box per colour; with selectFirst the first colour starts selected.</summary>
        public void LoadControl(IEnumerable<Color> colors, bool selectFirst)
        {
            Controls.Clear();
            var list = colors.ToList();
            var size = Math.Max(8, Height - 2);
            foreach (var color in list)
            {
                var box = new Panel { BackColor = color, Size = new Size(size, size), Margin = new Padding(0, 0, 2, 0), Cursor = Cursors.Hand };
                box.Paint += (s, e) =>
                {
                    if (box.BackColor.ToArgb() == SelectedBoxColor.ToArgb())
                    {
                        e.Graphics.DrawRectangle(Pens.Black, 0, 0, box.Width - 1, box.Height - 1);
                        e.Graphics.DrawRectangle(Pens.White, 1, 1, box.Width - 3, box.Height - 3);
                    }
                };
                box.Click += (s, e) =>
                {
                    if (Enabled)
                    {
                        SetSelectedBoxColor(box.BackColor);
                        SelectedBoxColorChanged?.Invoke(this, EventArgs.Empty);
                    }
                };
                Controls.Add(box);
            }
            if (selectFirst && list.Count > 0)
            {
                SetSelectedBoxColor(list[0]);
            }
        }

        public void SetSelectedBoxColor(Color color)
        {
            SelectedBoxColor = color;
            foreach (Control c in Controls)
            {
                c.Invalidate();
            }
        }
    }
}
