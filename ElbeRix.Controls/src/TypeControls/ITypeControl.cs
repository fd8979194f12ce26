using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls
{
    /// <summary>An editor for one value that a host panel can show, fill and focus.</summary>
    public interface ITypeControl
    {
        /// <summary>Shows the value; silent keeps the editor from reporting it as a change.</summary>
        void SetValue(object currentValue, bool silent);

        void SetFocus();

        Control Instance { get; }
    }
}
