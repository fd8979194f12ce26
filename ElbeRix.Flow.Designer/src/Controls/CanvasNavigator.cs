/*
 * Draws a scaled-down miniature of an ObjectCanvas and lets the user pan that canvas by dragging
 * inside it. SetCanvas subscribes to the canvas's BecameDirty and Invalidated events, so every
 * canvas change repaints the miniature. OnPaint fits the bounds of all item points into the client
 * area and stores the resulting scale. It then renders swimlanes, arrows and images, and overlays
 * the canvas's visible area. OnMouseMove reuses that stored scale to turn pointer movement into
 * changes of ViewLeft and ViewTop.
 */
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls
{
	public class CanvasNavigator : UserControl
	{
		public CanvasNavigator()
		{
			InitializeComponent();
			// Double buffering, with all painting done in OnPaint, keeps the frequent repaints
			// from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			Cursor = Canvas.States.StateDragCoordinateSystem.Cursors.OpenHand;
			Resize += (s, e) => { Invalidate(); };
		}

		public void SetCanvas(ObjectCanvas canvas)
		{
			// Clear detaches the handlers from any previous canvas, so that canvas no longer
			// repaints this control.
			Clear();
			this.canvas = canvas;
			this.canvas.BecameDirty += ObjectCanvas_Invalidated;
			this.canvas.Invalidated += ObjectCanvas_Invalidated;
		}

		public void Clear()
		{
			if (canvas != null)
			{
				canvas.BecameDirty -= ObjectCanvas_Invalidated;
				canvas.Invalidated -= ObjectCanvas_Invalidated;
			}
			canvas = null;
			Invalidate();
		}

		private void ObjectCanvas_Invalidated(object sender, EventArgs args)
		{
			Invalidate();
		}

		/// <summary>
		/// ImageItem contributes its center and SequenceArrow all of its points; any other item
		/// yields nothing and so does not widen the bounds.
		/// </summary>
		private IEnumerable<PointF> GetAllPoints(CanvasItem item)
		{
			if (item is ImageItem)
			{
				yield return (item as ImageItem).Center;
			}
			if (item is SequenceArrow)
			{
				foreach (var p in ((SequenceArrow)item).Points)
				{
					yield return p;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (canvas == null)
			{
				return;
			}
			// Dragging starts on the first move with the left button held and ends on the first
			// move without it; no MouseDown or MouseUp handling is involved.
			if (!mouseDraging && e.Button.HasFlag(MouseButtons.Left))
			{
				mouseDraging = true;
				mouseLocation = e.Location;
				Cursor = Canvas.States.StateDragCoordinateSystem.Cursors.ClosedHand;
			}
			if (mouseDraging && !e.Button.HasFlag(MouseButtons.Left))
			{
				mouseDraging = false;
				Cursor = Canvas.States.StateDragCoordinateSystem.Cursors.OpenHand;
			}

			if (mouseDraging)
			{
				// Converts the pointer delta from miniature pixels to canvas units by dividing by
				// the miniature scale and multiplying by ViewScale. Example: moving 10 px right
				// with scale 0.1 and ViewScale 1 gives dx = -100, so ViewLeft grows by 100 and the
				// drawn viewport rectangle follows the pointer by 10 px.
				var dx = (this.mouseLocation.X - e.Location.X) * this.canvas.ViewScale * (1f/this.scale);
				var dy = (this.mouseLocation.Y - e.Location.Y) * this.canvas.ViewScale * ( 1f / this.scale);

				canvas.ViewLeft -= dx;
				canvas.ViewTop -= dy;
				// Storing the new location makes each move apply only the delta since the previous
				// one.
				mouseLocation = e.Location;
				this.canvas.Invalidate();
			}
			base.OnMouseMove(e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			if (canvas == null)
			{
				return;
			}
			e.Graphics.Clear(canvas.BackColor);
			// The same copy of Items feeds both the bounds and the drawing, so both work on one
			// set of items.
			List<CanvasItem> items = new List<CanvasItem>(canvas.Items);
			var points = items.ToArray().SelectMany(i => GetAllPoints(i)).ToArray();
			// With no points, DefaultIfEmpty supplies (0,0), so the bounds collapse to the origin
			// and Math.Max keeps width and height at 1, which avoids division by zero below.
			canvasBoundRect.X = points.DefaultIfEmpty().Min(p => p.X);
			canvasBoundRect.Y = points.DefaultIfEmpty().Min(p => p.Y);
			canvasBoundRect.Width = Math.Max(1, points.DefaultIfEmpty().Max(p => p.X) - canvasBoundRect.X);
			canvasBoundRect.Height = Math.Max(1, points.DefaultIfEmpty().Max(p => p.Y) - canvasBoundRect.Y);
			var renderingRect = canvasBoundRect;
			var wRatio = ClientRectangle.Width / renderingRect.Width;
			var hRatio = ClientRectangle.Height / renderingRect.Height;
			renderingRect.Inflate(renderingRect.Width * wRatio - ClientRectangle.Width, renderingRect.Height * hRatio - ClientRectangle.Height);
			// Inflate adds its amounts to both sides, so the margin widens each dimension by 200.
			renderingRect.Inflate(VIEWMARGIN, VIEWMARGIN);
			// Where the rect is smaller than the canvas control, it is widened by the difference
			// on each side; e.g. width 500 against canvas width 800 becomes 1100.
			renderingRect.Inflate(renderingRect.Width > canvas.Width ? 0 : canvas.Width - renderingRect.Width, renderingRect.Height > canvas.Height ? 0 : canvas.Height - renderingRect.Height);
			// One uniform scale fits the whole rect into the client area without distortion; it is
			// kept in a field for OnMouseMove.
			scale = Math.Min(ClientRectangle.Width / renderingRect.Width, ClientRectangle.Height / renderingRect.Height);
			// Only translation is applied to the Graphics; the render methods receive the scale
			// and apply it themselves.
			e.Graphics.TranslateTransform(-(renderingRect.X * scale), -(renderingRect.Y * scale));

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// Drawing order sets stacking: swimlane backgrounds, then arrows, then images, with
			// the viewport overlay last on top.
			foreach (var swimlane in canvas.SwimlaneContainer.Swimlanes)
			{
				swimlane.RenderBackgroundAsMiniature(e.Graphics, scale);
			}

			foreach (var arrow in items.OfType<ArrowItem>())
			{
				arrow.RenderAsMiniature(e.Graphics, scale);
			}
			foreach (var image in items.OfType<ImageItem>())
			{
				image.RenderAsMiniature(e.Graphics, scale);
			}

			DrawViewPlane(e.Graphics, canvas, scale);
			base.OnPaint(e);
		}

		private static void DrawViewPlane(Graphics g, ObjectCanvas objCanvas, float scale)
		{
			// The visible area is the canvas position and size divided by ViewScale, then
			// multiplied by the miniature scale. It is filled with translucent white and outlined
			// in red at rounded pixel coordinates.
			using(var b = new SolidBrush(Color.FromArgb(100, Color.White)))
			using(var p = new Pen(Brushes.Red, 2))
			{ 
				var rect = new RectangleF()
				{
					X = objCanvas.ViewLeft * (1/objCanvas.ViewScale) * scale,
					Y = objCanvas.ViewTop * (1 / objCanvas.ViewScale) * scale, 
					Width  = (objCanvas.Width * (1 / objCanvas.ViewScale)) * scale,
					Height = (objCanvas.Height * (1 / objCanvas.ViewScale)) * scale,
				};

				g.FillRectangle(b, rect);
				g.DrawRectangle(p, Rectangle.Round(rect));
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CanvasNavigator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CanvasNavigator";
			this.ResumeLayout(false);

		}

		#endregion

		private const float VIEWMARGIN = 100F; // in px

		private ObjectCanvas canvas;
		/// <summary>
		/// Written by OnPaint and read by OnMouseMove, so drags use the scale of the most recent
		/// paint.
		/// </summary>
		private float scale;

		private RectangleF canvasBoundRect;

		private bool mouseDraging = false;
		private Point mouseLocation;

		private System.ComponentModel.IContainer components = null;
	}
}
