/*
 * Wraps a directory search below a given root entry that lists the users of one group, optionally
 * skipping disabled users.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.Scripting;
using System.Collections.Generic;
using System.DirectoryServices;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IDirectorySearcherWrapper
	{
		IEnumerable<AdSyncUserBase> FilterUsersOnGroup(DirectoryEntry searchRoot, string groupDistinguishedName, bool excludeDisabledUsers, SharedAdSyncOptions syncOptions);
	}
}
