/*
 * Keeps one process-wide debugging service that tracks at most one test-bench debug session at a
 * time. Initialize must run before Instance is used; it keeps the instance for the same admin
 * session and dock panel and replaces it otherwise. StartNewSession ends any running session,
 * announces the new one, then builds the session and its debugger dockable and shows it as a
 * document. Ending the session, directly or when that dockable closes, stops it, closes the
 * dockable and announces the end.
 */
namespace ElbeRix.Flow.Designer.Debugging {
	using ElbeRix.Flow.Client.Admin;
	using ElbeRix.Flow.Designer.Dockables;
	using ElbeRix.Flow.Designer.Presenter;
	using ElbeRix.Framework;
	using ElbeRix.Framework.Util;
	using System;
	using System.Drawing;
	using System.Threading.Tasks;
	using WeifenLuo.WinFormsUI.Docking;
	using PublishSubscribe.Extension;
	using ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint;
	using System.Collections.Generic;
	using ElbeRix.Flow.Client;
	using ElbeRix.Flow.Designer.Util;

	internal class DebuggingService {
		readonly IAdminSession adminSession;
		readonly DockPanel mainDockPanel;

		DebugSession CurrentDebugSession { get; set; }
		FlowDebuggerDockable CurrentDebuggerDockable { get; set; }

		internal static DebuggingService Instance { get; private set; }

		DebuggingService(IAdminSession adminSession, DockPanel mainDockPanel) {
			this.adminSession = adminSession;
			this.mainDockPanel = mainDockPanel;
		}

		internal static DebuggingService Initialize(IAdminSession adminSession, DockPanel mainDockPanel) {
			if (Instance == null) {
				Instance = new DebuggingService(adminSession, mainDockPanel);
			}

			// Replacing the instance mid-session would leave the running session and its dockable
			// unreachable through Instance, so that case throws instead.
			if (Instance.adminSession != adminSession ||
				Instance.mainDockPanel != mainDockPanel) {
				if (Instance.CurrentDebugSession != null) {
					throw new ProgrammerSanityException("Cannot init new instance while debug session in progress");
				}
				Instance = new DebuggingService(adminSession, mainDockPanel);
			}

			return Instance;
		}

		internal async Task<DebugSession> StartNewSession(Guid rootWorkflowIdentifier, WorkflowDocumentPresenter presenter,
			FlowCanvasDockable tab, bool impersonate, HashSet<string> pinnedDebugVariables) {

			EndCurrentSession(false);

			await this.PublishAsync(new PubSubTestBenchSessionStarted(tab.Key));

			// The theme colour is fetched on the thread pool, and an empty or missing result falls
			// back to the fixed default hex before ColorTranslator parses it.
			Color rootThemeColor = ColorTranslator.FromHtml(await Task.Run(async () => {
				string rootThemeHex = (await presenter.GetWorkflowThemeColor(rootWorkflowIdentifier)).IfNullOrEmpty("#dfdfdf");

				return rootThemeHex;
			}));

			var debugDockable = new FlowDebuggerDockable();
			var session = new DebugSession(adminSession, rootThemeColor, mainDockPanel, debugDockable, tab, impersonate, pinnedDebugVariables);
			// Only one session is tracked; any previous session and tab were ended at the start.
			CurrentDebugSession = session;
			CurrentDebuggerDockable = debugDockable;
			debugDockable.Show(tab.DockPanel);
			debugDockable.Text = "Test Bench: " + tab.WorkflowEditor.FileName;
			debugDockable.DockState = DockState.Document;
			debugDockable.DebuggerDockableClosing += OnDebuggerDockableClosing;
			return session;
		}

		void OnDebuggerDockableClosing(object sender, StopDebugEventArgs eventArgs) {
			EndCurrentSession(false);
		}

		internal void EndCurrentSession(bool closeWindow) {
			if (CurrentDebugSession == null) {
				return;
			}

			CurrentDebugSession.StopAll(closeWindow);
			// Cleared before Close so that, if closing raises DebuggerDockableClosing, the
			// handler's call back into this method returns at the null check instead of stopping
			// twice.
			CurrentDebugSession = null;
			CurrentDebuggerDockable.Close();

			this.PublishAsync(new PubSubTestBenchSessionEnded()); //Testbench breakpoint
		}

		internal bool IsActiveSession() {
			return CurrentDebugSession != null;
		}

		internal bool CheckActiveSession(FlowCanvasDockable canvas) {
			if (CurrentDebugSession == null) {
				return false;
			}

			return CurrentDebugSession.CheckActiveEditor(canvas);
		}
	}
}
