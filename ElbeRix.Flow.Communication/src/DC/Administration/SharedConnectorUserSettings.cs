/*
 * A user's credentials for one connector instance: the login plus a username, with both a Password
 * and a PasswordEncrypted field.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorUserSettings
    {
        public string ConnectorInstance { get; set; }
        public string Login { get; set; }
        public SharedConnectorUserSettings()
        {
        }

        /// <summary>
        /// The arguments are all strings in the order connectorInstance, login, username, password,
        /// passwordEncrypted, so swapping two of them still compiles.
        /// </summary>
        public SharedConnectorUserSettings(string connectorInstance, string login, string username, string password, string passwordEncrypted)
        {
            ConnectorInstance = connectorInstance;
            Login = login;
            Username = username;
            Password = password;
            PasswordEncrypted = passwordEncrypted;
        }

        public string Password { get; set; }
        public string PasswordEncrypted { get; set; }
        public string Username { get; set; }
    }
}
