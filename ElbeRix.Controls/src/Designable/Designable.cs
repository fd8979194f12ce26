using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.Designable
{
    /// <summary>The look of a designable control: font, text colour, and the colour drawn as its background.</summary>
    public class ControlDesign
    {
        public Font Font { get; set; }

        public Color ForeColor { get; set; } = Color.Black;

        public Color BackColor { get; set; } = Color.White;

        public Color TransparentColor { get; set; } = Color.Transparent;

        public Color HoverBackColor { get; set; } = Color.FromArgb(229, 243, 251);
    }

    public static class CommonDesigns
    {
        public static ControlDesign ButtonDesign => new ControlDesign
        {
            Font = new Font("Segoe UI", 8.25f),
            ForeColor = Color.Black,
            BackColor = Color.FromArgb(240, 240, 240),
            TransparentColor = Color.FromArgb(240, 240, 240),
            HoverBackColor = Color.FromArgb(229, 243, 251)
        };
    }

    /// <summary>A flat button that takes its font and colours from a ControlDesign.</summary>
    public class DesignableButton : Button
    {
        private ControlDesign design;

        public DesignableButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public ControlDesign Design
        {
            get { return design; }
            set
            {
                design = value;
                if (value == null)
                {
                    return;
                }
                if (value.Font != null)
                {
                    Font = value.Font;
                }
                ForeColor = value.ForeColor;
                BackColor = value.TransparentColor == Color.Transparent ? value.BackColor : value.TransparentColor;
                FlatAppearance.MouseOverBackColor = value.HoverBackColor;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// An entry of a side menu: left aligned text (with an optional image) and a warning mark
    /// when ShowWarning is set.
    /// </summary>
    public class MenuButton : DesignableButton
    {
        private bool showWarning;

        public MenuButton()
        {
            TextAlign = ContentAlignment.MiddleLeft;
            ImageAlign = ContentAlignment.MiddleLeft;
            TextImageRelation = TextImageRelation.ImageBeforeText;
            Padding = new Padding(10, 0, 0, 0);
        }

        public bool ShowWarning
        {
            get { return showWarning; }
            set { showWarning = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (showWarning)
            {
                var d = Math.Min(10, Height / 3);
                pevent.Graphics.FillEllipse(Brushes.OrangeRed, Width - d - 8, (Height - d) / 2, d, d);
            }
        }
    }
}
