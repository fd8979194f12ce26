/*
 * Paints a grey hint over an empty text box by drawing it after each native paint message. It
 * forces a repaint whenever the hint or the text changes, so the hint appears and vanishes in step
 * with the box's contents.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>A text box that shows a grey cue text while it is empty.</summary>
    public class CueTextBox : TextBox
    {
        private string cue;

        [DefaultValue(null)]
        public string Cue
        {
            get { return cue; }
            set { cue = value; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            // Drawing after base.WndProc lays the hint over what the native control painted,
            // left-aligned and vertically centred in the client area.
            if (m.Msg == WM_PAINT && TextLength == 0 && !string.IsNullOrEmpty(cue))
            {
                using (var g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, cue, Font, ClientRectangle, SystemColors.GrayText, BackColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}
