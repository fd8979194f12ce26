/*
 * Builds property grid rows that let the user include or omit each output parameter and set a row
 * limit for table parameters. The adapter creates one item per record, table or single parameter,
 * and skips variants. For records and tables, it nests a child adapter over their sub-parameters.
 * Each item's and child adapter's OmitStatusChanged is forwarded to the enclosing adapter, so the
 * top-level adapter reports changes from any depth. Items write the user's edits straight into the
 * description objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Flow.ApiConnector.UI
{
	internal class OutputParameterGridAdapter : PropertyGridAdapter
	{
		public event EventHandler<EventArgs> OmitStatusChanged;

		private readonly List<OutputParamterDescription> outputParamterDescriptions;
		/// <summary>
		/// Null until AllItems is first read, then cached and never rebuilt, so later changes to
		/// the description list are not shown.
		/// </summary>
		private List<IPropertyGridItem> items;

		public OutputParameterGridAdapter(List<OutputParamterDescription> outputParamterDescriptions)
		{
			this.outputParamterDescriptions = outputParamterDescriptions;
		}

		public override IEnumerable<IPropertyGridItem> AllItems => items ?? (items = LoadItems());

		private List<IPropertyGridItem> LoadItems()
		{
			var result = new List<IPropertyGridItem>();

			foreach (var outputParameter in outputParamterDescriptions)
			{
				switch (outputParameter.Type)
				{
					case Engine.Model.Variables.WorkflowVariable.VariableType.Record:
					case Engine.Model.Variables.WorkflowVariable.VariableType.Table:
						var recordParamItem = new OutputParameterGridItem(outputParameter);
						// Forwarded with EventArgs.Empty, keeping the original item or adapter as
						// sender.
						recordParamItem.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
						// The child adapter gets its own list copy and builds its items only when
						// they are first asked for.
						var adapter = new OutputParameterGridAdapter(outputParameter.OutputParamterDescriptions.ToList());
						adapter.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
						recordParamItem.SubAdapter = adapter;
						result.Add(recordParamItem);
						break;

					case Engine.Model.Variables.WorkflowVariable.VariableType.Single:
						var singleParamItem = new OutputParameterGridItem(outputParameter);
						singleParamItem.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
						result.Add(singleParamItem);
						break;

					// Variant parameters get no row at all.
					case Engine.Model.Variables.WorkflowVariable.VariableType.Variant:
						break;

					default:
						// Any other type value throws when the items are first loaded through
						// AllItems.
						throw new ArgumentOutOfRangeException();
				}
			}
			return result;
		}
	}

	internal class OutputParameterGridItem : PropertyGridItem
	{
		public event EventHandler<EventArgs> OmitStatusChanged;

		private readonly OutputParamterDescription outputParameter;
		/// <summary>
		/// Cached so that repeated CreateControl calls return the same panel and the handlers are
		/// attached only once.
		/// </summary>
		private Control control;

		public OutputParameterGridItem(OutputParamterDescription outputParameter)
		{
			this.outputParameter = outputParameter;
		}

		public override Control CreateControl()
		{
			if (control != null)	
				return control;

			// The check state is the inverse of Omitted, so checked means the parameter is
			// included.
			var cb = new CheckBox
			{
				Checked = !outputParameter.Omitted,
				Text = "Included",
				AutoSize = true,
				TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
				Dock = DockStyle.Left,
				Padding = new Padding(0, 3, 0, 0),
			};

			Panel panel = new Panel
			{
				Height = 21,
				Padding = new Padding(3, 0, 0, 0)
			};

			if (outputParameter.Type == Engine.Model.Variables.WorkflowVariable.VariableType.Record)
			{
				panel.Controls.Add(cb);
				control = panel;
			}
			else if (outputParameter.Type == Engine.Model.Variables.WorkflowVariable.VariableType.Table)
			{
				// A 2-pixel light gray strip that separates the checkbox from the row limit
				// controls.
				var colorPanel = new Panel
				{
					Padding = new Padding(0, 3, 0, 3),
					Dock = DockStyle.Left,
					Width = 2
				};

				var lineColorPanel = new Panel
				{
					Dock = DockStyle.Fill,
					BackColor = Color.LightGray
				};

				colorPanel.Controls.Add(lineColorPanel);

				// "Included" checkbox
				cb.Width = 50;

				// row limit editbox
				var numPanel = new Panel
				{
					Dock = DockStyle.Left,
					Padding = new Padding(2)
				};
				// A negative stored limit is shown as 0. Each change is written back at once, so a
				// stored -5 displays as 0 and stays -5 until the user edits the box.
				var rowLimitEditbox = new NumericUpDown
				{
					Minimum = 0,
					Maximum = int.MaxValue,
					Increment = 10,
					Dock = DockStyle.Left,
					Width = 60,
					Value = Math.Max(0, outputParameter.RowLimit)
				};
				rowLimitEditbox.ValueChanged += (sender, args) => outputParameter.RowLimit = (int)rowLimitEditbox.Value;

				Control label = new Label
				{
					Text = "Row limit (0 = no limit):",
					Dock = DockStyle.Left,
					AutoSize = false,
					TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
					Width = 140
				};

				// Left docking is applied from the back of the z-order, so the last added control
				// sits leftmost, giving the order checkbox, separator, label, then row limit box.
				numPanel.Controls.Add(rowLimitEditbox);
				panel.Controls.Add(numPanel);
				panel.Controls.Add(label);
				panel.Controls.Add(colorPanel);
				panel.Controls.Add(cb);
				control = panel;
			}
			else
			{
				panel.Controls.Add(cb);
				control = panel;
			}

			// Attached for every type; it updates Omitted and raises the event with this item as
			// sender.
			cb.CheckStateChanged += (sender, args) =>
			{
				outputParameter.Omitted = !cb.Checked;
				OmitStatusChanged?.Invoke(this, EventArgs.Empty);
			};

			return control;
		}

		/// <summary>
		/// Variant and unknown types get no image.
		/// </summary>
		public override Image Image
		{
			get
			{
				switch (outputParameter.Type)
				{
					case Engine.Model.Variables.WorkflowVariable.VariableType.Record:
						return ScriptEditorIcons.RecordIcon;

					case Engine.Model.Variables.WorkflowVariable.VariableType.Table:
						return ScriptEditorIcons.TableIcon;

					case Engine.Model.Variables.WorkflowVariable.VariableType.Single:
						return ScriptEditorIcons.VariableIcon;

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// With Identifier "id" and DisplayName "Id" this gives "id (Id)"; a blank or identical
		/// display name gives just "id".
		/// </summary>
		public override string Name => !string.IsNullOrWhiteSpace(outputParameter.DisplayName)
			? (outputParameter.DisplayName != outputParameter.Identifier 
			? outputParameter.Identifier + " (" + outputParameter.DisplayName + ")"
			: outputParameter.Identifier)
			: outputParameter.Identifier;

		public override bool FullWidth => false;
	}
}
