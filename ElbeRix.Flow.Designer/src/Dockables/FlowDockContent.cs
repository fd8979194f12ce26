/*
 * Base class for the dockable panes. Whenever the dock state changes and a floating window exists,
 * double-clicking its title bar no longer re-docks it. The handler is unhooked on dispose.
 */
namespace ElbeRix.Flow.Designer.Dockables
{
	using System;
	using System.ComponentModel;
	using WeifenLuo.WinFormsUI.Docking;

	public class FlowDockContent : DockContent
	{
		protected FlowDockContent()
		{
			DockStateChanged += FlowServerContentDockable_DockStateChanged;
		}

		private void FlowServerContentDockable_DockStateChanged(object sender, EventArgs e)
		{
			if (FloatPane?.FloatWindow != null)
			{
				FloatPane.FloatWindow.DoubleClickTitleBarToDock = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				DockStateChanged -= FlowServerContentDockable_DockStateChanged;
			}
		}
	}
}
