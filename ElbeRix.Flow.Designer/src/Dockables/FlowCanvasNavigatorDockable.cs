/*
 * Places a CanvasNavigator in a dockable pane that it fills, and forwards canvas assignment and
 * clearing straight to it. Each close request is cancelled, so the same navigator survives and is
 * reused.
 */
namespace ElbeRix.Flow.Designer.Dockables
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Controls;
	using Canvas;

	public class FlowCanvasNavigatorDockable : FlowDockContent
	{
		private readonly CanvasNavigator canvasNavigator;
		private IContainer components;
		private FlowHelpProvider flowHelpProvider1;

		public FlowCanvasNavigatorDockable()
		{
			InitializeComponent();
			CloseButtonVisible = false;
			// This overrides the Text that InitializeComponent assigns, so it must run after that
			// call for the pane title to read Navigator.
			Text = "Navigator";
			canvasNavigator = new CanvasNavigator();
			canvasNavigator.Dock = DockStyle.Fill;
			canvasNavigator.AutoSize = true;
			Controls.Add(canvasNavigator);
		}

		public void SetCanvas(ObjectCanvas canvas)
		{
			canvasNavigator.SetCanvas(canvas);
		}

		public void Clear()
		{
			canvasNavigator.Clear();
		}

		// do not actually dispose it!
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			flowHelpProvider1 = new FlowHelpProvider();
			SuspendLayout();
			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(278, 244);
			Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, 238);
			flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/navigation");
			Name = "FlowCanvasNavigatorDockable";
			flowHelpProvider1.SetShowHelp(this, true);
			Text = "FlowCanvasNavigatorDockable";
			ResumeLayout(false);
		}
	}
}
