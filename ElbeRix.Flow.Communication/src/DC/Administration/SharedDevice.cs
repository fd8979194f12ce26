/*
 * Describes a client device for administration: its id, name, client type, status, and the user
 * and time of the last login. The parameterless constructor leaves every property at its default,
 * so LastLogin is DateTime.MinValue and the enums hold their zero value, while the other
 * constructor sets all six.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDevice
    {
        public string DeviceId { get; set; }
        public string LastUser { get; set; }
        public string Name { get; set; }
        public SharedDeviceStatus Status { get; set; }
        public SharedDevice()
        {
        }

        /// <summary>
        /// Parameters come in a different order from the property declarations, so positional calls
        /// must follow this list.
        /// </summary>
        public SharedDevice(SharedClientType clientType, string name, DateTime lastLogin, string lastUser, SharedDeviceStatus status, string deviceId)
        {
            ClientType = clientType;
            Name = name;
            LastLogin = lastLogin;
            LastUser = lastUser;
            Status = status;
            DeviceId = deviceId;
        }

        public SharedClientType ClientType { get; set; }
        public DateTime LastLogin { get; set; }
    }
}
