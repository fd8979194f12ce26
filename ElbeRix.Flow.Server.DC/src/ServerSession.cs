using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>A user's session on the server; at most one of its sittings is active.</summary>
    public class ServerSession
    {
        public string Login { get; set; }
        public Guid SessionKey { get; set; }
        public Guid ActiveSittingKey { get; set; }

        public static ServerSession Create(string login) => Create(login, Guid.NewGuid(), Guid.Empty);

        public static ServerSession Create(string login, Guid sessionKey, Guid activeSittingKey) =>
            new ServerSession { Login = login, SessionKey = sessionKey, ActiveSittingKey = activeSittingKey };
    }
}
