/*
 * Toolbox of workflow elements built from the DefaultItems templates. Setup fills two views with
 * the same items: a DragFount list inside an accordion, and a panel of icon buttons. The pane's
 * aspect ratio picks which one is shown. Dragging from either view carries a PasteBucket holding
 * the item's serialized XML. Close requests are cancelled, so the pane survives.
 */
namespace ElbeRix.Flow.Designer.Dockables
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using CanvasItems;
	using Canvas.Items;
	using Controls;
	using Forms;
	using Util;
	using WeifenLuo.WinFormsUI.Docking;

	public class FlowElementsDockable : FlowDockContent
	{
		#region Private members
		/// <summary>
		/// Created in Setup; ConvertDragItem reads its ItemHeight, so it must exist before any
		/// button is built.
		/// </summary>
		private DragFount dragFount;
		private List<ToolboxDragFountItem> items = new List<ToolboxDragFountItem>();
		private IContainer components;
		private ElbeRix.Controls.AccordionView accordionView;
		private FlowLayoutPanel horizontalLayoutPanel;
		private ToolTip toolTip;
		private FlowHelpProvider flowHelpProvider1;
		#endregion Private members

		#region Public constructors
		public FlowElementsDockable()
		{
			InitializeComponent();
			// Adds to the base class's DockStateChanged handler; the pane shows in the taskbar
			// only while floating.
			DockStateChanged += FlowServerContentDockable_DockStateChanged;
			SizeChanged += OnSizeChanged;
			horizontalLayoutPanel.DragOver += FlowElementsDockableDragOver;
		}
		#endregion Public constructors

		/// <summary>
		/// Accepts a Copy effect only for PasteBucket data dragged over the icon panel.
		/// </summary>
		private void FlowElementsDockableDragOver(object sender, DragEventArgs e)
		{
			if (e.Data is PasteBucket)
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		#region Private Properties
		/// <summary>
		/// True when half the width exceeds the height, using integer division. For example,
		/// 300×140 gives 150 &gt; 140, so horizontal; 300×150 gives 150 &gt; 150 false, so
		/// vertical.
		/// </summary>
		private bool HorizontalLayout
		{
			get
			{
				return Width / 2 > Height;
			}
		}
		#endregion Private Properties

		#region Private Event Handlers
		private void OnSizeChanged(object sender, System.EventArgs eventArgs)
		{
			// Exactly one view is visible at a time.
			accordionView.Visible = !HorizontalLayout;
			horizontalLayoutPanel.Visible = HorizontalLayout;
		}

		private void FlowServerContentDockable_DockStateChanged(object sender, System.EventArgs e)
		{
			ShowInTaskbar = DockState == DockState.Float;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			if (!DesignMode)
			{
				// The icon comes from an embedded resource in the MainForm assembly; this is
				// skipped in design mode.
				Icon = new Icon(
					typeof(MainForm).Assembly.GetManifestResourceStream(
						"ElbeRix.Flow.Designer.Flow.ico"
					)
				);

				ShowIcon = true;
			}
		}
		#endregion Private Event Handlers

		public void Setup()
		{
			Font font = new Font("Segoe UI", 9);

			dragFount = new DragFount
			{
				BackColor = Color.White,
			};

			// A Font for a missing family is created with a substitute family whose Name differs,
			// so Segoe UI is applied only when it actually resolved.
			if (font.Name == "Segoe UI")
			{
				dragFount.Font = font;
			}

			// Each template feeds both views: a DragFount item for the vertical list and an icon
			// button for the horizontal panel.
			foreach (ElementItemTemplate itemTemplate in DefaultItems)
			{
				dragFount.Items.Add(new ToolboxDragFountItem
				{
					Image = ImageManager.GetImageBySize(itemTemplate.ImageName, 24),
					Text = itemTemplate.Text,
					XmlData = itemTemplate.Data,
				});

				horizontalLayoutPanel.Controls.Add(ConvertDragItem(itemTemplate));
			}

			dragFount.ItemDrag += toolbox_ItemDrag;
			accordionView.Add(string.Empty, dragFount);

			// Applies the visibility rule at once rather than waiting for the first resize.
			OnSizeChanged(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Carries the template XML that toolbox_ItemDrag wraps in a PasteBucket.
		/// </summary>
		private class ToolboxDragFountItem : DragFountItem
		{
			public string XmlData { get; set; }
		}

		#region Drag utility methods
		private class ElementButton : Button
		{
			/// <summary>
			/// Hides the focus rectangle on the flat icon buttons.
			/// </summary>
			protected override bool ShowFocusCues
			{
				get
				{
					return false;
				}
			}
		}

		private Button ConvertDragItem(ElementItemTemplate item)
		{
			// Square buttons sized to the DragFount item height. Tag holds the PasteBucket that
			// DoDragDrop hands off. The border colour has alpha 0.
			var button = new ElementButton
			{
				Image = ImageManager.GetImageBySize(item.ImageName, 24),
				Width = dragFount.ItemHeight,
				Height = dragFount.ItemHeight,
				Tag = new PasteBucket { XmlData = item.Data },
				BackColor = System.Drawing.Color.White,
				Margin = new Padding(0),
				FlatStyle = FlatStyle.Flat,
				TabStop = false,
				FlatAppearance =
				{
					BorderSize = 0,
					MouseOverBackColor = Color.Silver,
					MouseDownBackColor = Color.LightGray,
					BorderColor = Color.FromArgb(0, 255, 255, 255),
				},
			};

			toolTip.SetToolTip(button, item.Text);
			button.MouseDown += ConvertDragItemOnMouseDown;
			return button;
		}

		private void ConvertDragItemOnMouseDown(object sender, MouseEventArgs e)
		{
			var button = (Button)sender;
			// Any mouse button press starts a copy drag at once, carrying the Tag's PasteBucket.
			button.DoDragDrop(button.Tag, DragDropEffects.Copy);
		}

		private void toolbox_ItemDrag(object sender, DragFountItemDragEventArgs e)
		{
			// Items of any other type leave e.Data unchanged.
			var dragItem = e.Item as ToolboxDragFountItem;
			if (dragItem != null)
			{
				var xmlData = dragItem.XmlData;
				e.Data = new PasteBucket
				{
					XmlData = xmlData,
				};
			}
		}
		#endregion Drag utility methods

		// do not actually dispose it!
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			accordionView = new ElbeRix.Controls.AccordionView();
			horizontalLayoutPanel = new FlowLayoutPanel();
			toolTip = new ToolTip(components);
			flowHelpProvider1 = new FlowHelpProvider();
			SuspendLayout();
			// 
			// accordionView
			// 
			accordionView.AutoScroll = true;
			accordionView.BackColor = Color.White;
			accordionView.Dock = DockStyle.Fill;
			accordionView.HeaderBorderColor = Color.FromArgb(64, 64, 64);
			accordionView.HeaderBorderSides = ElbeRix.Controls.GradientFillPanel.BorderSidesEnum.None;
			accordionView.HeaderFont = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			accordionView.HeaderForeColor = Color.Black;
			accordionView.HeaderGradientAngle = 90F;
			accordionView.HeaderGradientEndColor = Color.Silver;
			accordionView.HeaderGradientStartColor = Color.LightGray;
			accordionView.HeaderPadding = new Padding(0);
			accordionView.Location = new Point(0, 0);
			accordionView.Margin = new Padding(2);
			accordionView.Name = "accordionView";
			accordionView.ShowSelection = false;
			accordionView.Size = new Size(134, 482);
			accordionView.TabIndex = 1;
			// 
			// horizontalLayoutPanel
			// 
			horizontalLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			horizontalLayoutPanel.BackColor = Color.White;
			horizontalLayoutPanel.Location = new Point(0, 0);
			horizontalLayoutPanel.Margin = new Padding(0);
			horizontalLayoutPanel.Name = "horizontalLayoutPanel";
			horizontalLayoutPanel.Size = new Size(134, 482);
			horizontalLayoutPanel.TabIndex = 2;
			// 
			// FlowElementsDockable
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(134, 482);
			Controls.Add(horizontalLayoutPanel);
			Controls.Add(accordionView);
			Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/elements");
			Name = "FlowElementsDockable";
			flowHelpProvider1.SetShowHelp(this, true);
			ShowInTaskbar = false;
			Text = "Workflow Elements";
			ResumeLayout(false);
		}

		/// <summary>
		/// Built once when the type initializes. Each Data is the XML from SerializeItems of a
		/// fresh default item, and the list order sets the toolbox order.
		/// </summary>
		public static readonly IEnumerable<ElementItemTemplate> DefaultItems = new List<ElementItemTemplate>
		{
			new ElementItemTemplate
			{
				ImageName = "user",
				Text = "User Step",
				Data = ModelSerializer.SerializeItems(new UserTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "machine-step",
				Text = "Machine Step",
				Data = ModelSerializer.SerializeItems(new MachineTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "decision",
				Text = "Decision Step",
				Data = ModelSerializer.SerializeItems(new DecisionTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "assertion",
				Text = "Assertion Step",
				Data = ModelSerializer.SerializeItems(new AssertTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "assignment",
				Text = "Assignment",
				Data = ModelSerializer.SerializeItems(new AssignmentItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "table",
				Text = "Table",
				Data = ModelSerializer.SerializeItems(new TableItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "event",
				Text = "Event",
				Data = ModelSerializer.SerializeItems(new EventItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "checkpoint",
				Text = "Checkpoint",
				Data = ModelSerializer.SerializeItems(new CheckpointItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "split",
				Text = "Split",
				Data = ModelSerializer.SerializeItems(new SplitTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "join",
				Text = "Join",
				Data = ModelSerializer.SerializeItems(new JoinTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "script",
				Text = "Script",
				Data = ModelSerializer.SerializeItems(new ScriptTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "logpoint",
				Text = "Log Point",
				Data = ModelSerializer.SerializeItems(new LogPointItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "annotation",
				Text = "Annotation",
				Data = ModelSerializer.SerializeItems(new AnnotationItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "end",
				Text = "End",
				Data = ModelSerializer.SerializeItems(new TerminateTaskItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "included-workflow-item",
				Text = "Included Workflow",
				Data = ModelSerializer.SerializeItems(new IncludedWorkflowItem()),
			},
			new ElementItemTemplate
			{
				ImageName = "suitcase",
				Text = "Offline Resource",
				Data = ModelSerializer.SerializeItems(new SuitcaseItem()),
			},
		};
	}

	/// <summary>
	/// ImageName is looked up through ImageManager at size 24, Text labels the item and its
	/// tooltip, and Data is the XML placed in the drag payload.
	/// </summary>
	public class ElementItemTemplate
	{
		public string ImageName { get; set; }

		public string Text { get; set; }

		public string Data { get; set; }
	}
}
