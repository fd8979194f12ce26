using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using ElbeRix.Controls.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping {
	public class WorkflowConnectorsMappingForm : ConnectorsMappingForm {
		protected IEnumerable<MachineTaskItem> MachineTasks { get; set; }

		protected IConnectorProvider ConnectorProvider { get; set; }

		protected WorkflowModelControl WorkflowEditor { get; set; }

		protected IWorkflowAdminSession WorkflowAdminSession { get; set; }

		protected IBasicAdminSession BasicAdminSession { get; set; }

		/// <summary>
		/// Bind the form to the current tasks
		/// </summary>
		public async Task Bind(IEnumerable<MachineTaskItem> machineTasks, IConnectorProvider connectorProvider,
				IWorkflowAdminSession workflowAdminSession, IBasicAdminSession basicAdminSession) {
			// Set stuff
			MachineTasks = machineTasks;
			ConnectorProvider = connectorProvider;
			WorkflowAdminSession = workflowAdminSession;
			BasicAdminSession = basicAdminSession;

			// Update mappings stuff
			try {
				// Any failure while building the rows is swallowed, so the form can open with an
				// empty or partial list of mappings.
				await UpdateMappingsView().ConfigureAwait(true);
			} catch {
			}
		}

		/// <summary>
		/// Apply the mappings
		/// </summary>
		public Dictionary<string, string> ApplyMappings() {
			var renameResult = new Dictionary<string, string>();
			// Sanity check
			if(!AllMappingsOk) {
				// ApplyMappings requires every row to be in an acceptable state; callers must
				// check AllMappingsOk first.
				throw new InvalidOperationException("All mappings are not in an acceptable state");
			}

			// Get all existing connector steps
			var machineStepsByOriginalConnector = new Dictionary<string, IEnumerable<MachineStepConfiguration>>();
			// Steps are grouped before the run starts because renaming later changes
			// ConnectorInstanceName. Add throws if two rows share a source name.
			foreach(ConnectorMappingControl mappingControl in mappingLayoutPanel.Controls.Cast<ConnectorMappingControl>()) {
				// Each group is read here, before any step in it is renamed.
				machineStepsByOriginalConnector.Add(mappingControl.FromConnectorInstanceName, MachineTasks.Where(t => t.Configuration != null)
					.Select(t => t.Configuration).Where(c => c.ConnectorInstanceName == mappingControl.FromConnectorInstanceName).ToList());
			}

			// Go
			var progressForm = new OperationProgressInfoForm {
				Icon = ActiveForm?.Icon
			};
			// The rename result is filled inside this task and returned afterwards, so callers
			// rely on RunTask finishing before it returns.
			progressForm.RunTask(async () => {
				// Set progress max
				progressForm.MaximumProgess = MachineTasks.Count();
				// Go through mappings
				var csCache = new Dictionary<Guid, SharedConnectorService>();
				foreach(ConnectorMappingControl mappingControl in mappingLayoutPanel.Controls.Cast<ConnectorMappingControl>()) {
					// The group was read up front, so renaming a step inside the loop does not
					// change its contents.
					var machineStepConfigurations = machineStepsByOriginalConnector[mappingControl.FromConnectorInstanceName];
					foreach(MachineStepConfiguration config in machineStepConfigurations) {
						// Update the progress
						progressForm.IncreaseProgress(1);

						// Check whether we need to migrate the connector
						if (mappingControl.SelectedTargetConnector.ConnectorId.HasValue) {
							// Rows whose target has no connector id skip the server migration and
							// only get renamed below.
							progressForm.AddLog(OperationProgressSourceLevels.Information,
								$"Migrating task from '{mappingControl.FromConnectorInstanceName}' to {mappingControl.SelectedTargetConnector.Name}");

							// Call the migration function on the server
							var migrationResponse = await WorkflowAdminSession.MigrateConnectorTaskAsync(
								mappingControl.SelectedTargetConnector.ConnectorId.Value,
								config.CommandElement.Descendants().First().ToString(),
								config.ConnectorServiceVersion ?? "legacy").ConfigureAwait(false);

							// Check whether the migration failed
							if (migrationResponse.MigrationFailed) {
								// A failed step keeps its old settings and is not renamed. The run
								// continues with the remaining steps.
								progressForm.AddLog(OperationProgressSourceLevels.Error, migrationResponse.ErrorMessage);
								// Tell the progress form that an operation has failed
								progressForm.HasOperationFailed = true;
								continue;
							}
							// No error, so set new values and continue
							config.ConnectorId = mappingControl.SelectedTargetConnector.ConnectorId;
							// Each connector service is fetched once per run, keyed by its id, and
							// reused for every step mapped to it.
							if (!csCache.ContainsKey(mappingControl.SelectedTargetConnector.ConnectorService.Value)) {
								csCache.Add(mappingControl.SelectedTargetConnector.ConnectorService.Value,
									await BasicAdminSession.GetConnectorService(mappingControl.SelectedTargetConnector.ConnectorService.Value));
							}
							config.ConnectorServiceVersion = csCache[mappingControl.SelectedTargetConnector.ConnectorService.Value].Version;
							config.ConnectorTypeName = mappingControl.SelectedTargetConnector.Species;
							// The old command is replaced only after the server returns migrated
							// settings, so a failure leaves it intact.
							config.CommandElement.Descendants().First().Remove();
							config.CommandElement.Add(System.Xml.Linq.XElement.Parse(migrationResponse.MigratedTaskConfig));
						}

						// Set new name
						if (ConnectorProvider is ElbeRix.Flow.Client.Admin.Providers.ApplicationPackageSessionConnectorProvider) {
							// Set the rename result so it can be picked up elsewhere
							renameResult[config.ConnectorInstanceName] = mappingControl.SelectedTargetConnector.NewConnectorName;
							// Application package providers use NewConnectorName; other providers
							// use the target's Name.
							config.ConnectorInstanceName = mappingControl.SelectedTargetConnector.NewConnectorName;
							config.ConnectorId = mappingControl.SelectedTargetConnector.ConnectorId;
						} else {
							// Set the rename result so it can be picked up elsewhere
							renameResult[config.ConnectorInstanceName] = mappingControl.SelectedTargetConnector.Name;
							config.ConnectorInstanceName = mappingControl.SelectedTargetConnector.Name;
							config.ConnectorId = mappingControl.SelectedTargetConnector.ConnectorId;
						}
					}
				}

				// Nothing of interest
				return null;
			}, null, null, true, true);

			return renameResult;
		}

		/// <summary>
		/// Rows are rebuilt from scratch: one per distinct connector instance name, taking the
		/// first task's values for that name.
		/// </summary>
		protected virtual async Task UpdateMappingsView() {
			// Clear out the existing panel
			mappingLayoutPanel.Controls.Clear();
			// Get the task configurations
			var taskConfigurations = MachineTasks.Where(t => t.Configuration?.ConnectorInstanceName != null)
				.Select(t => new {
					InstanceName = t.Configuration.ConnectorInstanceName,
					TypeName = t.Configuration.ConnectorTypeName,
					ConnectorId = t.Configuration.ConnectorId,
					t.Configuration.ConnectorServiceVersion
				}).Distinct(c => c.InstanceName);

			foreach(var c in taskConfigurations) {
				var mappingControl = new ConnectorMappingControl();
				// Bind is awaited before the control is added, so rows appear in task order once
				// loaded.
				await mappingControl.Bind(c.ConnectorId, c.InstanceName, c.TypeName, c.ConnectorServiceVersion, ConnectorProvider, BasicAdminSession).ConfigureAwait(true);
				mappingLayoutPanel.Controls.Add(mappingControl);
				mappingLayoutPanel.SetFlowBreak(mappingControl, true);

				// Attach to changes
				mappingControl.MappingChanged += (a, b) => UpdateButtonEnabledness();
			}

			// Enable/disable the buttons
			UpdateButtonEnabledness();
		}
	}
}
