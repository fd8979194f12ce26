/*
 * Creates, restores and ends users' sessions and their per-device sittings in the session source.
 * Each user name has one session, found or created under a static lock, and each login from a
 * device adds a sitting to it. Depending on the user type and client type, AuthenticateService
 * decides whether an earlier sitting with the same device id is ended first and whether the new
 * sitting tries to become the session's active one. Logout ends the sitting and clears the help
 * requests and suitcase storage keyed by it.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Server.SharedServices.Suitcases;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class SessionService : ISessionService
    {
        /// <summary>
        /// Static, so all instances serialize the find-or-create of a session by user name.
        /// </summary>
        private static readonly object LockThis = new object();
        private readonly ISessionSource _sessionSource;
        private readonly IHelpRequestSource _requestSource;
        private readonly IUserService _userService;
        private readonly SuitcaseStorageManager _suitcaseStorageManager;
        private readonly ISystemEventService _systemEventService;

        public SessionService(ISessionSource sessionSource, IHelpRequestSource requestSource, ISystemEventService systemEventService, IUserService userService, SuitcaseStorageManager suitcaseStorageManager)
        {
            _sessionSource = sessionSource;
            _requestSource = requestSource;
            _userService = userService;
            _suitcaseStorageManager = suitcaseStorageManager;
            _systemEventService = systemEventService;
        }

        /// <summary>
        /// The session and sitting are not passed to the session source here, and the device id is
        /// always "machine".
        /// </summary>
        public ServerSitting CreateTransientSitting(ServerUser user)
        {
            var session = ServerSession.Create(user.Login);
            return ServerSitting.Create(session, "machine", SharedClientType.Transient);
        }

        /// <summary>
        /// An unknown sitting key throws with the translated invalid-sitting message.
        /// </summary>
        public ServerSitting RestoreSittingOrThrow(Guid sittingKey)
        {
            var sitting = _sessionSource.GetSittingOrNull(sittingKey);
            if (sitting != null)
            {
                return sitting;
            }

            throw new Exception(new Translations().GetInvalidSitting());
        }

        /// <summary>
        /// The session comes first, so a repeat login reuses it. An older sitting on the same
        /// device is ended before the new one is stored.
        /// </summary>
        public ServerSitting CreateSittingAndSessionIfNeeded(string userName, string deviceId, SharedClientType os)
        {
            var session = GetOrCreateSession(userName);
            var user = _userService.Get(userName);

            if (!AuthenticateService.AllowUseMultipleDeviceWithTheSameId(user.Type, os))
            {
                RemoveSitting(session.SessionKey, deviceId);
            }

            var sitting = CreateSitting(session, deviceId, os);

            if (AuthenticateService.RequiredActiveSitting(user.Type, os))
            {
                // The result is ignored, so the new sitting is returned even when it did not
                // become active.
                _sessionSource.TryBecomeActive(session.SessionKey, sitting.SittingKey);
            }

            return sitting;
        }

        /// <summary>
        /// False when the sitting is unknown or the source refuses to make it active.
        /// </summary>
        public bool TryTakeSession(Guid sessionKey, Guid sittingKey)
        {
            var sitting = _sessionSource.GetSittingOrNull(sittingKey);
            return sitting != null && _sessionSource.TryBecomeActive(sessionKey, sitting.SittingKey);
        }

        /// <summary>
        /// An unknown sitting or session ends the call silently.
        /// </summary>
        public async ValueTask LogOut(Guid sittingKey)
        {
            var sitting = _sessionSource.GetSittingOrNull(sittingKey);
            if (sitting?.Session == null)
            {
                return;
            }

            var session = _sessionSource.GetSessionOrNull(sitting.Session.SessionKey);
            if (session == null)
            {
                return;
            }

            // The session's active sitting is cleared only when it is this sitting; other active
            // sittings stay.
            if (session.ActiveSittingKey == sittingKey)
            {
                _sessionSource.ClearActiveSitting(sitting.Session);
            }

            _sessionSource.EndSitting(sitting);
            // Only the help requests asked for from this sitting are deleted.
            _requestSource.DeleteHelpRequestsForSitting(sitting.SittingKey);
            // The logout event is logged only after the suitcase storage for this sitting has been
            // cleared.
            await _suitcaseStorageManager.Clear(sitting.SittingKey);
            _systemEventService.LogUserActionEvent(SystemEventService.UserLoggedOut, session.Login);
        }

        public void LogOutEveryone()
        {
            _sessionSource.EndAll();
        }

        public void UpdateSittingDeviceToken(Guid sittingKey, string deviceToken)
        {
            _sessionSource.UpdateSittingDeviceToken(sittingKey, deviceToken);
        }

        public void ReplaceDeviceToken(string oldToken, string newToken)
        {
            _sessionSource.ReplaceDeviceToken(oldToken, newToken);
        }

        /// <summary>
        /// Null when the user has no session, or when its active sitting key finds no sitting.
        /// </summary>
        public ServerSitting GetActiveByUserOrNull(string userName)
        {
            var session = _sessionSource.GetSessionOrNull(userName);
            return session != null ? _sessionSource.GetSittingOrNull(session.ActiveSittingKey) : null;
        }
        
        [Obsolete]
        public ServerSitting GetActiveBySessionKeyOrNull(Guid sessionKey)
        {
            var session = _sessionSource.GetSessionOrNull(sessionKey);
            return session != null ? _sessionSource.GetSittingOrNull(session.ActiveSittingKey) : null;
        }

        /// <summary>
        /// The lookup and the store happen under the lock, so two concurrent first logins do not
        /// store two sessions for one user.
        /// </summary>
        private ServerSession GetOrCreateSession(string userName)
        {
            lock (LockThis)
            {
                var session = _sessionSource.GetSessionOrNull(userName);
                if (session != null)
                {
                    return session;
                }

                session = ServerSession.Create(userName);
                _sessionSource.StoreSession(session);
                return session;
            }
        }

        /// <summary>
        /// Ends only the sitting matching both the session and the device id; nothing is done when
        /// none exists.
        /// </summary>
        private void RemoveSitting(Guid sessionKey, string deviceId)
        {
            var sitting = _sessionSource.GetSittingOrNull(sessionKey, deviceId);
            if (sitting == null)
            {
                return;
            }

            _sessionSource.EndSitting(sitting);
        }

        private ServerSitting CreateSitting(ServerSession session, string deviceId, SharedClientType os)
        {
            var sitting = ServerSitting.Create(session, deviceId, os);
            _sessionSource.StoreSitting(sitting);
            return sitting;
        }

        /// <summary>
        /// Ends every sitting registered with this device id, whatever session it belongs to.
        /// </summary>
        public void RemoveAllSittingsOnDevice(string deviceId)
        {
            var deviceSittings = _sessionSource.GetSittingsByDeviceId(deviceId);
            foreach (var sitting in deviceSittings)
            {
                _sessionSource.EndSitting(sitting);
            }
        }
    }
}
