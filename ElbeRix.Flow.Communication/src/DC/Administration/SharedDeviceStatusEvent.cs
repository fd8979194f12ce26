/*
 * Wraps a device in a status event with a flag marking whether the device is new.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDeviceStatusEvent
    {
        /// <summary>
        /// Stores the given device reference itself, so later changes to that SharedDevice show
        /// through the event.
        /// </summary>
        public static SharedDeviceStatusEvent FromSharedDevice(SharedDevice device, bool isNew) =>
            new SharedDeviceStatusEvent { Device = device, IsNew = isNew };

        public SharedDevice Device { get; set; }
        public bool IsNew { get; set; }
    }
}
