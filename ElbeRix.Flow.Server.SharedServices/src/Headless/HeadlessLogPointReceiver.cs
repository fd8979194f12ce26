/*
 * Forwards workflow log points to the event registration service and treats end-of-workflow
 * notifications as no-ops.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessLogPointReceiver : IEventReceiver
	{
		private IEventRegistrerService EventRegistrerService { get; }

		public HeadlessLogPointReceiver(IEventRegistrerService eventRegistrerService)
		{
			EventRegistrerService = eventRegistrerService;
		}

		public Task RegisterLogPoint(Guid executionIdentifier, Guid workflowIdentifier, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane)
		{
			// Only the name, the local server time and an array of the variables are recorded.
			// ToArray fixes the values at this moment and throws if variables is null.
			EventRegistrerService.RegisterEvent_LogPoint(new SharedLogPoint
			{
				Name = name,
				TimeStamp = DateTime.Now,
				Data = variables.ToArray()
			});

			return Task.CompletedTask;
		}

		/// <summary>
		/// Completes immediately without recording anything.
		/// </summary>
		public Task RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string login, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity) => Task.CompletedTask;
	}
}
