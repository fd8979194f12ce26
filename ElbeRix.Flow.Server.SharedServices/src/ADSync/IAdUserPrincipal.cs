/*
 * Converts a directory user principal into the synchronization user model.
 */
using ElbeRix.Flow.Server.Scripting;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAdUserPrincipal
	{
		AdSyncUserBase ToAdSyncUser();
	}
}
