/*
 * Loads workflows for headless execution: it fetches the serialized form for a version from the
 * workflow service and unpacks it with the supplied packing kit. It lists no workflow headers.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessWorkflowSupplier : IWorkflowSupplier
	{
		private readonly IPackingKit _packingKit;
		private readonly ServerSitting sitting;
		private readonly IWorkflowService workflowService;

		public HeadlessWorkflowSupplier(IPackingKit packingKit, ServerSitting sitting, IWorkflowService workflowService)
		{
			_packingKit = packingKit;
			this.sitting = sitting;
			this.workflowService = workflowService;
		}

		public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => Enumerable.Empty<SharedWorkflowHeader>();

		/// <summary>
		/// Fetching and unpacking are awaited in order, so a failure in either step surfaces as an
		/// exception from this call.
		/// </summary>
		public async ValueTask<Workflow> SupplyWorkflowAsync(Guid version)
		{
			var serializedWorkflow = await workflowService.GetSerializedWorkflow(version);
			return await _packingKit.ReadAndUnpack<Workflow>(serializedWorkflow);
		}
	}
}
