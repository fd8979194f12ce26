/*
 * Pairs a device with a flag saying whether it is active; the default constructor leaves Device
 * null and IsActive false.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDeviceSitting
    {
        public SharedDeviceSitting()
        {
        }

        public SharedDeviceSitting(SharedDevice device, bool isActive)
        {
            Device = device;
            IsActive = isActive;
        }

        public SharedDevice Device { get; set; }
        public bool IsActive { get; set; }
    }
}
