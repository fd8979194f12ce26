/*
 * Measures and draws a tooltip listing workflow variables, each as an icon and name on a 20-pixel
 * row, or a grey "no output" row when there are none. The size is computed once in the
 * constructors and reported by ContentSize, and DrawContent lays the rows out with the same
 * spacing. The two-argument constructor adds a divider and a row of three client icons, greyed for
 * clients that are not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas;
using System.Drawing;
using ElbeRix.Controls;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer.Tooltips {
	class VariableListTooltipRenderer : ICanvasTooltipRenderer {
		private List<WorkflowVariable> variables;
		/// <summary>
		/// Null when the one-argument constructor is used, and DrawContent then draws no divider or
		/// client icons.
		/// </summary>
		private readonly List<ClientTypes> nonSupportedClients;
		private const int ROW_HEIGHT = 20;
		private const int MARGIN = 4;
		private const int DIVIDER_MARGIN = 3;
		private const int GLYPH_MARGIN = 0;
		private const int SUPPORTED_CLIENTS_SPACING = 5;
		private const int SUPPORTED_CLIENTS_WIDTH = 100;
		private const string NO_VARIABLES_TEXT = "no output";

		private Font font;
		private Font headerFont;
		private int width;
		private int height;

		public VariableListTooltipRenderer(IEnumerable<WorkflowVariable> variables, IEnumerable<ClientTypes> nonSupportedClients) {
			InitVariables(variables);

			// Reserves the divider band (3 + 6 pixels in DrawContent) plus one row for the client
			// icons; for example three variables give 8 + 60 + 9 + 20 = 97 pixels.
			height += 8 + 1;
			height += ROW_HEIGHT;
			width = Math.Max(width, SUPPORTED_CLIENTS_WIDTH);

			this.nonSupportedClients = nonSupportedClients.ToList();
		}

		public VariableListTooltipRenderer(IEnumerable<WorkflowVariable> variables) {
			InitVariables(variables);
		}

		private void InitVariables(IEnumerable<WorkflowVariable> variables) {
			font = new Font("Segoe UI", 9, FontStyle.Bold);
			headerFont = new Font("Segoe UI", 11, FontStyle.Bold);

			this.variables = variables.ToList();
			//Fix for loop statement. removing tuple from tooltip list
			this.variables.RemoveAll(v => v is TupleVariable);
			// Height is 8 pixels plus one ROW_HEIGHT per remaining variable, or one row for the
			// placeholder.
			height = 8;

			if (this.variables.Any()) {
				height += ROW_HEIGHT * (this.variables.Count);
			} else {
				height += ROW_HEIGHT;
			}

			// Width is at least 80 and otherwise the widest measured icon-plus-name plus 8 pixels.
			width = 80;
			if (this.variables.Any()) {
				width = Math.Max(this.variables.Select(v => IconAndTextRenderer.Measure(GetVariableIcon(v), v.Name, font)).Max(s => s.Width) + 8, width);
			} else {
				width = Math.Max(IconAndTextRenderer.Measure(Resources.novariable, NO_VARIABLES_TEXT, font).Width + 8, width);
			}


		}

		/// <summary>
		/// Any variable kind other than simple, record or table throws, so such a variable in the
		/// list fails both measuring and drawing.
		/// </summary>
		private static Image GetVariableIcon(WorkflowVariable variable) {
			if (variable is SimpleVariable) {
				return ScriptEditorIcons.VariableIcon;
			} else if (variable is RecordVariable) {
				return ScriptEditorIcons.RecordIcon;
			} else if (variable is TableVariable) {
				return ScriptEditorIcons.TableIcon;
			} else {
				throw new NotImplementedException();
			}
		}

		public System.Drawing.Size ContentSize {
			get { return new System.Drawing.Size(width, height); }
		}

		public void DrawContent(System.Drawing.Graphics g, int x, int y) {
			int yp = MARGIN;
			if (variables.Any()) {
				foreach (var variable in variables) {
					var image = GetVariableIcon(variable);
					IconAndTextRenderer.Render(x + MARGIN, yp + y, image, variable.Name, font, g, Color.White);
					yp += ROW_HEIGHT;
				}
			} else {
				IconAndTextRenderer.Render(x + MARGIN, yp + y, Resources.novariable, NO_VARIABLES_TEXT, font, g, Color.LightGray);
				yp += ROW_HEIGHT;
			}

			// The divider spans the full content width; icons follow in phone, web, scanner order,
			// each SUPPORTED_CLIENTS_SPACING apart.
			if (nonSupportedClients != null) {
				yp += DIVIDER_MARGIN;
				g.DrawLine(Pens.Gray, new Point(x, yp + y), new Point(x + width, yp + y));
				yp += DIVIDER_MARGIN + 3;
				Image[] icons = new Image[]{
					nonSupportedClients.Contains(ClientTypes.PhoneTablet) ? Resources.clientPhoneGray : Resources.clientPhoneWhite,
					nonSupportedClients.Contains(ClientTypes.Web) ? Resources.clientWebGray : Resources.clientWebWhite,
					nonSupportedClients.Contains(ClientTypes.WindowsCE) ? Resources.clientScannerGray : Resources.clientScannerWhite
				};
				int ix = x + MARGIN;
				foreach (Image icon in icons) {
					g.DrawImage(icon, ix, yp + y);
					ix += SUPPORTED_CLIENTS_SPACING + icon.Width;
				}
			}
		}
	}
}
