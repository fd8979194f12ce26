/*
 * Hosts debugger controls in a tab control, with one tab per DebugExecutionListener keyed by its
 * ListenerGuid. AddTab creates a tab or refreshes an existing one. HideTab and ShowTab detach and
 * re-attach a page while keeping its entry. RemoveTab drops both the page and the entry, and
 * closes the pane once no entries remain. A full-pane progress overlay can cover the tabs, and a
 * close started by the user raises DebuggerDockableClosing.
 */
namespace ElbeRix.Flow.Designer.Dockables
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using System.Drawing;
	using DebugClient;
	using Debugging;
	using DebugClient.UI.Controls;
	using Elberix.Flow.Studio.Common;
	using Controls;

	public class FlowDebuggerDockable : FlowDockContent
	{
		/// <summary>
		/// Hidden tabs keep their entries here, so this dictionary, not tabControl1.TabPages,
		/// records which listeners are open.
		/// </summary>
		private readonly Dictionary<Guid, TabData> tabs = new Dictionary<Guid, TabData>();
		private readonly ProgressService progressService;
		/// <summary>
		/// Raised only for user-initiated closes, always with null event args.
		/// </summary>
		internal EventHandler<StopDebugEventArgs> DebuggerDockableClosing;
		private IContainer components;
		private TabControl tabControl1;
		private FlowHelpProvider flowHelpProvider1;
		private Panel progressPanel;
		private Label label1;

		public FlowDebuggerDockable()
		{
			InitializeComponent();
			progressService = new ProgressService(this, 6);
		}

		public void AddTab(DebugExecutionListener listener, string displayName = null, Color? backColor = null)
		{
			// A known GUID reuses its tab: the control is swapped and the tab selected. Adding it
			// again would make tabs.Add throw on the duplicate key.
			var tabData = GetTabDataOrNull(listener);
			if (tabData != null)
			{
				tabData.Tab.Controls.Clear();
				tabData.Tab.Controls.Add(listener.DebuggerControl);
				tabControl1.SelectedTab = tabData.Tab;
				return;
			}

			// Name holds the GUID string. Text falls back to the debugger control's Name when no
			// display name is given.
			var newTab = new TabPage
			{
				Name = listener.ListenerGuid.ToString(),
				Text = displayName ?? listener.DebuggerControl.Name,
			};

			if (backColor != null)
			{
				newTab.BackColor = (Color)backColor;
			}

			newTab.Controls.Add(listener.DebuggerControl);
			tabControl1.TabPages.Add(newTab);
			tabControl1.SelectedTab = newTab;
			tabs.Add(listener.ListenerGuid, new TabData(newTab, listener));
		}

		public DebugExecutionListener GetDebugListenerOrNull()
		{
			var firstPair = tabs.FirstOrDefault();
			// An empty dictionary yields a default pair whose Value is null. RemoveExecution may
			// also have nulled the Listener. Both cases return null.
			if (firstPair.Value?.Listener == null)
			{
				return null;
			}

			return GetCurrentOrSubworkflow(firstPair.Value.Listener);
		}

		
		/// <summary>
		/// Recurses while HasRunningSubworkflow is true. For example, main → sub A (running sub) →
		/// sub B (none running) returns sub B.
		/// </summary>
		private DebugExecutionListener GetCurrentOrSubworkflow(DebugExecutionListener listener)
		{
			if (listener == null)
				return null;

			return listener.HasRunningSubworkflow
				? GetCurrentOrSubworkflow(listener.GetSubworkflow())
				: listener;
		}
		
		#region Performance
		/// <summary>
		/// This page is never put in tabs, so RemoveTab cannot remove it, and its emptiness check
		/// ignores it.
		/// </summary>
		public void AddMeasurementTab(IDebugWalkLoggerReader logReader)
		{
			TabPage newTab = new TabPage
			{
				Name = "Performance Measurer",
				Text = "Performance Measurement",
			};

			newTab.Controls.Add(new DebuggerPerformanceMeasurer(logReader));
			tabControl1.TabPages.Add(newTab);
		}
		#endregion Performance


		public void RemoveTab(DebugExecutionListener listener)
		{
			var tabData = GetTabDataOrNull(listener);
			if (tabData != null)
			{
				tabControl1.TabPages.Remove(tabData.Tab);
				tabs.Remove(listener.ListenerGuid);
			}

			// Runs even when the listener had no tab, so removing an unknown listener while tabs
			// is empty still closes the pane.
			if (!tabs.Any())
			{
				Close();
			}
		}

		public void RemoveExecution(DebugExecutionListener listener)
		{
			var tabData = GetTabDataOrNull(listener);
			if (tabData == null)
			{
				return;
			}

			// The tab and its entry stay, but GetDebugListenerOrNull now treats this entry as
			// having no execution.
			tabData.Listener = null;
		}

		public void CloseTabs(IList<DebugExecutionListener> tracks)
		{
			foreach (DebugExecutionListener listener in tracks)
			{
				RemoveTab(listener);
			}

			// Also closes the pane when tracks is empty and nothing is open.
			if (!tabs.Any() || tabControl1.TabPages.Count == 0)
			{
				Close();
			}
		}

		public void HideTab(DebugExecutionListener listener)
		{
			var tabData = GetTabDataOrNull(listener);
			if (tabData == null)
			{
				return;
			}

			// The page leaves the control but its TabData stays, so ShowTab can add the same page
			// back.
			tabControl1.TabPages.Remove(tabData.Tab);
			tabData.IsHidden = true;
		}

		public void ShowTab(DebugExecutionListener listener)
		{
			var tabData = GetTabDataOrNull(listener);
			if (tabData == null)
			{
				return;
			}

			// Re-added pages go to the end of the tab strip.
			tabControl1.TabPages.Add(tabData.Tab);
			tabControl1.SelectedTab = tabData.Tab;
			tabData.IsHidden = false;
		}

		public void StartProgress()
		{
			// progressPanel and tabControl1 both fill the pane, so the panel is brought to the
			// front to cover the tabs. The ControlBox stays off until StopProgress.
			ControlBox = false;
			progressPanel.BringToFront();
			progressPanel.Visible = true;
			progressService.ShowProgress();
		}

		public void StopProgress()
		{
			progressService.HideProgress();
			ControlBox = true;
			progressPanel.Visible = false;
		}

		private void FlowDebuggerDockableFormClosing(object sender, FormClosingEventArgs e)
		{
			// Closes started by the application or the system do not notify
			// DebuggerDockableClosing.
			if (e.CloseReason != CloseReason.UserClosing)
			{
				return;
			}

			DebuggerDockableClosing?.Invoke(this, null);
		}

		private TabData GetTabDataOrNull(DebugExecutionListener listener)
		{
			// ListenerGuid is read directly, so a null listener throws here.
			if (tabs.TryGetValue(listener.ListenerGuid, out var tabData))
				return tabData;

			return null;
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
			tabControl1 = new TabControl();
			flowHelpProvider1 = new FlowHelpProvider();
			progressPanel = new Panel();
			label1 = new Label();
			progressPanel.SuspendLayout();
			SuspendLayout();
			// 
			// tabControl1
			// 
			tabControl1.Dock = DockStyle.Fill;
			tabControl1.Location = new Point(0, 0);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(284, 261);
			tabControl1.TabIndex = 0;
			// 
			// progressPanel
			// 
			progressPanel.BackColor = Color.White;
			progressPanel.Controls.Add(label1);
			progressPanel.Dock = DockStyle.Fill;
			progressPanel.Location = new Point(0, 0);
			progressPanel.Name = "progressPanel";
			progressPanel.Size = new Size(284, 261);
			progressPanel.TabIndex = 1;
			progressPanel.Visible = false;
			// 
			// label1
			// 
			label1.Anchor = AnchorStyles.None;
			label1.AutoSize = true;
			label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
			label1.Location = new Point(104, 117);
			label1.Name = "label1";
			label1.Size = new Size(81, 17);
			label1.TabIndex = 0;
			label1.Text = "Please wait...";
			// 
			// FlowDebuggerDockable
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(284, 261);
			Controls.Add(tabControl1);
			Controls.Add(progressPanel);
			Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
			flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/test-bench");
			Name = "FlowDebuggerDockable";
			flowHelpProvider1.SetShowHelp(this, true);
			ShowIcon = false;
			Text = "Test Bench";
			FormClosing += FlowDebuggerDockableFormClosing;
			progressPanel.ResumeLayout(false);
			progressPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
