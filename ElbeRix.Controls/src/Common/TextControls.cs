using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    /// <summary>A text box that shows a grey placeholder while empty and reports the Escape key.</summary>
    public class SearchTextBox : TextBox
    {
        private string placeholderText = "Search";

        public event EventHandler EscapeKeyPressed;

        [DefaultValue("Search")]
        public string PlaceholderText
        {
            get { return placeholderText; }
            set { placeholderText = value; Invalidate(); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                EscapeKeyPressed?.Invoke(this, EventArgs.Empty);
                e.Handled = e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && !string.IsNullOrEmpty(placeholderText))
            {
                using (var g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, placeholderText, Font, ClientRectangle, SystemColors.GrayText, BackColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }

    /// <summary>A combo box whose SelectedIndexChanged can be held back while code changes the selection.</summary>
    public class ExtendedComboBox : ComboBox
    {
        public bool SupressIndexChangedEvent { get; set; }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!SupressIndexChangedEvent)
            {
                base.OnSelectedIndexChanged(e);
            }
        }
    }

    public static class DebounceExtension
    {
        /// <summary>
        /// Returns an action that runs <paramref name="action"/> once, <paramref name="milliseconds"/>
        /// after its last call (on a timer thread).
        /// </summary>
        public static Action Debounce(this Action action, int milliseconds)
        {
            System.Threading.Timer timer = null;
            var gate = new object();
            return () =>
            {
                lock (gate)
                {
                    timer?.Dispose();
                    timer = new System.Threading.Timer(_ => action(), null, milliseconds, Timeout.Infinite);
                }
            };
        }
    }
}
