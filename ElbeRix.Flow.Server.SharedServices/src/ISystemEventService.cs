namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Writes administrative actions to the system event log.
  /// </summary>
  public interface ISystemEventService
  {
    /// <summary>
    /// Logs a device event together with the admin who caused it.
    /// </summary>
    void LogDeviceEvent(string adminLogin, SystemEvent systemEvent, string deviceId, string deviceName, string userName);
    /// <summary>
    /// Logs a named event by id.
    /// </summary>
    void LogEvent(string eventName, int eventId, string adminLogin);
    /// <summary>
    /// Logs role or menu changes, with the added and removed roles as text.
    /// </summary>
    void LogRolesOrMenuEvent(string adminLogin, SystemEvent rolesOrMenuEvent, string name, string rolesAdded, string rolesRemoved);
    /// <summary>
    /// Logs an action the user took themselves, with no admin involved.
    /// </summary>
    void LogUserActionEvent(SystemEvent userEvent, string userName);

    /// <summary>
    /// Log an event about a user.
    /// </summary>
    /// <param name="adminlogin">Login for user performing an actionthat will be noted in the event.</param>
    /// <param name="userEvent">Which <see cref="SystemEvent"/> that occurred.</param>
    /// <param name="userName">Username that the event will refer to.</param>
    void LogUserEvent(string adminlogin, SystemEvent userEvent, string userName);

    /// <summary>
    /// Same as LogUserEvent above, but also records the access level and type.
    /// </summary>
    void LogUserEvent(string adminlogin, SystemEvent userEvent, string userName, string accessLevel, string type);
  }
}
