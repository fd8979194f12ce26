/*
 * Declares how the store keeps devices that signed in. It can list all devices or one user's
 * devices, save a device, read a device's approval status and record each sign-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Devices that signed in, with their approval status.
    /// </summary>
    public interface IDeviceSource
    {
        IEnumerable<SharedDevice> GetDevices();
        IEnumerable<SharedDevice> GetDevices(string userId);
        void SaveDevice(SharedDevice device);
        /// <summary>
        /// The nullable result means a device id with no stored status gives null, so callers must
        /// handle an unknown device.
        /// </summary>
        SharedDeviceStatus? GetDeviceStatusOrNull(string deviceId);

        /// <summary>Records the last user and time the device signed in.</summary>
        void UpdateDevice(string deviceId, string user, DateTime lastLogin);
    }
}
