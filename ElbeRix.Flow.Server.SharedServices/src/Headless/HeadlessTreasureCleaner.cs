/*
 * Treats treasure cleanup as a no-op: Comb returns a completed task without touching the given
 * treasures.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	public class HeadlessTreasureCleaner : ITreasureCleaner
	{
		public Task Comb(Guid executionId, Guid? processId, IEnumerable<Treasure> treasures) => Task.CompletedTask;
	}
}
