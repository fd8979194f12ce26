/*
 * Opens a name editor for a swimlane phase and applies the result to the canvas. ConfigurePhase
 * places a SwimLanePhaseForm under the phase's configuration button and preloads the current name.
 * On Save it writes the new name back inside a canvas revision. GetImage supplies the 16-pixel
 * icon.
 */
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.Canvas;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Forms;
using System.Drawing;
using ElbeRix.Framework;
using Elberix.Flow.Studio.Common.Forms;

namespace ElbeRix.Flow.Designer.Swimlanes {
	public class SwimlanePhaseConfiguration : ISwimlanePhaseConfiguration {
		private readonly MultiScaleImage multiSacaleImage = new MultiScaleImage("machine-step", 16);

		public void ConfigurePhase(SwimlanePhase phase) {
			if (phase?.Canvas == null) {
				return;
			}

			ObjectCanvas canvas = phase.Canvas;

			// The anchor is the horizontal centre of the button's bottom edge, mapped from
			// workspace to canvas coordinates and then to screen coordinates.
			var x = phase.ConfigurationButton.ConfigurationButtonRect.X + phase.ConfigurationButton.ConfigurationButtonRect.Width / 2f;
			var y = phase.ConfigurationButton.ConfigurationButtonRect.Bottom;

			var form = new SwimLanePhaseForm() {
				AnchorPoint = canvas.PointToScreen(canvas.ScreenPointAtWorkspacePoint(new PointF(x, y)))
			};
			form.Bind(phase.Name);

			form.Save += (sender, args) => {
				canvas.RevisionManager.StartRevision("Configure swimlane phase");
				var invalidateRequired = phase.Name != form.PhaseName;
				phase.Name = form.PhaseName;
				// Only a real rename marks the canvas dirty and repaints it.
				if (invalidateRequired) {
					canvas.IsDirty = true;
					canvas.Invalidate();
				}
				canvas.RevisionManager.FinishRevision();
			};

			CoverForm.Show(System.Windows.Forms.Application.OpenForms.OfType<MainForm>().First(), form);
		}

		public Image GetImage() {
            return multiSacaleImage.GetImageWithSpecifiedSize(16);
		}
	}
}
