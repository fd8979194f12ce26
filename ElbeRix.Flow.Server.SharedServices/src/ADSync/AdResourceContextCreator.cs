/*
 * Builds AD resource contexts from one stored LDAP configuration and search wrapper, and reports
 * whether that configuration is absent, default-domain or usable.
 */
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AdResourceContextCreator : IAdResourceContextCreator
    {
        private readonly IDirectorySearcherWrapper _directorySearcherWrapper;
        private readonly ServerAdLdapConfig _config;

        public AdResourceContextCreator(ServerAdLdapConfig adSyncConfig, IDirectorySearcherWrapper directorySearcherWrapper)
        {
            _config = adSyncConfig;
            _directorySearcherWrapper = directorySearcherWrapper;
        }

        public IAdResourceContext GetAdResourceContext()
        {
            return new AdResourceContext(_config, _directorySearcherWrapper);
        }

        public bool HasEmptyConfig()
        {
            return _config == null || _config.IsDefaultDomain;
        }

        /// <summary>
        /// A default-domain config makes both this and HasEmptyConfig true, while a null config
        /// makes this false and HasEmptyConfig true.
        /// </summary>
        public bool OkConfig()
        {
            return _config != null && (_config.IsConfigured || _config.IsDefaultDomain);
        }
    }
}
