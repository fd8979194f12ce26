/*
 * Tooltip that shows the text of an IVersionDependency in white bold Segoe UI. ContentSize
 * measures that text on each call and adds a 4-pixel margin on every side, and DrawContent uses
 * the same margin as the text offset.
 */
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.StepConfiguration;

namespace ElbeRix.Flow.Designer.Tooltips {
	class VersionRefernceTooltipRenderer : ICanvasTooltipRenderer {
		private readonly Font font = new Font("Segoe UI", 9f, FontStyle.Bold);
		private readonly IVersionDependency configuration;
		private const int MARGIN = 4;

		public VersionRefernceTooltipRenderer(IVersionDependency configuration) {
			this.configuration = configuration;
		}

		public Size ContentSize {
			get {
				Size size = TextRenderer.MeasureText(configuration.Tooltip, font);
				return new Size(size.Width + 2 * MARGIN, size.Height + 2 * MARGIN);
			}
		}

		public void DrawContent(Graphics g, int x, int y) {
			g.DrawString(configuration.Tooltip, font, Brushes.White, x + MARGIN, y + MARGIN);
		}
	}
}
