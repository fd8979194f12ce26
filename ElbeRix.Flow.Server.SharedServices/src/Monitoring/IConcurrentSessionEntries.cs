using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.Monitoring
{
    /// <summary>
    /// Tracks concurrent sessions and checks them against the session limit.
    /// </summary>
    public interface IConcurrentSessionEntries
	{
		/// <summary>
		/// Gets a value indicating whether <see cref="IConcurrentSessionEntries"/> [concurrent session limit reached].
		/// </summary>
		/// <param name="sessionKey">Session key</param>
		/// <param name="user">User</param>
		/// <returns>Returns true if concurrent session limit has been reached</returns>
		/// <exception cref="ArgumentNullException">If the defined login or session key is equal to NULL</exception>		
		bool IsConcurrentSessionLimitReached(Guid sessionKey, string user);

		/// <summary>
		/// Gets the concurrent session entries.
		/// </summary>
		/// <returns></returns>
		List<SharedConcurrentSession> GetConcurrentSessionEntries();
	}
}
