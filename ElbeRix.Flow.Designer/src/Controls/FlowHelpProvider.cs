using System.Diagnostics;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// Opens the help page of a control: its keyword (e.g. "flow-studio/applications") is a path
    /// under the help site. A control without a keyword shows the help of its nearest parent that
    /// has one.
    /// </summary>
    public class FlowHelpProvider : HelpProvider
    {
        public const string HelpBaseUrl = "https://help.example/";

        public FlowHelpProvider()
        {
            HelpNamespace = HelpBaseUrl;
        }

        public override void SetHelpKeyword(Control ctl, string keyword)
        {
            base.SetHelpKeyword(ctl, keyword);
            SetHelpNavigator(ctl, HelpNavigator.Topic);
        }

        /// <summary>Opens the help page of the control in the browser; false when no keyword is found.</summary>
        public bool ShowHelp(Control control)
        {
            for (var current = control; current != null; current = current.Parent)
            {
                var keyword = GetHelpKeyword(current);
                if (!string.IsNullOrEmpty(keyword))
                {
                    Process.Start(HelpBaseUrl + keyword);
                    return true;
                }
            }
            return false;
        }
    }
}
