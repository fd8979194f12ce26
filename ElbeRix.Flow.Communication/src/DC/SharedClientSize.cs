/*
 * Device class of a client, from native device to desktop.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedClientSize
    {
        NativeDevice,
        Phone,
        Tablet,
        Desktop
    }
}
