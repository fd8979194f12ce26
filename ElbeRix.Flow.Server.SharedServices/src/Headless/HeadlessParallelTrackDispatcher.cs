/*
 * Rejects parallel-track operations for headless flows: both the status query and the track join
 * throw ProgrammerSanityException as soon as they are called, instead of returning a task.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessParallelTrackDispatcher : IParallelTrackDispatcher
	{
		public Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey) => throw new ProgrammerSanityException("Parallel tracks not supported in headless flows.");

		public Task<IMaybe<ITrinketSpace>> TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity) => throw new ProgrammerSanityException("Parallel tracks not supported in headless flows.");
	}
}
