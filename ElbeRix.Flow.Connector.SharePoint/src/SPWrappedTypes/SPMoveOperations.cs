/*
 * Bit flags that match MoveOperations; for example, Overwrite|AllowBrokenThickets gives 1+8=9.
 */
using System;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    [Flags]
    public enum SPMoveOperations
    {
        None = 0,
        Overwrite = 1 << 0,
        AllowBrokenThickets = 1 << 3,
        BypassApprovePermission = 1 << 6
    }
}
