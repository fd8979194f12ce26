/*
 * Carries out requests that reach the studio service by acting on the main form. BringToFront and
 * workflow opening are run on the form's UI thread through BeginInvoke. Opening a workflow first
 * refuses while a Thief session is active. It then looks up the latest version on a pool thread
 * and either opens that version or queues a retry for after the next server content load,
 * optionally starting that refresh.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Windows.Forms;

using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;

using Elberix.Flow.Studio.Common.Communication;

using ElbeRix.Framework.WinForms;

namespace ElbeRix.Flow.Designer.Communication {
	
	public class StudioService : IStudioService {
		private readonly MainForm form;
		private readonly Action onKeepAlive;
		private readonly IAdminSession session;
		public StudioService(IAdminSession session, MainForm form, Action onKeepAlive) {
			this.session = session;
			this.form = form;
			this.onKeepAlive = onKeepAlive;
		}

		public void BringToFront() {
			form.BeginInvoke(new Action(() => {
				if (form.WindowState == FormWindowState.Minimized) {
					form.WindowState = FormWindowState.Normal;
				}
				form.FocusForm();
			}));
		}

		private bool CheckThief() {
			// Shows the error box on the calling thread and tells the caller to abort.
			if (ThiefForm.IsThiefActive) {
				MessageBox.Show("Cannot open worfklow with Thief active. Please take back session or sign in as different user and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			return true;
		}

		private async void OpenWorkflow(SharedFlowServerObjectVersion version, Guid workflowId) {
			if (!CheckThief()) {
				return;
			}

			var name = session.WorkflowAdminSession.GetWorkflowName(workflowId);
			// Only the data fetch runs on the thread pool; ShowWorkflow receives the pending task,
			// so the form can start showing the workflow before its data arrives.
			var resultDataTask = System.Threading.Tasks.Task.Run(() => session.WorkflowAdminSession.GetWorkflowData(version, false));
			await form.ShowWorkflow(new OpenObjectEventArgs(version.ServerObjectIdentifier, version.VersionIdentifier, name, version.VersionNumber, resultDataTask, false));
		}
		public void OpenWorkflow(Guid workflowId, bool forceRefresh) {
			if (!CheckThief()) {
				return;
			}

			var refreshNeeded = false;

			// Action.BeginInvoke runs this lookup on a pool thread, and the completion callback
			// below runs only after it returns, so the callback reads the final value of
			// refreshNeeded.
			new Action(() => {
				SharedFlowServerObjectVersion wfData = session.WorkflowAdminSession.GetLatestVersionOrNull(workflowId);
				
				if (wfData != null) {
					form.BeginInvoke(new Action(() => {
						this.OpenWorkflow(wfData, workflowId);
					}));

					return;
				}

				// handles trouble when shared objects has changed during refresh of editor
				// triggers another Open and Refresh after previous refresh has finished
				form.OnServerContentLoadedEnqueue(() => {
					// If no version exists yet, the open is retried once server content has
					// loaded; if the version is still missing at that point, nothing opens.
					form.BeginInvoke(new Action(() => {
						SharedFlowServerObjectVersion newWfData = session.WorkflowAdminSession.GetLatestVersionOrNull(workflowId);
						if (newWfData != null) {
							this.OpenWorkflow(newWfData, workflowId);
						}
					}));
				});

				refreshNeeded = true;

			}).BeginInvoke(asyncResult => {
				// The non-short-circuit & evaluates both flags and gives the same result as &&: a
				// refresh starts only when the caller asked for one and the version was missing.
				if (forceRefresh & refreshNeeded) {
					form.RefreshServerContentAsync();
				}
			}, this);
		}
		public void HeartBeat() {
			onKeepAlive.Invoke();
		}
	}
}
