/*
 * Device administration: it lists devices and a user's device sittings, and returns a failure or
 * null for a client, device and user combination. It also saves a device, killing its sittings
 * when needed.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Failures;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface IDeviceManagementService
  {
    IEnumerable<SharedDevice> GetDevices();
    IEnumerable<SharedDeviceSitting> GetDevicesByUserId(string userId);
    FlowServerFailure GetFailureForDeviceOrNull(SharedClientType clientType, string deviceName, string deviceId, string user);
    bool? SaveDeviceAndKillSittingsIfNeeded(string adminLogin, SharedDevice device);
  }
}
