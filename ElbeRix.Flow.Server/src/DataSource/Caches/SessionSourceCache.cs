/*
 * Puts an in-memory cache in front of another ISessionSource. Writes go to the wrapped source
 * first and are then folded into the cache by the private Cache method. Single-item reads try the
 * cache and, on a miss, load from the source and cache the result. The CacheManager entries are
 * keyed only by session key, so two concurrent maps translate a login or a sitting key into that
 * session key. List queries bypass the cache entirely, and Reset clears all three stores.
 */
using CacheManager.Core;
using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using ElbeRix.Flow.Server.DataSource.Caches.Models;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Caches;

public class SessionSourceCache : ISessionSource
{
    private readonly ISessionSource _sessionsSource;
    /// <summary>
    /// There is one entry per session, keyed by the session key's string form, holding its login,
    /// active sitting and known sittings.
    /// </summary>
    private readonly ICacheManager<CachedSessionDto> _cachedSessions;

    /// <summary>
    /// A login maps to the session key cached most recently for it, so only one session per login
    /// is reachable here even when the source holds several.
    /// </summary>
    private readonly ConcurrentDictionary<string, Guid> _loginToSessionKeyCache = new();
    /// <summary>
    /// Lets GetSittingOrNull(Guid) find the session entry that owns a sitting.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Guid> _sittingToSessionKeyCache = new();

    public SessionSourceCache(ICacheSettings cacheSettings, ISessionSource sessionSource)
    {
        _sessionsSource = sessionSource;

        _cachedSessions = new CacheManagerFactory<CachedSessionDto>(cacheSettings).Create();
    }

    public void StoreSession(ServerSession session)
    {
        _sessionsSource.StoreSession(session);
        // Actually.No means no override, so the cached active sitting is taken from the session
        // object itself.
        Cache(new Either<ServerSession, ServerSitting>(session), Actually.No<Guid>());
    }

    public void StoreSitting(ServerSitting sitting)
    {
        _sessionsSource.StoreSitting(sitting);
        Cache(new Either<ServerSession, ServerSitting>(sitting), Actually.No<Guid>());
    }

    public ServerSession? GetSessionOrNull(string userName)
    {
        // The cache is missed when the login is unmapped or its mapped entry is no longer in the
        // CacheManager store. Either way the session is reloaded and re-cached.
        if(!_loginToSessionKeyCache.TryGetValue(userName, out var sessionKey) ||
            _cachedSessions.Get(sessionKey.ToString()) == null)
        {
            var session = _sessionsSource.GetSessionOrNull(userName);

            if(session == null)
                return null;

            Cache(new Either<ServerSession, ServerSitting>(session), Actually.No<Guid>());
            return session;
        }

        // The entry is fetched a second time, and the null-conditional returns null if it
        // disappeared after the check above.
        return _cachedSessions.Get(sessionKey.ToString())?.GetServerSession();
    }

    public ServerSession? GetSessionOrNull(Guid sessionKey)
    {
        if(_cachedSessions.Get(sessionKey.ToString()) == null)
        {
            var session = _sessionsSource.GetSessionOrNull(sessionKey);

            if(session == null)
                return null;

            Cache(new Either<ServerSession, ServerSitting>(session), Actually.No<Guid>());
            return session;
        }

        return _cachedSessions.Get(sessionKey.ToString())?.GetServerSession();
    }

    public ServerSitting? GetSittingOrNull(Guid sittingKey)
    {
        Guid sessionKey;

        // A cache hit needs the sitting mapped to a session, that session's entry present, and the
        // sitting held in it. Only then is sitting assigned and returned below.
        if(!_sittingToSessionKeyCache.TryGetValue(sittingKey, out sessionKey) ||
            !(_cachedSessions.Get(sessionKey.ToString())?.TryGetServerSitting(sittingKey, out var sitting) ?? false))
        {
            var serverSitting = _sessionsSource.GetSittingOrNull(sittingKey);

            if(serverSitting == null)
                return null;

            Cache(new Either<ServerSession, ServerSitting>(serverSitting), Actually.No<Guid>());
            return serverSitting;
        }

        return sitting;
    }

    public ServerSitting? GetSittingOrNull(Guid sessionKey, string deviceId)
    {
        // The session key is given directly, so no lookup map is needed. The cache is missed when
        // the session entry is absent or holds no sitting with this device id.
        if(!(_cachedSessions.Get(sessionKey.ToString())?.TryGetServerSittingByDeviceId(deviceId, out var sitting) ?? false))
        {
            var serverSitting = _sessionsSource.GetSittingOrNull(sessionKey, deviceId);

            if(serverSitting == null)
                return null;

            Cache(new Either<ServerSession, ServerSitting>(serverSitting), Actually.No<Guid>());
            return serverSitting;
        }

        return sitting;
    }

    /// <summary>
    /// The list queries are always served by the wrapped source and never read or fill the cache.
    /// </summary>
    public List<ServerSession> GetSessionsByUser(string userName)
        => _sessionsSource.GetSessionsByUser(userName);

    public List<ServerSitting> GetSittingsByUser(string userName)
        => _sessionsSource.GetSittingsByUser(userName);

    public List<ServerSitting> GetSittingsByDeviceId(string deviceId)
        => _sessionsSource.GetSittingsByDeviceId(deviceId);

    public void UpdateSittingDeviceToken(Guid sittingKey, string deviceToken)
    {
        // Going through GetSittingOrNull loads an uncached sitting first. An unknown sitting or an
        // unchanged token returns before the source is written.
        var sitting = GetSittingOrNull(sittingKey);
        if(sitting is null || sitting.DeviceToken == deviceToken)
            return;

        _sessionsSource.UpdateSittingDeviceToken(sittingKey, deviceToken);
        // The loaded object is updated and re-cached, so PutServerSitting replaces the stored DTO
        // with the new token.
        sitting.DeviceToken = deviceToken;
        Cache(new Either<ServerSession, ServerSitting>(sitting), Actually.No<Guid>());
    }

    public void ReplaceDeviceToken(string oldToken, string newToken)
    {
        _sessionsSource.ReplaceDeviceToken(oldToken, newToken);

        // Only sessions reachable from the lookup maps are scanned, each once. The ToList snapshot
        // keeps the loop stable while the maps change.
        foreach(var sessionKey in _loginToSessionKeyCache.Values.Union(_sittingToSessionKeyCache.Values).Distinct().ToList())
        {
            var cached = _cachedSessions.Get(sessionKey.ToString());
            if(cached is null)
                continue;

            // The matching cached DTOs are updated in place.
            foreach(var sitting in cached.CachedSittings.Where(s => s.Value.DeviceToken == oldToken).ToList())
                sitting.Value.DeviceToken = newToken;
        }
    }

    public bool TryBecomeActive(Guid sessionKey, Guid sittingKey)
    {
        // Looking the session up first lets an unknown session return false without calling the
        // source.
        var session = GetSessionOrNull(sessionKey);

        if(session is null)
            return false;

        if(!_sessionsSource.TryBecomeActive(session.SessionKey, sittingKey))
            return false;

        // The fetched session still carries the old active key. Passing sittingKey as the override
        // makes Cache set the new one after copying the old.
        Cache(new Either<ServerSession, ServerSitting>(session), sittingKey.ToSome());
        return true;
    }

    public void ClearActiveSitting(ServerSession serverSession)
    {
        var storedSession = GetSessionOrNull(serverSession.SessionKey);

        if(storedSession is null)
            return;

        _sessionsSource.ClearActiveSitting(storedSession);
        // Re-caching the cleared object sets the cached ActiveSitting to Guid.Empty.
        storedSession.ActiveSittingKey = Guid.Empty;
        Cache(new Either<ServerSession, ServerSitting>(storedSession), Actually.No<Guid>());
    }

    public void EndSitting(ServerSitting sitting)
    {
        _sessionsSource.EndSitting(sitting);
        // The sitting leaves both the sitting map and its session entry, while the session itself
        // stays cached.
        RemoveCached(sitting);
    }

    public void EndSession(ServerSession session)
    {
        _sessionsSource.EndSession(session);
        // The sitting keys come from the cached entry. If the entry is already gone, only the
        // login mapping is removed here.
        _loginToSessionKeyCache.TryRemove(session.Login, out _);

        var item = _cachedSessions.Get(session.SessionKey.ToString());
        foreach(var sitting in item?.CachedSittings.Keys ?? Enumerable.Empty<Guid>())
        {
            _sittingToSessionKeyCache.TryRemove(sitting, out _);
        }

        _cachedSessions.Remove(session.SessionKey.ToString());
    }

    public void EndAll()
    {
        _sessionsSource.EndAll();
        Reset();
    }

    public List<ServerSession> GetSessions() => _sessionsSource.GetSessions();

    public List<ServerSitting> GetSittings() => _sessionsSource.GetSittings();

    /// <summary>
    /// Only local state is cleared. The wrapped source is untouched.
    /// </summary>
    public void Reset()
    {
        _loginToSessionKeyCache.Clear();
        _sittingToSessionKeyCache.Clear();
        _cachedSessions.Clear();
    }

    public void UpdateSittingTimestamp(Guid sittingKey, DateTime timestamp)
    {
        var current = GetSittingOrNull(sittingKey);

        if(current == null)
            return;

        _sessionsSource.UpdateSittingTimestamp(sittingKey, timestamp);

        current.TimestampUtc = timestamp;
        Cache(new Either<ServerSession, ServerSitting>(current), Actually.No<Guid>());
    }

    /// <summary>
    /// Folds a session or sitting into its session entry. Example: caching sitting S of session K
    /// with login "a" creates entry K if absent, copies K's active sitting, maps "a" to K and S to
    /// K, and stores S's device fields.
    /// </summary>
    private void Cache(IEither<ServerSession, ServerSitting> value, IMaybe<Guid> becomeActiveSitting)
    {
        var sessionKey = value.Match(
            session => session.SessionKey,
            sitting => sitting.Session.SessionKey);

        var login = value.Match(
            session => session.Login,
            sitting => sitting.Session.Login);

        // A new entry is created only when none exists for this key, so an existing entry keeps
        // its login.
        var cached = _cachedSessions.GetOrAdd(sessionKey.ToString(), _ => new(sessionKey, login));
        // This is overwritten on every call with the active key carried by the passed object.
        cached.ActiveSitting = value.Match(
            session => session.ActiveSittingKey,
            sitting => sitting.Session.ActiveSittingKey);

        value.Switch(
            session => _loginToSessionKeyCache[session.Login] = session.SessionKey,
            sitting =>
            {
                _loginToSessionKeyCache[sitting.Session.Login] = sitting.Session.SessionKey;
                _sittingToSessionKeyCache[sitting.SittingKey] = sitting.Session.SessionKey;
                cached.PutServerSitting(sitting);
            });

        // The override is applied last, so it wins over the value copied above.
        if(becomeActiveSitting.TryGetValue(out var sittingKey))
            cached.ActiveSitting = sittingKey;
    }

    private void RemoveCached(ServerSitting sitting)
    {
        _sittingToSessionKeyCache.TryRemove(sitting.SittingKey, out _);

        var cached = _cachedSessions.Get(sitting.Session.SessionKey.ToString());
        if(cached == null)
            return;

        // Clears the active marker when the ended sitting was the active one.
        if(cached.ActiveSitting == sitting.SittingKey)
            cached.ActiveSitting = Guid.Empty;

        cached.CachedSittings.Remove(sitting.SittingKey);
    }
}
