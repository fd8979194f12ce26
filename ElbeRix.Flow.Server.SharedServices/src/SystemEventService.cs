/*
 * Writes administrative and user events into the Windows event log named NCFLog. Each public Log
 * method fills a SystemEvent template with String.Format and passes the text, the template's
 * EventId and the acting admin login to LogEvent. LogEvent prefixes the admin line and writes the
 * entry, using the installation name as source. Nothing is written when the log does not exist or
 * the installation name is empty. Write failures go to the injected logger rather than to the
 * caller.
 */
using System;
using System.Diagnostics;
using ElbeRix.Framework.Diagnostic.Log;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class SystemEventService : ISystemEventService
    {
        private readonly INcLogger _ncLogger;
        private readonly string _installationName;

        public SystemEventService(INcLogger ncLogger, string installationName)
        {
            _ncLogger = ncLogger;
            _installationName = installationName;
        }

        public void LogEvent(string eventName, int eventId, string adminLogin)
        {
            // Either guard ends the call silently. A null adminLogin concatenates as an empty
            // string. So 'adm1' with 'User U1 has been Deleted.' gives 'Changed by: adm1\nUser U1
            // has been Deleted.', while null gives 'Changed by: ' and a newline in front of the
            // text.
            if (EventLog.Exists("NCFLog"))
            {
                eventName = "Changed by: " + adminLogin + "\n" + eventName;
                var source = _installationName;
                if (!String.IsNullOrEmpty(source))
                {
                    try
                    {
                        using (var eventLog = new EventLog("NCFLog"))
                        {
                            // WriteEntry registers an unknown source first, which can throw
                            // without sufficient rights. That exception, and the one for an event
                            // id outside 0 to 65535, is caught below and only logged.
                            eventLog.Source = source;
                            eventLog.WriteEntry(eventName, EventLogEntryType.Information, eventId);
                        }
                    }
                    catch (Exception ex)
                    {
                        _ncLogger.LogError("NCFLog exception", ex);
                    }
                }
            }
        }

        /// <summary>
        /// User event with no admin login (used when admin logs in)
        /// </summary>
        public void LogUserActionEvent(SystemEvent userEvent, string userName)
        {
            // Only {0} is filled, so a template with {1} or {2} makes String.Format throw
            // FormatException here, outside LogEvent's try block.
            LogEvent(String.Format(userEvent.EventMessage, userName), userEvent.EventId, null);
        }

        /// <summary>
        /// User event with empty accessLevel and type (used when deleting user)
        /// </summary>
        public void LogUserEvent(string adminlogin, SystemEvent userEvent, string userName)
        {
            // String.Format ignores surplus arguments, so UserDeleted formats cleanly, while the
            // empty strings blank {1} and {2} in templates such as UserUpdated.
            LogEvent(String.Format(userEvent.EventMessage, userName, String.Empty, String.Empty), userEvent.EventId, adminlogin);
        }

        /// <summary>
        /// All user events
        /// </summary>
        public void LogUserEvent(string adminlogin, SystemEvent userEvent, string userName, string accessLevel, string type)
        {
            LogEvent(String.Format(userEvent.EventMessage, userName, accessLevel, type), userEvent.EventId, adminlogin);
        }

        /// <summary>
        /// All device events
        /// </summary>
        public void LogDeviceEvent(string adminLogin, SystemEvent systemEvent, string deviceId, string deviceName,
                                   string userName)
        {
            // Example: DeviceBlocked with '42', 'Scanner' and 'U1' yields 'Device has been
            // blocked. \nId:42 \nName: Scanner \nLast user: U1' under event id 8.
            LogEvent(String.Format(systemEvent.EventMessage, deviceId, deviceName, userName),
                     systemEvent.EventId, adminLogin);
        }

        /// <summary>
        /// All role events
        /// </summary>
        public void LogRolesOrMenuEvent(string adminLogin, SystemEvent rolesOrMenuEvent, string name, string rolesAdded, string rolesRemoved)
        {
            LogEvent(String.Format(rolesOrMenuEvent.EventMessage, name, rolesAdded, rolesRemoved),
                     rolesOrMenuEvent.EventId, adminLogin);
        }

        /// <summary>
        /// The templates are shared static instances with public setters, so changing one alters
        /// the message or id for every later caller. Ids 1 to 13 are each used once.
        /// </summary>
        public static readonly SystemEvent UserCreated = new SystemEvent
        {
            EventMessage = "User {0} has been Created. \nAccessLevel: {1} \nType: {2}",
            EventId = 1
        };

        public static readonly SystemEvent UserUpdated = new SystemEvent
        {
            EventMessage = "User {0} has been Updated.\nAccessLevel: {1} \nType: {2}",
            EventId = 2
        };

        public static readonly SystemEvent UserDeleted = new SystemEvent
        {
            EventMessage = "User {0} has been Deleted.",
            EventId = 3
        };

        public static readonly SystemEvent UserLoggedIn = new SystemEvent
        {
            EventMessage = "User {0} has logged in.",
            EventId = 4
        };

        public static readonly SystemEvent UserLoggedOut = new SystemEvent
        {
            EventMessage = "User {0} has logged out.",
            EventId = 5
        };

        public static readonly SystemEvent AccessDenied = new SystemEvent
        {
            EventMessage = "Access for user {0} has been denied.",
            EventId = 6
        };

        public static readonly SystemEvent DeviceApproved = new SystemEvent
        {
            EventMessage = "Device has been approved.\nId: {0} \nName: {1} \nLast user: {2} ",
            EventId = 7
        };

        public static readonly SystemEvent DeviceBlocked = new SystemEvent
        {
            EventMessage = "Device has been blocked. \nId:{0} \nName: {1} \nLast user: {2}",
            EventId = 8
        };

        public static readonly SystemEvent MenuChange = new SystemEvent
        {
            EventMessage = "Menu has been updated.\nName: {0} \nRoles added: {1}\nRoles removed: {2} ",
            EventId = 9
        };

        public static readonly SystemEvent RolesChange = new SystemEvent
        {
            EventMessage = "Roles for user {0} has been updated.\nRoles added: {1}\nRoles removed: {2}",
            EventId = 10
        };

        public static readonly SystemEvent PasswordChange = new SystemEvent
        {
            EventMessage = "Password for user {0} has been updated.",
            EventId = 11
        };

        public static readonly SystemEvent AccountLocked = new SystemEvent
        {
            EventMessage = "Login attempt for {0} was blocked due to repeated failed logins.",
            EventId = 12
        };

        /// <summary>
        /// Its {1} slot takes the second format argument of the overload used, for example
        /// accessLevel in the five-argument LogUserEvent.
        /// </summary>
        public static readonly SystemEvent AccountUnlocked = new SystemEvent
        {
            EventMessage = "Failed login attemps for {0} were cleared by administrator {1}.",
            EventId = 13
        };
    }

    /// <summary>
    /// Pairs a composite format string with the number written as the entry's event id.
    /// </summary>
    public class SystemEvent
    {
        public string EventMessage { get; set; }
        public int EventId { get; set; }
    }
}
