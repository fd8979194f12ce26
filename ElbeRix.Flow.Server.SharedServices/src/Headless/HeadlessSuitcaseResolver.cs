/*
 * Reports that no suitcase can be resolved: CanResolve returns false for every identity, and
 * ResolveSuitcase throws NotSupportedException.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessSuitcaseResolver : ISuitcaseResolver
	{
		public ValueTask<Trinket> ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer) => throw new NotSupportedException("Headless workflows cannot use suitcases.");

		public bool CanResolve(Guid suitcaseIdentity) => false;
	}
}
