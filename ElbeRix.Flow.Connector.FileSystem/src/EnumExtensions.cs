/*
 * Maps the connector's own LogonType values one-to-one onto the SimpleImpersonation library's
 * LogonType, so configuration code can keep a local enum and convert only when credentials are
 * built.
 */
using System;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Extension for Enum
    /// </summary>
    internal static class EnumExtensions
    {
        public static SimpleImpersonation.LogonType ToSimpleImpersonationLogonType(this LogonType type)
        {
            switch (type)
            {
                case LogonType.Interactive:
                    return SimpleImpersonation.LogonType.Interactive;
                case LogonType.Network:
                    return SimpleImpersonation.LogonType.Network;
                case LogonType.Batch:
                    return SimpleImpersonation.LogonType.Batch;
                case LogonType.Service:
                    return SimpleImpersonation.LogonType.Service;
                case LogonType.NetworkCleartext:
                    return SimpleImpersonation.LogonType.NetworkCleartext;
                case LogonType.NewCredentials:
                    return SimpleImpersonation.LogonType.NewCredentials;
                default:
                    // Any value outside the six named members, such as an integer cast to the
                    // enum, throws instead of falling back to a default logon type.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
