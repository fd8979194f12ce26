using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ElbeRix.Framework.WinForms
{
    public static class FormExtensions
    {
        /// <summary>
        /// Brings the form in front of other windows and gives it the focus.
        /// </summary>
        public static void FocusForm(this Form form)
        {
            var topMost = form.TopMost;
            form.TopMost = true;
            form.BringToFront();
            form.Activate();
            form.Focus();
            form.TopMost = topMost;
        }
    }

    public static class ColorExtensions
    {
        /// <summary>
        /// The colour of "#rrggbb" or "#aarrggbb" (the "#" is optional).
        /// </summary>
        public static Color GetFromHex(this string hex)
        {
            var digits = hex.TrimStart('#');
            var value = uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (digits.Length == 6)
                value |= 0xFF000000;
            else if (digits.Length != 8)
                throw new FormatException("Not a hex colour: " + hex);
            return Color.FromArgb(unchecked((int)value));
        }
    }
}

namespace ElbeRix.Framework.WinForms.Wrappers
{
    /// <summary>
    /// Message boxes behind an interface, so callers can be run without showing any.
    /// </summary>
    public interface IMessageBox
    {
        DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }

    public class MessageBoxWrapper : IMessageBox
    {
        public DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
