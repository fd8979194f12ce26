/*
 * Declares a directory source that lists group names and yields the users of one group, found by
 * its distinguished name.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAdResourceContext
	{
		IEnumerable<string> GetAllGroups();

		IEnumerable<AdSyncUserBase> GetGroupUsers(string groupDistinguishedName, bool excludeDisabledUsers, SharedAdSyncOptions adSyncOptions);
	}
}
