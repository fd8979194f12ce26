/*
 * Principal kinds, each given its own bit so that kinds can be OR-combined.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPPrincipalType
    {
        None = 0,
        User = 0x00000001,
        DistributionList = 0x00000002,
        SecurityGroup = 0x00000004,
        SharePointGroup = 0x00000008,
        /// <summary>
        /// The four single bits joined together: 1|2|4|8 = 15.
        /// </summary>
        All = (User | DistributionList | SecurityGroup | SharePointGroup)
    }
}
