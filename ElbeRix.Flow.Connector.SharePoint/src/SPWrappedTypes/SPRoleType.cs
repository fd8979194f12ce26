/*
 * Role kinds with fixed explicit values from 0 to 6, so integer casts map back to the same member.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPRoleType
    {
        None = 0,
        Guest = 1,
        Reader = 2,
        Contributor = 3,
        WebDesigner = 4,
        Administrator = 5,
        Editor = 6
    }
}
