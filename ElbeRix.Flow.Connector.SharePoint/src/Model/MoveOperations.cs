/*
 * Bit-flag move options at bits 0, 3 and 6; for example, Overwrite|BypassApprovePermission is
 * 1+64=65.
 */
using System;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    [Flags]
    public enum MoveOperations
    {
        None = 0,
        Overwrite = 1 << 0,
        AllowBrokenThickets = 1 << 3,
        BypassApprovePermission = 1 << 6
    }
}
