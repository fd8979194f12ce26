using System.Windows.Forms;
using ElbeRix.Flow.Designer.Debugging;

namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>A test bench tab and the debug listener shown in it (null once the listener is gone).</summary>
    public class TabData
    {
        public TabData(TabPage tab, DebugExecutionListener listener)
        {
            Tab = tab;
            Listener = listener;
        }

        public TabPage Tab { get; }

        public DebugExecutionListener Listener { get; set; }

        /// <summary>The tab is taken out of the debugger while a subworkflow of it runs.</summary>
        public bool IsHidden { get; set; }
    }
}
