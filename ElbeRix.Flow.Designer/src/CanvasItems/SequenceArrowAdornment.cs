/*
 * Draws decorations on the ends or middle of sequence arrows, built by static factories for four
 * kinds: no backing, start transaction, end transaction and in transaction. Each factory sets the
 * outline, anchor location, highlight and Type. Render first lets any caller-supplied extended
 * renderers draw, then draws the base outline unless the adornment sits at the center, so a center
 * adornment shows only what its extended renderers paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using ElbeRix.Flow.Designer.Canvas.Items;

namespace ElbeRix.Flow.Designer.CanvasItems {
	public class SequenceArrowAdornment : ArrowItemAdornment {
		/// <summary>
		/// A public field rather than a property; the three transaction factories set it to 30, and
		/// the no-backing factory leaves it at 0.
		/// </summary>
		public float HighlightPenWidth;

		public enum AdornmentType {
			NoBacking,
			StartTransaction,
			EndTransaction,
			InTransaction
		}

		public SequenceArrowAdornment(AdornmentLocation location)
			: base(location) {
		}

		public IEnumerable<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>> ExtendedRenderers { get; set; }
		/// <summary>
		/// Only this class can set it, so an adornment built directly through the constructor keeps
		/// the default NoBacking, the first enum value.
		/// </summary>
		public AdornmentType Type { get; private set; }

		public override void Render(ArrowItem arrow, Graphics g, CanvasItem.RenderState state) {
			if (ExtendedRenderers != null) {
				// Null entries are skipped, and a null collection skips the loop; the outline is
				// drawn after these renderers, so it lies on top of what they paint.
				foreach (var renderer in ExtendedRenderers.Where(r => r != null)) {
					renderer(g, arrow, Location, state);
				}
			}
			if (Location != AdornmentLocation.Center) {
				base.Render(arrow, g, state);
			}
		}

		public static ArrowItemAdornment CreateNoBackingAdornment() {
			var size = 7;

			var path = new GraphicsPath();
			// A single vertical stroke from (0, 7) to (0, -7), 14 units tall and left unfilled.
			path.AddLine(new Point(0, size), new Point(0, -size));

			return new SequenceArrowAdornment(AdornmentLocation.Target) {
				Outline = path,
				RotateWithLine = true,
				FillOutline = false,
				Type = AdornmentType.NoBacking
			};
		}

		public static SequenceArrowAdornment CreateStartTransactionAdornment(IEnumerable<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>> extendedRenderers = null) {
			var size = 15;
			var path = new GraphicsPath();
			// -15 * 0.7 is -10.5, which the int cast truncates to -10, so the three strokes form a
			// bracket 30 units tall and 10 deep whose open side faces x = 0.
			path.AddLine(new Point(0, size), new Point((int)(-size * 0.7f), size));
			path.AddLine(new Point((int)(-size * 0.7f), size), new Point((int)(-size * 0.7f), -size));
			path.AddLine(new Point((int)(-size * 0.7f), -size), new Point(0, -size));

			return new SequenceArrowAdornment(AdornmentLocation.Target) {
				Outline = path,
				RotateWithLine = true,
				FillOutline = false,
				HighlightPenWidth = 30,
				Highlight = true,
				Type = AdornmentType.StartTransaction,
				ExtendedRenderers = extendedRenderers ?? new List<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>>()
			};
		}

		public static SequenceArrowAdornment CreateEndTransactionAdornment(IEnumerable<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>> extendedRenderers = null) {
			var size = 15;
			var path = new GraphicsPath();
			// The start bracket mirrored: the vertical stroke sits at x = 0 and the arms reach
			// back to x = -10, and it is anchored at the source end instead of the target.
			path.AddLine(new Point((int)(-size * 0.7f), size), new Point(0, size));
			path.AddLine(new Point(0, size), new Point(0, -size));
			path.AddLine(new Point(0, -size), new Point((int)(-size * 0.7f), -size));

			return new SequenceArrowAdornment(AdornmentLocation.Source) {
				Outline = path,
				RotateWithLine = true,
				FillOutline = false,
				HighlightPenWidth = 30,
				Highlight = true,
				Type = AdornmentType.EndTransaction,
				ExtendedRenderers = extendedRenderers ?? new List<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>>()
			};
		}

		public static SequenceArrowAdornment CreateInTransactionAdornment(IEnumerable<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>> extendedRenderers = null) {
			// No outline is set because Render never calls the base drawing for a center
			// adornment.
			return new SequenceArrowAdornment(AdornmentLocation.Center) {
				HighlightPenWidth = 30,
				Highlight = true,
				Type = AdornmentType.InTransaction,
				ExtendedRenderers = extendedRenderers ?? new List<Action<Graphics, ArrowItem, AdornmentLocation, CanvasItem.RenderState>>()
			};
		}
	}
}
