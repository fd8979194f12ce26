/*
 * Chooses the connector mapping form for a set of machine tasks and binds it, so the mapping rows
 * are filled before the caller gets the form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.Forms.ConnectorsMapping {
	public class ConnectorsMappingFormFactory {

		public static async Task<WorkflowConnectorsMappingForm> GetWorkflowConnectorsMappingForm(List<MachineTaskItem> machineTasks,
				IConnectorProvider connectorProvider, IWorkflowAdminSession workflowAdminSession, IBasicAdminSession basicAdminSession) {
			// A single task whose connector type is "dotnet" is enough to pick the Flow 5 variant
			// for every row.
			var form = machineTasks.Any(t => t.Configuration.ConnectorTypeName == "dotnet")
				? new WorkflowWithFlow5DotNetConnectorsMappingForm()
                : new WorkflowConnectorsMappingForm();
			await form.Bind(machineTasks, connectorProvider, workflowAdminSession, basicAdminSession).ConfigureAwait(true);

			return form;
		}
	}
}
