/*
 * Reads the lockout limit and duration from the server configuration at each property access,
 * instead of copying them at construction.
 */
using System;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class ServerConfigBasedLockoutSettings : ILockoutSettings
    {
        private readonly IServerConfiguration _serverConfiguration;

        public ServerConfigBasedLockoutSettings(IServerConfiguration serverConfiguration)
        {
            _serverConfiguration = serverConfiguration;
        }

        public int MaxFailedLoginAttempts => _serverConfiguration.MaxFailedLoginAttempts;
        public TimeSpan LockOutTime => _serverConfiguration.LockOutTimeAfterFailedLogins;
    }
}
