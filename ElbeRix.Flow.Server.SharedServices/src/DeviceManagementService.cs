/*
 * Maintains the device registry that gates client connections: it lists devices, saves
 * administrator status changes and decides whether a connecting device may proceed. Saving a
 * device writes it to the device source, ends every sitting on it when blocked, logs block or
 * approval system events and publishes a device status event. The connection check registers
 * unknown devices as pending, answers pending or blocked devices with a failure, and for other
 * devices records the user and time of use and returns null.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class DeviceManagementService : IDeviceManagementService
    {
        private readonly IDeviceSource _deviceSource;
        private readonly ISessionService _sessionService;
        private readonly ISystemEventService _systemEventService;
        private readonly IEventRegistrerService _eventRegistrerService;

        public DeviceManagementService(
            IDeviceSource deviceSource,
            ISessionService sessionService,
            ISystemEventService systemEventService, 
            IEventRegistrerService eventRegistrerService)
        {
            _deviceSource = deviceSource;
            _sessionService = sessionService;
            _systemEventService = systemEventService;
            _eventRegistrerService = eventRegistrerService;
        }

        public IEnumerable<SharedDevice> GetDevices()
        {
            return _deviceSource.GetDevices();
        }

        public IEnumerable<SharedDeviceSitting> GetDevicesByUserId(string userId)
        {
            var activeSitting = _sessionService.GetActiveByUserOrNull(userId);

            var devices = _deviceSource.GetDevices(userId);

            // Flags only the device of the user's single active sitting, if any; the Select is
            // lazy, so flags are computed when the caller enumerates, using the sitting fetched
            // above.
            var retVal = devices.Select(d => new SharedDeviceSitting(d, activeSitting != null && activeSitting.DeviceId == d.DeviceId));

            return retVal;
        }

        /// <summary>
        /// Saves the device first, then acts on its status: a blocked device loses all its sittings
        /// and logs DeviceBlocked, an active one logs DeviceApproved, and any other status logs
        /// nothing. A status event is published in every case, and the method always returns true.
        /// </summary>
        public bool? SaveDeviceAndKillSittingsIfNeeded(string adminLogin, SharedDevice device)
        {
            _deviceSource.SaveDevice(device);

            var isBlocked = device.Status == SharedDeviceStatus.Blocked;
            if (isBlocked)
            {
                _sessionService.RemoveAllSittingsOnDevice(device.DeviceId);
                _systemEventService.LogDeviceEvent(adminLogin, SystemEventService.DeviceBlocked, device.DeviceId, device.Name, device.LastUser);
            }
            else if (device.Status == SharedDeviceStatus.Active)
            {
                _systemEventService.LogDeviceEvent(adminLogin, SystemEventService.DeviceApproved, device.DeviceId, device.Name, device.LastUser);
            }

            _eventRegistrerService.RegisterEvent_DeviceStatus(SharedDeviceStatusEvent.FromSharedDevice(device, false));

            return true;
        }

        public FlowServerFailure GetFailureForDeviceOrNull(SharedClientType clientType, string deviceName, string deviceId, string user)
        {
            // Only designer, portal, push and service clients are subject to device approval; any
            // other client type gets null, meaning no failure.
            if (clientType != SharedClientType.DESIGNER && clientType != SharedClientType.PORTAL && clientType != SharedClientType.PUSH && clientType != SharedClientType.SERVICE)
            {
                return null;
            }

            var deviceStatus = _deviceSource.GetDeviceStatusOrNull(deviceId);
            // An unseen device is stored as Pending under the upper-cased user name and announced
            // with the new-device flag set, and the connection is refused as pending until the
            // device's status changes.
            if (!deviceStatus.HasValue)
            {
                // A null user throws NullReferenceException here and in the update below.
                var newDevice = new SharedDevice(clientType, deviceName, System.DateTime.Now, user.ToUpper(), SharedDeviceStatus.Pending, deviceId);
                _deviceSource.SaveDevice(newDevice);
                _eventRegistrerService.RegisterEvent_DeviceStatus(SharedDeviceStatusEvent.FromSharedDevice(newDevice, true));
                return new FlowServerFailure { Reason = FlowServerFailureReason.DevicePending };
            }
            if (deviceStatus == SharedDeviceStatus.Pending)
                return new FlowServerFailure { Reason = FlowServerFailureReason.DevicePending };

            if (deviceStatus == SharedDeviceStatus.Blocked)
                return new FlowServerFailure { Reason = FlowServerFailureReason.DeviceBlocked };

            // A device that is neither pending nor blocked has its last user and usage time
            // updated, and the null result signals no failure.
            _deviceSource.UpdateDevice(deviceId, user.ToUpper(), System.DateTime.Now);

            return null;
        }
    }
}
