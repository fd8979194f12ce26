/*
 * Picks a syncer implementation for a given synchronization source.
 */
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAdSyncerFactory
	{
		IAdSyncer GetAdSyncer(SharedSyncSource sharedSyncSource);
	}
}
