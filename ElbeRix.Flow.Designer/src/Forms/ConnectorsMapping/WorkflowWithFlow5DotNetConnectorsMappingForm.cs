/*
 * Fills the mapping panel for workflows that contain Flow 5 dotnet tasks. Inside a progress dialog
 * it asks each wrapper connector assembly's metadata service for its root API nodes. It then adds
 * one mapping row per distinct connector instance name and gives every row the collected metadata.
 * While loaded, the form is registered with the session handler, which supplies and clears the
 * admin session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Controls.Forms;
using ElbeRix.Flow.Designer.Controls;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping {
	public class WorkflowWithFlow5DotNetConnectorsMappingForm : WorkflowConnectorsMappingForm, ISessionDependentObject {
		/// <summary>
		/// Set by ProvideSession and cleared by SessionEnded; the metadata calls below use the
		/// session passed to Bind instead.
		/// </summary>
		private IAdminSession _adminSession;

		protected override Task UpdateMappingsView() {
			// Clear out the existing panel
			mappingLayoutPanel.Controls.Clear();
			// Get the task configurations
			var taskConfigurations = MachineTasks.Where(t => t.Configuration?.ConnectorInstanceName != null)
				.Select(t => new {
					InstanceName = t.Configuration.ConnectorInstanceName,
					TypeName = t.Configuration.ConnectorTypeName,
					t.Configuration
				}).Distinct(c => c.InstanceName);

			// Keyed by wrapper assembly name; Add throws on a repeated key, so the per-assembly
			// Distinct below matters.
			var wrappedConnectorsMetadata = new Dictionary<string, IList<ApiTreeNode>>();

			var progressForm = new OperationProgressInfoForm {
				Icon = ActiveForm?.Icon
			};
			progressForm.Run(() => {
				progressForm.AutoIncreaseProgress(100, 50);
				// Only wrapper configurations are queried, one per assembly, so instances sharing
				// an assembly need just one metadata call.
				var wrappedConnectors = ConnectorProvider.Configurations.Where(c => c.Type == "ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper").Distinct(c => c.AssemblyName);
				foreach (SharedDesignerConnector designerConnector in wrappedConnectors) {
					var connector = ConnectorProvider.GetConnectorByInstanceName(designerConnector.Name) as ApiConnectorBase;
					// A wrapper that the provider cannot supply as an ApiConnectorBase stops the
					// whole lookup.
					if (connector == null) {
						throw new Exception("Could not create connector " + designerConnector.Name);
					}

					progressForm.AddLog(OperationProgressSourceLevels.Information, $"Mapping Flow 5 dotnet connector '{designerConnector.Name}'");
					// The session given to Bind, as the base form's rows use it: the factory binds
					// before the form is shown and registered.
					var metadataClient = new ApiConnectorServiceFactory(WorkflowAdminSession.FlowSession).GetMetadataService(connector);
					var request = new GetRootNodesRequest {
						Configuration = new Dictionary<string, string>(),
						ConnectorName = designerConnector.Name,
						NonCachedDataRequired = true
					};
					var getRootNodesResult = metadataClient.Call(service => service.GetRootNodes(request));
					wrappedConnectorsMetadata.Add(designerConnector.AssemblyName, getRootNodesResult.ApiTreeNodes);
				}

				return null;
			}, null, null, true, true);

			foreach (var c in taskConfigurations) {
				var mappingControl = new ConnectorMappingWithFlow5DotNetControl();
				// Unlike the base form's rows, this Bind is not awaited, and each row gets the
				// same shared metadata dictionary.
				mappingControl.Bind(c.InstanceName, c.TypeName, ConnectorProvider, c.Configuration, wrappedConnectorsMetadata);
				mappingLayoutPanel.Controls.Add(mappingControl);
				mappingLayoutPanel.SetFlowBreak(mappingControl, true);

				// Attach to changes
				mappingControl.MappingChanged += (a, b) => UpdateButtonEnabledness();
			}

			// Enable/disable the buttons
			UpdateButtonEnabledness();

			// Nothing here is awaited, so an already completed task is returned.
			return Task.CompletedTask;
		}

		public void ProvideSession(IAdminSession adminSession) {
			_adminSession = adminSession;
		}

		public void SessionEnded(bool hard) {
			_adminSession = null;
		}

		/// <summary>
		/// Always returns true, so this form never holds back the session handler from unloading.
		/// </summary>
		public bool TryUnloadSessionDependencies() {
			return true;
		}

		protected override void OnLoad(EventArgs e) {
			// Registration before base.OnLoad lets the session arrive before the form loads.
			SessionHandler.Current.RegisterSessionDependentObject(this);
			base.OnLoad(e);
		}

		/// <summary>
		/// Pairs with the registration in OnLoad, so the handler does not keep the closed form
		/// registered.
		/// </summary>
		protected override void OnClosed(EventArgs e) {
			SessionHandler.Current.UnregisterSessionDependentObject(this);
			base.OnClosed(e);
		}
	}
}
