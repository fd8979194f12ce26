using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Manages and creates <see cref="ServerSitting"/>.
  /// </summary>
  public interface ISessionService
  {
    /// <summary>
    /// Create a SittingKey which will be associated with the <see cref="ServerUser"/> and <see cref="SharedClientType"/>.
    /// </summary>
    ServerSitting CreateSittingAndSessionIfNeeded(string userName, string deviceId, SharedClientType os);

    /// <summary>
    /// Create a sitting which has a timeout of 1 hour.
    /// </summary>
    /// <returns>An <see cref="ServerSitting"/>.</returns>
    ServerSitting CreateTransientSitting(ServerUser user);

    /// <summary>
    /// Retrieve a sitting based on its sessionkey
    /// </summary>
    /// <returns>An <see cref="ServerSitting"/> object if found, otherwise null.</returns>
    ServerSitting GetActiveBySessionKeyOrNull(Guid sessionKey);

    /// <summary>
    /// Retrieve an active sitting for the specified user.
    /// </summary>
    /// <returns>An <see cref="ServerSitting"/> object if found, otherwise null.</returns>
    ServerSitting GetActiveByUserOrNull(string userName);

    /// <summary>
    /// Remove sessions after the users has logged out and remove user from online user list.
    /// </summary>
    ValueTask LogOut(Guid sittingKey);


    /// <summary>
    /// Removes all sessions
    /// </summary>
    void LogOutEveryone();

    /// <summary>
    /// Finds all sittings for a specific device and logs them out
    /// </summary>
    void RemoveAllSittingsOnDevice(string deviceId);


    /// <summary>
    /// Replaces the device token by finding all the sittings on the old device id, and replacing it with a new one
    /// </summary>
    void ReplaceDeviceToken(string oldToken, string newToken);

    /// <summary>
    /// Restore previously terminated session.
    /// </summary>
    /// <returns>A <see cref="ServerSitting"/>.</returns>
    ServerSitting RestoreSittingOrThrow(Guid sittingKey);

    /// <summary>
    /// Tries to take a session key.
    /// </summary>
    /// <param name="sessionKey">A <see cref="Guid"/> that represents a session key.</param>
    /// <param name="sittingKey">A <see cref="Guid"/> that represents a sitting key.</param>
    /// <returns>True if session was successfully taken, otherwise false.</returns>
    bool TryTakeSession(Guid sessionKey, Guid sittingKey);

    /// <summary>
    /// Update the SittignDeviceToken after the ServerSitting has been stored
    /// </summary>
    void UpdateSittingDeviceToken(Guid sittingKey, string deviceToken);
  }
}
