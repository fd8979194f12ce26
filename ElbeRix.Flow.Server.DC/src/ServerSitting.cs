/*
 * Creates and holds sittings, each bound to a session, device id, client type, key and UTC
 * timestamp, with an optional device token.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>A client's sitting: one device of a user's session, identified by its sitting key.</summary>
    public class ServerSitting
    {
        public ServerSession Session { get; set; }
        public string DeviceId { get; set; }
        public string DeviceToken { get; set; }
        public SharedClientType OperatingSystem { get; set; }
        public Guid SittingKey { get; set; }
        public DateTime TimestampUtc { get; set; }

        /// <summary>
        /// Short form: a fresh random sitting key, the current UTC time and no device token.
        /// </summary>
        public static ServerSitting Create(ServerSession session, string deviceId, SharedClientType operatingSystem) =>
            Create(session, deviceId, operatingSystem, Guid.NewGuid(), DateTime.UtcNow, null);

        /// <summary>
        /// Takes every value as given without checks; the session is a reference, so all sittings
        /// built from one session share that object.
        /// </summary>
        public static ServerSitting Create(ServerSession session, string deviceId, SharedClientType operatingSystem, Guid sittingKey, DateTime timestampUtc, string deviceToken) =>
            new ServerSitting
            {
                Session = session,
                DeviceId = deviceId,
                OperatingSystem = operatingSystem,
                SittingKey = sittingKey,
                TimestampUtc = timestampUtc,
                DeviceToken = deviceToken
            };
    }
}
