using System;

namespace Classic.Upgrade.Companion.Models.Entries
{
    public class ConnectorDto
    {
        public Guid Key
        {
            get; set;
        }
        public string? Name
        {
            get; set;
        }
        public string? Type
        {
            get; set;
        }
        public string? SubType
        {
            get; set;
        }
        public bool IsConnectorService
        {
            get; set;
        }
        public bool IsOauthConfigured
        {
            get; set;
        }
        public bool IsGlobalUserIdSet
        {
            get; set;
        }
        public bool RunAsFlowUser
        {
            get; set;
        }
    }
}
