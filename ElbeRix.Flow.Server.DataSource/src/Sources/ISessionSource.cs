/*
 * Declares storage of sessions and their sittings, reached through
 * IServerDataSource.SessionSource. Sessions are found by user name or session key; sittings by
 * sitting key, by session key plus device id, by user or by device id. Device tokens are set per
 * sitting or swapped from an old value to a new one. Sittings and sessions are ended one at a time
 * or all together through EndAll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Sessions (one a login) and their sittings (one a device/client), and which sitting is active.
    /// </summary>
    public interface ISessionSource
    {
        void StoreSession(ServerSession session);
        void StoreSitting(ServerSitting sitting);
        ServerSession? GetSessionOrNull(string userName);
        ServerSession? GetSessionOrNull(Guid sessionKey);
        ServerSitting? GetSittingOrNull(Guid sittingKey);
        /// <summary>
        /// Needs both the session key and the device id, since one session can hold sittings on
        /// several devices.
        /// </summary>
        ServerSitting? GetSittingOrNull(Guid sessionKey, string deviceId);
        List<ServerSession> GetSessionsByUser(string userName);
        List<ServerSitting> GetSittingsByUser(string userName);
        List<ServerSitting> GetSittingsByDeviceId(string deviceId);
        void UpdateSittingDeviceToken(Guid sittingKey, string deviceToken);
        /// <summary>
        /// Takes only token values and no sitting key, so the match is made on the old token.
        /// </summary>
        void ReplaceDeviceToken(string oldToken, string newToken);

        /// <summary>Makes the sitting the session's active one; false when the session is unknown.</summary>
        bool TryBecomeActive(Guid sessionKey, Guid sittingKey);
        /// <summary>
        /// Takes the whole session, whereas TryBecomeActive works on keys alone.
        /// </summary>
        void ClearActiveSitting(ServerSession serverSession);
        void EndSitting(ServerSitting sitting);
        void EndSession(ServerSession session);
        void EndAll();
        List<ServerSession> GetSessions();
        List<ServerSitting> GetSittings();
        /// <summary>
        /// The timestamp is set by sitting key alone, without loading the sitting first.
        /// </summary>
        void UpdateSittingTimestamp(Guid sittingKey, DateTime timestamp);
    }
}
