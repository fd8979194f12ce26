/*
 * Accepts workflow checkpoint reports and discards them, completing each report immediately so
 * headless runs record no checkpoints.
 */
using ElbeRix.Flow.Engine.Context;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessCheckpointTracker : ICheckpointTracker
	{
		public Task ReportCheckpoint(Guid workflowIdentity, string title, string detailText) => Task.CompletedTask;
	}
}
