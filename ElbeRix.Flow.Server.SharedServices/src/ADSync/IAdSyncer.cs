/*
 * Gives asynchronous directory access for synchronization: it lists groups, reads a group's users
 * with disabled accounts optionally left out, and reports the sync source and whether the
 * configuration is valid.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAdSyncer
	{
		Task<List<SharedActiveDirectoryGroups>> GetDirectoryGroups();

		Task<IEnumerable<AdSyncUserBase>> GetUsers(string groupName, bool excludeDisabledUsers, SharedAdSyncOptions adSyncOptions);

		SharedSyncSource GetSyncSource();

		bool OkConfig();
	}
}
