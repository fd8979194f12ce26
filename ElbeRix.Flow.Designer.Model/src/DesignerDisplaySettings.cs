/*
 * Captures the primary screen's working area and all screens once, when the object is constructed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerDisplaySettings
	{
		public Rectangle workingArea { get; }
		public Screen[] Screens { get; }

		public DesignerDisplaySettings()
		{
			workingArea = Screen.PrimaryScreen.WorkingArea;
			Screens = Screen.AllScreens;
		}
	
	}
}
