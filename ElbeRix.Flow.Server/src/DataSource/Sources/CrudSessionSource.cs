/*
 * Keeps login sessions and their sittings as documents: sessions are owned by the upper-cased
 * login and sittings by their session key. Each sitting read passes through Attach, which swaps in
 * the session as currently stored, so the active sitting key seen on a sitting is the stored one
 * rather than the copy saved with it. Changes to a session's active sitting run under one lock.
 * Ending a session removes its sittings before the session, and ending a sitting clears the active
 * key when it pointed at that sitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Sessions keyed by session key and owned by the upper-cased login; sittings keyed by sitting key
    /// and owned by their session key. A sitting is stored with its session, and read back with the
    /// session as currently stored.
    /// </summary>
    public class CrudSessionSource : ISessionSource
    {
        private const string Session = "Session", Sitting = "Sitting";
        private readonly DocumentStore _store;
        /// <summary>
        /// Serialises the read-then-write of ActiveSittingKey within this instance, so two callers
        /// do not interleave their updates.
        /// </summary>
        private readonly object _activeLock = new object();

        public CrudSessionSource(DocumentStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Upper-casing makes login lookups ignore case, and a null login becomes the empty key.
        /// </summary>
        private static string Key(string login) => (login ?? "").ToUpperInvariant();

        public void StoreSession(ServerSession session) => _store.Put(Session, session.SessionKey.ToString(), session, Key(session.Login));

        public void StoreSitting(ServerSitting sitting)
        {
            // The session is written only when none is stored under its key, so storing a sitting
            // never overwrites a stored session with the sitting's copy.
            if (GetSessionOrNull(sitting.Session.SessionKey) == null)
                StoreSession(sitting.Session);
            _store.Put(Sitting, sitting.SittingKey.ToString(), sitting, sitting.Session.SessionKey.ToString());
        }

        /// <summary>Gives the sitting the session as stored now (the active sitting may have changed).</summary>
        private ServerSitting? Attach(ServerSitting? sitting)
        {
            // When the session is gone from the store, the sitting keeps the copy it was saved
            // with.
            if (sitting?.Session != null && GetSessionOrNull(sitting.Session.SessionKey) is ServerSession session)
                sitting.Session = session;
            return sitting;
        }

        /// <summary>
        /// Takes the last of the sessions the store returns for that login.
        /// </summary>
        public ServerSession? GetSessionOrNull(string userName)
            => _store.ByOwner<ServerSession>(Session, Key(userName)).LastOrDefault();

        public ServerSession? GetSessionOrNull(Guid sessionKey) => _store.Get<ServerSession>(Session, sessionKey.ToString());

        public ServerSitting? GetSittingOrNull(Guid sittingKey) => Attach(_store.Get<ServerSitting>(Sitting, sittingKey.ToString()));

        /// <summary>
        /// Device ids compare exactly, case included.
        /// </summary>
        public ServerSitting? GetSittingOrNull(Guid sessionKey, string deviceId)
            => Attach(_store.ByOwner<ServerSitting>(Sitting, sessionKey.ToString()).FirstOrDefault(s => s.DeviceId == deviceId));

        public List<ServerSession> GetSessionsByUser(string userName) => _store.ByOwner<ServerSession>(Session, Key(userName));

        public List<ServerSitting> GetSittingsByUser(string userName)
            => GetSessionsByUser(userName).SelectMany(s => _store.ByOwner<ServerSitting>(Sitting, s.SessionKey.ToString()).Select(Attach)).ToList()!;

        public List<ServerSitting> GetSittingsByDeviceId(string deviceId) => GetSittings().Where(s => s.DeviceId == deviceId).ToList();

        public void UpdateSittingDeviceToken(Guid sittingKey, string deviceToken)
        {
            if (GetSittingOrNull(sittingKey) is ServerSitting sitting)
            {
                sitting.DeviceToken = deviceToken;
                StoreSitting(sitting);
            }
        }

        public void ReplaceDeviceToken(string oldToken, string newToken)
        {
            foreach (var sitting in GetSittings().Where(s => s.DeviceToken == oldToken))
            {
                sitting.DeviceToken = newToken;
                StoreSitting(sitting);
            }
        }

        /// <summary>
        /// Returns false only when the session is not stored; any earlier active sitting is
        /// replaced without a check.
        /// </summary>
        public bool TryBecomeActive(Guid sessionKey, Guid sittingKey)
        {
            lock (_activeLock)
            {
                var session = GetSessionOrNull(sessionKey);
                if (session == null)
                    return false;
                session.ActiveSittingKey = sittingKey;
                StoreSession(session);
                return true;
            }
        }

        public void ClearActiveSitting(ServerSession serverSession)
        {
            lock (_activeLock)
            {
                if (GetSessionOrNull(serverSession.SessionKey) is ServerSession session)
                {
                    session.ActiveSittingKey = Guid.Empty;
                    StoreSession(session);
                }
            }
        }

        /// <summary>
        /// The sitting is deleted first; the session's active key is cleared only when it points at
        /// this sitting.
        /// </summary>
        public void EndSitting(ServerSitting sitting)
        {
            _store.Delete(Sitting, sitting.SittingKey.ToString());
            if (GetSessionOrNull(sitting.Session.SessionKey) is ServerSession session && session.ActiveSittingKey == sitting.SittingKey)
                ClearActiveSitting(session);
        }

        public void EndSession(ServerSession session)
        {
            // The sittings are removed by owner before the session itself.
            _store.DeleteByOwner(Sitting, session.SessionKey.ToString());
            _store.Delete(Session, session.SessionKey.ToString());
        }

        public void EndAll()
        {
            // Removes every sitting and every session of all users.
            _store.DeleteKind(Sitting);
            _store.DeleteKind(Session);
        }

        public List<ServerSession> GetSessions() => _store.All<ServerSession>(Session);

        public List<ServerSitting> GetSittings() => _store.All<ServerSitting>(Sitting).Select(Attach).ToList()!;

        public void UpdateSittingTimestamp(Guid sittingKey, DateTime timestamp)
        {
            if (GetSittingOrNull(sittingKey) is ServerSitting sitting)
            {
                sitting.TimestampUtc = timestamp;
                StoreSitting(sitting);
            }
        }
    }
}
