/*
 * Keeps one session's cached state: its session key, login and active sitting, plus a concurrent
 * map of its sittings keyed by sitting key. Sittings go in through PutServerSitting, which copies
 * their device fields into a CachedSittingDto. They come back out through ServerSitting.Create,
 * paired with a session built from this entry. So a sitting read back carries the session's
 * current ActiveSitting, not the one its session had when it was stored.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace ElbeRix.Flow.Server.DataSource.Caches.Models;

public class CachedSessionDto
{
    public CachedSessionDto(Guid sessionKey, string login)
    {
        SessionKey = sessionKey;
        Login = login;
    }

    /// <summary>
    /// The session cache writes this on every update, and sets it to Guid.Empty when no sitting is
    /// active.
    /// </summary>
    public Guid ActiveSitting { get; set; }

    public Guid SessionKey { get; }
    public string Login { get; }

    /// <summary>
    /// Keyed by sitting key, so storing the same sitting twice replaces its entry rather than
    /// adding a second one.
    /// </summary>
    public IDictionary<Guid, CachedSittingDto> CachedSittings { get; } = new ConcurrentDictionary<Guid, CachedSittingDto>();

    public ServerSession GetServerSession()
    {
        return ServerSession.Create(Login, SessionKey, ActiveSitting);
    }

    public void PutServerSitting(ServerSitting sitting)
    {
        // The indexer overwrites any entry under this key, so a sitting re-cached after a token or
        // timestamp change replaces its old device data.
        CachedSittings[sitting.SittingKey] = new CachedSittingDto
        {
            DeviceToken = sitting.DeviceToken,
            DeviceId = sitting.DeviceId,
            OperatingSystem = sitting.OperatingSystem,
            TimestampUtc = sitting.TimestampUtc,
            SittingKey = sitting.SittingKey
        };
    }

    public bool TryGetServerSitting(Guid sittingKey, out ServerSitting? sitting)
    {
        if(CachedSittings.TryGetValue(sittingKey, out var item))
        {
            // The session is built from this entry's current fields, so the returned sitting
            // reflects ActiveSitting as it is now.
            var session = GetServerSession();
            sitting = ServerSitting.Create(session, item.DeviceId, item.OperatingSystem,
                item.SittingKey, item.TimestampUtc, item.DeviceToken);
            return true;
        }

        sitting = null;
        return false;
    }

    public bool TryGetServerSittingByDeviceId(string deviceId, out ServerSitting? sitting)
    {
        // This is a linear scan over all sittings using ordinal string equality. If several
        // sittings share a device id, the first one in the dictionary's unspecified enumeration
        // order is returned.
        if(CachedSittings.Values.FirstOrNone(c => c.DeviceId == deviceId).TryGetValue(out var item))
        {
            var session = GetServerSession();
            sitting = ServerSitting.Create(session, item.DeviceId, item.OperatingSystem,
                item.SittingKey, item.TimestampUtc, item.DeviceToken);
            return true;
        }

        sitting = null;
        return false;
    }
}

public class CachedSittingDto
{
    public string? DeviceToken { get; set; }

    public Guid SittingKey { get; set; }

    public string DeviceId { get; set; } = null!;

    public SharedClientType OperatingSystem { get; set; }

    public DateTime TimestampUtc { get; set; }
}
